/*
 * Wraps the Facebook SDK for login, profile fetching, sharing, invites and the friend list.
 * FBLogin leads to AuthCallBack, which fires two Graph requests: the name and email go to
 * SocketManager.SignUp, and the picture is written as a PNG to persistent storage under the name
 * recorded in the "filename" preference, with a direct web download as fallback. Share and
 * InviteFriends set NetworkManager._isFBScreenEnabled while the dialog is open and their callbacks
 * clear it. The friend list is passed to SocketManager.FetchFriendsScore, so SocketManager and
 * NetworkManager must sit on the same GameObject.
 */
using UnityEngine;
using System;
using System.Collections;
using Facebook.Unity;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class FBManager : MonoBehaviour
{
    string APP_LINK = "https://fb.me/YOUR_APP_LINK_ID";
    [HideInInspector]
    public Dictionary<string, string> _fbFriendList;
    [HideInInspector]
    public static bool _isLoggingIn;

    void Awake()
    {
        // Initialisation happens only once, so later instances skip it.
        if (!FB.IsInitialized)
        {
            // Initialize the Facebook SDK
            FB.Init(OnInitComplete, OnHideUnity);
        }
    }

    #region Login / Logout

    void OnInitComplete()
    {
        FB.ActivateApp();
    }

    /// <summary>
    /// The SDK calls this when its own screens cover or uncover the game; a time scale of 0 freezes
    /// time-based updates meanwhile.
    /// </summary>
    private void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else
        {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }

    public void FBLogin()
    {
        List<string> permissions = new List<string>();
        permissions.AddRange(new[] { "public_profile", "email", "user_friends" });
        FB.LogInWithReadPermissions(permissions, AuthCallBack);
        _isLoggingIn = true;
    }

    void AuthCallBack(IResult result)
    {
        _isLoggingIn = false;

        // On error the failure is recorded in analytics and the loading panel is hidden so the
        // menu becomes usable again.
        if (result.Error != null)
        {
            Analytics.CustomEvent("fbSignUp", new Dictionary<string, object>
            {
                { "signUp", "failed" },
                { "error", result.Error }

            });

            Debug.Log(result.Error);

            MenuManager.Instance._loadingPanel.SetActive(false);
        }
        else
        {
            // A cancelled login is not recorded as a success, and then usually falls into the
            // not-logged-in branch below.
            if (!result.Cancelled)
            {
                Analytics.CustomEvent("fbSignUp", new Dictionary<string, object>
                {
                    { "signUp", "success" }
                });
            }

            // Both requests are sent without waiting for each other, so their callbacks may arrive
            // in either order.
            if (FB.IsLoggedIn)
            {
                Debug.Log("Facebook is logged in");

                // Get name of the user
                FB.API("/me?fields=name,email", HttpMethod.GET, SaveUserInfoAndSignUp);

                //Getting FB profile pic
                FB.API("/me/picture?type=square&height=128&width=128", HttpMethod.GET, SavingProfilePic);
            }
            else
            {
                Debug.Log("Facebook is not logged in");

                MenuManager.Instance._loadingPanel.SetActive(false);
            }
        }
    }

    void SaveUserInfoAndSignUp(IResult result)
    {
        if (String.IsNullOrEmpty(result.Error))
        {
            string email = null;

            // Email is optional; when it is missing, null is passed to SignUp.
            if (result.ResultDictionary.ContainsKey("email"))
            {
                email = result.ResultDictionary["email"].ToString();
            }

            // The account id comes from the current access token, not from the result dictionary.
            GetComponent<SocketManager>().SignUp(result.ResultDictionary["name"].ToString(), AccessToken.CurrentAccessToken.UserId, email);
        }
        else
        {
            Debug.Log("Error while fetching username");
        }
    }

    void SavingProfilePic(IGraphResult result)
    {
        Debug.Log(Application.persistentDataPath);

        if (result.Texture != null)
        {
            PlayerPrefs.SetString("filename", "profile_pic");

            byte[] bytes = result.Texture.EncodeToPNG();

            string filePath = System.IO.Path.Combine(Application.persistentDataPath, "profile_pic.png");
           
            System.IO.File.WriteAllBytes(filePath, bytes);

            // MenuManager reads this flag to know the picture file now exists.
            MenuManager.Instance._isProfilePicFetched = true;
        }
        else
        {
            Debug.Log("Error while fetching profile pic");
            StartCoroutine(SetProfilePic());
        }
    }

    IEnumerator SetProfilePic()
    {
        // Polls every 0.05 seconds until the token has a user id, starting a fresh coroutine each
        // time.
        if (AccessToken.CurrentAccessToken.UserId == string.Empty || AccessToken.CurrentAccessToken.UserId == null)
        {
            yield return new WaitForSeconds(0.05f);

            StartCoroutine(SetProfilePic());
        }
        else
        {
            Debug.Log("https://graph.facebook.com/" + AccessToken.CurrentAccessToken.UserId + "/picture?type=square&height=128&width=128");
            WWW request = new WWW("https://graph.facebook.com/" + AccessToken.CurrentAccessToken.UserId + "/picture?type=square&height=128&width=128");

            // Waits until the download finishes before its texture is encoded and saved under the
            // same name.
            yield return request;

            PlayerPrefs.SetString("filename", "profile_pic");


            byte[] bytes = request.texture.EncodeToPNG();

            string filePath = System.IO.Path.Combine(Application.persistentDataPath, "profile_pic.png");


            System.IO.File.WriteAllBytes(filePath, bytes);

            MenuManager.Instance._isProfilePicFetched = true;
        }

    }
    #endregion


    #region Share

    public void Share(string title, string desc)
    {
        // The flag stays set until ShareCallback clears it.
        GetComponent<NetworkManager>()._isFBScreenEnabled = true;

        Uri link = new Uri(APP_LINK);
        Uri imageLink = new Uri("http://media.example:1508/images/logocricwars.jpg");

        FB.ShareLink(link, title, desc, imageLink, ShareCallback);
    }

    void ShareCallback(IShareResult result)
    {
        GetComponent<NetworkManager>()._isFBScreenEnabled = false;

        // A cancelled share is logged the same way as a failed one.
        if (result.Cancelled || !String.IsNullOrEmpty(result.Error))
        {
            Debug.Log("ShareLink Error: " + result.Error);
        }
        else if (!String.IsNullOrEmpty(result.PostId))
        {
            // Print post identifier of the shared content
            Debug.Log(result.PostId);
        }
        else
        {
            // Share succeeded without postID
            Debug.Log("ShareLink success!");
        }
    }
    #endregion

    #region InviteFriends
    public void InviteFriends()
    {
        Analytics.CustomEvent("inviteFriends", new Dictionary<string, object>
        {
            { "invite", "clicked" }
        });

        GetComponent<NetworkManager>()._isFBScreenEnabled = true;

        Uri link = new Uri(APP_LINK);

        FB.Mobile.AppInvite(link, new Uri("http://studio.example/wp-content/uploads/2017/03/InviteFacebookCover.jpg"), InviteCallback);
    }

    void InviteCallback(IAppInviteResult result)
    {
        GetComponent<NetworkManager>()._isFBScreenEnabled = false;

        if (result.Cancelled)
        {
            Debug.Log("Invite Error: " + result.Error);
        }
        else if (!String.IsNullOrEmpty(result.Error))
        {
            Debug.Log(result.Error);
        }
        else
        {
            Debug.Log("Invite success! " + result.RawResult);
        }
    }
    #endregion


    public void GetInGameFriends()
    {
        // Get FB friends name 
        FB.API("/me/friends", HttpMethod.GET, InGameFriendListCallback);
    }

    void InGameFriendListCallback(IGraphResult result)
    {
        Debug.Log("Friend list acquired. Error: " + result);

        // Expects "data" to be a list of entries with id and name; each result builds a new map
        // keyed by id, replacing the previous one.
        if (String.IsNullOrEmpty(result.Error) && result.ResultDictionary.Count > 0)
        {
            List<object> profiles = (List<object>)result.ResultDictionary["data"];

            _fbFriendList = new Dictionary<string, string>();

            foreach (object obj in profiles)
            {
                var entry = (IDictionary<string, object>)obj;

                _fbFriendList[entry["id"].ToString()] = entry["name"].ToString();
            }

            // The whole id-to-name map is handed to SocketManager to fetch those friends' scores.
            GetComponent<SocketManager>().FetchFriendsScore(_fbFriendList);
        }
    }
}
