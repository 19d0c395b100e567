/*
 * Runs one of two screens, chosen by _isLoadingScreen. As the startup loading screen it fades in,
 * loads the main menu scene additively, shrinks a progress bar as fast as the load allows, then
 * waits for Facebook, Photon, the socket server and session data before shrinking the rest, fading
 * out and unloading itself. As the matchmaking waiting screen it counts down in FixedUpdate, swaps
 * status messages, fills own and opponent panels through SetProfileDetails and
 * SetOpponentProfileDetails, and falls back to an AI match, a forced tournament start or a reload.
 * Awake prepares the chosen screen, Start begins the fade or the search, and FixedUpdate does the
 * rest.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingManager : MonoBehaviour
{
    /// <summary>
    /// Share of the bar's width consumed by scene loading; the remainder, 20% at 0.8, is consumed
    /// only after the connections are ready.
    /// </summary>
    public float LOADING_MAX_VALUE = 0.8f;
    /// <summary>
    /// Countdown lengths in seconds for a normal search and for a four-player tournament; the
    /// message thresholds in FixedUpdate are measured from WAITING_TIME in both cases.
    /// </summary>
    public float WAITING_TIME = 30.0f;
    public float FOUR_PLAYER_TOURNAMENT_WAITING_TIME = 40.0f;
    /// <summary>
    /// Delay between fade steps; each step changes alpha by 0.1, so a fade takes about eleven
    /// steps.
    /// </summary>
    public float _fadeInOutTime = 0.005f;
    public float _loadingSpeed = 3.0f;
    string STOP = "stop";
    /// <summary>
    /// Loading-screen mode uses the progress bar, fade panel and overlays; waiting mode uses the
    /// stadium texts, player panels, sounds and ads API.
    /// </summary>
    public bool _isLoadingScreen;

    public Image _fadePanel;

    [Header("My Info")]
    public WaitingPlayerInfo myInfo;
    public WaitingPlayerInfo fourPlayerTournamentMyInfo;
    [Header("Opponent Info")]
    public WaitingPlayerInfo normalOpponentInfo;
    public WaitingPlayerInfo[] fourPlayerOpponentInfo;
    public Sprite[] _avatars;
    [Header("Battle Screen")]
    public Sprite[] _starSprites;
    public Animator _searchingAnimator;
    public GameObject _stamp;
    public Text _stadiumName, _stadiumPrize, _counter, _message;
    float _waitingTime;
    bool _isGameStarting;
    [Header("Sounds")]
    public AudioSource _searchingSFX;
    public AudioSource _foundSFX;
    public AudioSource _stampSFX;

    public GameObject[] _overlayImages;
    public Text _progressBarText;
    public RectTransform _progressBarFill;
    public Animator _textPulseAnimator;
    /// <summary>
    /// _isLoading is true while the bar may still shrink toward the load target; _isConnecting
    /// marks the phase after loading; _isSearching keeps the countdown running until an opponent is
    /// found or time runs out.
    /// </summary>
    public bool _isLoading, _isConnecting, _isSearching;
    public int MAIN_MENU_SCENE_ID, AI_GAME_SCENE_ID, LOADING_SCENE_ID;
    GameObject _mainMenu;

    AsyncOperation asyncOperation;
    /// <summary>
    /// _fillWidth is the bar's current width and _startingWidth its full width, which every
    /// threshold in FixedUpdate scales.
    /// </summary>
    float _alpha, _fillWidth, _startingWidth;
    public UnityAdsApi _adsApi;
    Vector2 _fillVector;
    bool _isPlayerInfoFetched;
    int _aiFindRandomTime;

    private void Awake()
    {
        _isLoading = false;
        _isConnecting = false;
        if (_isLoadingScreen)
        {
            _fillVector = _progressBarFill.sizeDelta;
            // _fillVector.x is set to the bar's own width, so the bar keeps its size and
            // _fillWidth starts full; this width is the 100% for every later threshold.
            _startingWidth = _fillVector.x = _progressBarFill.sizeDelta.x;
            _progressBarFill.sizeDelta = _fillVector;
            _fillWidth = _startingWidth;
            _progressBarText.text = MonoSingleton<LocalizationService>.Instance.GetTextByKey("LOADING");
        }
        else
        {
            _adsApi.LoadBanners(1);
            // Integer Random.Range excludes the upper bound, so the AI fallback fires with 5 to 10
            // seconds left.
            _aiFindRandomTime = Random.Range(5, 11);
            if (SessionManager._isFourPlayerTournament)
            {

                // Tournament mode shows one fixed stadium name and copies the entry fee to three
                // opponent panels, so fourPlayerOpponentInfo needs at least three entries.
                _stadiumName.text = "Zealcity";
                fourPlayerTournamentMyInfo.entryFees.text = SessionManager._selectedGame.EntryFees.ToString();
                string entryFees = fourPlayerTournamentMyInfo.entryFees.text;
                fourPlayerOpponentInfo[0].entryFees.text = fourPlayerOpponentInfo[1].entryFees.text = fourPlayerOpponentInfo[2].entryFees.text = entryFees;

            }
            else
            {
                _stadiumName.text = SessionManager._selectedGame.StadiumAlias;
                myInfo.entryFees.text = SessionManager._selectedGame.EntryFees.ToString();
                normalOpponentInfo.entryFees.text = myInfo.entryFees.text;
            }
            _stadiumPrize.text = SessionManager._selectedGame.PrizeAmount.ToString();
        }
    }

    void Start()
    {
        if (_isLoadingScreen)
        {
            // The fade panel starts fully opaque and FadeIn clears it before loading begins.
            _alpha = 1.0f;
            StartCoroutine(FadeIn());
        }
        else
        {
            _isSearching = true;
            if (SessionManager._isFourPlayerTournament)
            {
                _waitingTime = FOUR_PLAYER_TOURNAMENT_WAITING_TIME;
            }
            else
            {
                _waitingTime = WAITING_TIME;
            }

            // Without fetched player info the panel shows the stored name, or "Guest", at level 1
            // and star level 1 with no picture.
            if (SessionManager.PlayerInfo != null)
            {
				SetProfileDetails(SessionManager.PlayerInfo.name, SessionManager.PlayerInfo.currentDP, SessionManager.PlayerInfo.level, SessionManager.PlayerInfo.star_level);
            }
            else {
                SetProfileDetails(PlayerPrefs.GetString("playerName", "Guest"), null, 1, 1);

            }
        }
    }

    /// <summary>
    /// Lowers alpha by 0.1 per step; the loop stops once alpha drops below zero, about eleven
    /// steps, then marks loading active and starts the additive main menu load, whose non-null
    /// handle switches on the progress-bar logic in FixedUpdate.
    /// </summary>
    IEnumerator FadeIn()
    {
        while (_alpha >= 0.0f)
        {
            Color imageColor = _fadePanel.color;
            _alpha -= 0.1f;
            imageColor.a = _alpha;
            _fadePanel.color = imageColor;
            yield return new WaitForSeconds(_fadeInOutTime);
        }
        _isLoading = true;
        asyncOperation = SceneManager.LoadSceneAsync(MAIN_MENU_SCENE_ID, LoadSceneMode.Additive);
    }

    /// <summary>
    /// Waits one second, raises alpha to 1 to cover the screen, then reactivates the main menu
    /// hidden in FixedUpdate, starts its panel animation, and unloads the loading scene.
    /// </summary>
    IEnumerator FadeOut()
    {
        yield return new WaitForSeconds(1.0f);
        while (_alpha < 1.0f)
        {
            Color imageColor = _fadePanel.color;
            _alpha += 0.1f;
            imageColor.a = _alpha;
            _fadePanel.color = imageColor;
            yield return new WaitForSeconds(_fadeInOutTime);
        }
        _mainMenu.SetActive(true);
        _mainMenu.GetComponent<MenuManager>().DelayEnableMainPanelAnimation();
        SceneManager.UnloadSceneAsync(LOADING_SCENE_ID);
    }

    /// <summary>
    /// Hides overlays 0 to 3 at half-second intervals, two seconds in total; _overlayImages needs
    /// at least four entries.
    /// </summary>
    IEnumerator DeactivateOverlays()
    {
        yield return new WaitForSeconds(0.5f);
        _overlayImages[0].SetActive(false);
        yield return new WaitForSeconds(0.5f);
        _overlayImages[1].SetActive(false);
        yield return new WaitForSeconds(0.5f);
        _overlayImages[2].SetActive(false);
        yield return new WaitForSeconds(0.5f);
        _overlayImages[3].SetActive(false);
    }

    void FixedUpdate()
    {
        if (!_isLoadingScreen)
        {
            if (_isSearching)
            {
                _waitingTime -= Time.fixedDeltaTime;
                if (_waitingTime < 0.0f)
                {
                    _waitingTime = 0.0f;
                    _isSearching = false;
                    // When time runs out, a four-player tournament still starts if at least two
                    // players are in the room; otherwise the session is reset and reloaded after 3
                    // seconds. The search ends here, so this runs once.
                    if (SessionManager._isFourPlayerTournament && PhotonNetwork.room.PlayerCount >= 2)
                    {
                        GameObject networkManager = GameObject.FindWithTag("NetworkManager");
                        networkManager.GetComponent<NetworkManager>().ForceStartFourPlayerMatch();
                    }
                    else
                    {
                        Invoke("Reload", 3.0f);
                    }
                    
                }
                // Shows the rounded remaining seconds; for example 29.6 shows as "30".
                _counter.text = Mathf.RoundToInt(_waitingTime).ToString();
                // Checked from the lowest time up: with WAITING_TIME 30, the stadium message shows
                // while more than 20 and at most 24 seconds remain, the player message from 20
                // seconds down, and the failure message at zero. The object named SFX is destroyed
                // during the stadium window.
                if (_waitingTime == 0.0f)
                {
                    _message.text = MonoSingleton<LocalizationService>.Instance.GetTextByKey("WAR_UNABLE_FIND");
                }
                else if (_waitingTime <= WAITING_TIME - 10.0f)
                {
                    _message.text = MonoSingleton<LocalizationService>.Instance.GetTextByKey("SEARCHING_SCROLL_PLAYER");
                }
                else if (_waitingTime <= WAITING_TIME - 6.0f)
                {
                    _message.text = MonoSingleton<LocalizationService>.Instance.GetTextByKey("SEARCHING_SCROLL_STADIUM");
                    DestroyImmediate(GameObject.Find("SFX"));
                }
                
            }

            // Only normal searches use the AI fallback, once the countdown reaches
            // _aiFindRandomTime. A player alone in a room first stores that room's "id" property
            // on the NetworkManager and leaves; a later step, out of any room, starts the AI match
            // once, with the callback filling the opponent panel.
            if (!SessionManager._isFourPlayerTournament && _waitingTime <= _aiFindRandomTime && asyncOperation == null && !_isGameStarting)
            {
                //Start AI match here
                if (PhotonNetwork.inRoom && PhotonNetwork.room.PlayerCount == 1)
                {
                    GameObject networkManager = GameObject.FindWithTag("NetworkManager");
                    networkManager.GetComponent<NetworkManager>()._stadiumId = PhotonNetwork.room.CustomProperties["id"].ToString();
                    PhotonNetwork.LeaveRoom();
                }
                else if (!PhotonNetwork.inRoom)
                {
					_isGameStarting = true;
                    GameObject networkManager = GameObject.FindWithTag("NetworkManager");
                    networkManager.GetComponent<NetworkManager>().StartAIMatch(delegate (PlayerInfo aiPlayerInfo) 
                    {
                        SetOpponentProfileDetails(aiPlayerInfo.name, aiPlayerInfo.avatar_id, null, aiPlayerInfo.level, aiPlayerInfo.star_level);
                    });
                }
            }
        }
        else
        {
            // The additively loaded main menu is hidden once it is found, until the fade-out shows
            // it again.
            if (_mainMenu == null && GameObject.FindWithTag("MainMenu") != null)
            {
                _mainMenu = GameObject.FindWithTag("MainMenu");
                _mainMenu.SetActive(false);
            }
            if (asyncOperation != null)
            {
                if (_isLoading && _fillWidth > 0.0f)
                {
                    _fillWidth -= _loadingSpeed;
                    _fillVector.x = _fillWidth;
                    _fillVector.y = _progressBarFill.sizeDelta.y;
                    _progressBarFill.sizeDelta = _fillVector;
                }

                // With LOADING_MAX_VALUE 0.8, connecting starts once the bar has shrunk to 20% of
                // its width. Earlier thresholds, at 84%, 68%, 52% and 36% of it left, remove the
                // overlay images one by one.
                if (!_isConnecting && _fillWidth <= _startingWidth * (1.0f - (1.0f * LOADING_MAX_VALUE)))
                {
                    Debug.Log("Connecting");
                    _isConnecting = true;
                    _isLoading = false;
                    _progressBarText.text = MonoSingleton<LocalizationService>.Instance.GetTextByKey("LOADING_CONNECTING");
                }
                else if (_fillWidth <= _startingWidth * (1.0 - (0.8 * LOADING_MAX_VALUE)))
                {
                    _overlayImages[3].SetActive(false);
                    _overlayImages[2].SetActive(false);
                    _overlayImages[1].SetActive(false);
                    _overlayImages[0].SetActive(false);
                }
                else if (_fillWidth <= _startingWidth * (1.0 - (0.6 * LOADING_MAX_VALUE)))
                {
                    _overlayImages[2].SetActive(false);
                    _overlayImages[1].SetActive(false);
                    _overlayImages[0].SetActive(false);
                }
                else if (_fillWidth <= _startingWidth * (1.0 - (0.4 * LOADING_MAX_VALUE)))
                {
                    _overlayImages[1].SetActive(false);
                    _overlayImages[0].SetActive(false);
                }
                else if (_fillWidth <= _startingWidth * (1.0 - (0.2 * LOADING_MAX_VALUE)))
                {
                    _overlayImages[0].SetActive(false);
                }

                // Pauses shrinking once the bar is narrower than the width matching load progress.
                // Example: full width 500 and progress 0.5 give a target of 500 × (1 − 0.4) = 300,
                // so the bar shrinks to just under 300 and waits; at progress 1 the target, 100,
                // equals the connecting threshold.
                if (_fillWidth < _startingWidth * (1.0f - asyncOperation.progress * LOADING_MAX_VALUE))
                {
                    _isLoading = false;
                }
                else
                {
                    _isLoading = true;
                }

                if (_isConnecting)
                {
                    // All of Facebook, Photon and the socket server must be ready. If they aren't,
                    // a fail check is scheduled for 10 seconds later, unless one is pending, and it
                    // fires only if the profile still hasn't been fetched.
                    if (FB.IsInitialized && PhotonNetwork.connectedAndReady && SocketManager.IsConnectedToServer && _fillWidth > 0)
                    {
                        // A logged-in player needs both player info and a stadium list; a player
                        // not logged in needs only a non-empty stadium list.
                        if (FB.IsLoggedIn)
                        {
                            if (SessionManager.PlayerInfo != null && SessionManager.GetStadiums() != null)
                            {
                                _isPlayerInfoFetched = true;
                            }
                        }
                        else
                        {
                            if (SessionManager.GetStadiums() != null && SessionManager.GetStadiums().Count > 0)
                            {
                                _isPlayerInfoFetched = true;
                            }

                        }
                        if (_isPlayerInfoFetched)
                        {
                            _fillWidth -= _loadingSpeed;
                            // Once the bar reaches zero, the screen fades out. The `_fillWidth >
                            // 0` check above stops further updates.
                            if (_fillWidth > 0.0f)
                            {
                                _fillVector.x = _fillWidth;
                                _fillVector.y = _progressBarFill.sizeDelta.y;
                                _progressBarFill.sizeDelta = _fillVector;
                            }
                            else
                            {
                                _textPulseAnimator.SetTrigger(STOP);
                                _progressBarText.text = MonoSingleton<LocalizationService>.Instance.GetTextByKey("LOADING_CONNECTED");
                                StartCoroutine(FadeOut());
                            }
                        }
                        else if (!IsInvoking("ShowConnectionFailMessage")) {
                            Invoke("ShowConnectionFailMessage", 10.0f);
                        } 

                    }
                    else if (!IsInvoking("ShowConnectionFailMessage")) {
                        Invoke("ShowConnectionFailMessage", 10.0f);
                    }

                }
            }
        }
    }

    /// <summary>
    /// Scheduled with Invoke after a failed search or an opponent leaving; the object tagged
    /// NetworkManager must carry a SocketManager.
    /// </summary>
    void Reload()
    {
        GameObject networkManager = GameObject.FindWithTag("NetworkManager");
        // Reloading closes the socket, clears the session and leaves the room before returning to
        // the loading scene, so the next round of matchmaking starts fresh.
        networkManager.GetComponent<SocketManager>().socket.Close();
        SessionManager.ResetSession();
        if (PhotonNetwork.inRoom)
        {
            PhotonNetwork.LeaveRoom();
        }
        PhotonNetwork.LoadLevel("Loading");
    }

    public void OpponentDisconnected()
    {
        Invoke("Reload", 2.0f);
        _message.text = "Your opponent has left the game. Redirecting you back to the lobby";
    }

    /// <summary>
    /// Fills the local player's tournament or normal panel; a null image keeps the current picture.
    /// The star sprite is the first one whose name equals Utility.GetPlayerStarType(starLevel), so
    /// a missing match makes First throw, and loyalty must hold at least
    /// GetPlayerStarCount(starLevel) images. Opponent panels are shown with avatar animators
    /// enabled for the search.
    /// </summary>
    public void SetProfileDetails(string name, Sprite image, int level, int starLevel)
    {
        if (SessionManager._isFourPlayerTournament)
        {
            fourPlayerTournamentMyInfo.playerName.text = name;
            fourPlayerTournamentMyInfo.level.text = level.ToString();

            if (image != null)
            {
                fourPlayerTournamentMyInfo.profilePic.sprite = image;
            }

            Sprite starSprite = _starSprites.Where(x => x.name.Equals(Utility.GetPlayerStarType(starLevel))).First();
            int starCount = Utility.GetPlayerStarCount(starLevel);

            for (int i = 0; i < starCount; i++)
            {
                fourPlayerTournamentMyInfo.loyalty[i].sprite = starSprite;
            }
            fourPlayerTournamentMyInfo.panel.SetActive(true);

            foreach (WaitingPlayerInfo item in fourPlayerOpponentInfo)
            {
                item.panel.SetActive(true);
                item.avatarAnimator.enabled = true;
            }

        }
        else
        {
            myInfo.playerName.text = name;
            myInfo.level.text = level.ToString();

            if (image != null)
            {
                myInfo.profilePic.sprite = image;
            }

            Sprite starSprite = _starSprites.Where(x => x.name.Equals(Utility.GetPlayerStarType(starLevel))).First();
            int starCount = Utility.GetPlayerStarCount(starLevel);

            for (int i = 0; i < starCount; i++)
            {
                myInfo.loyalty[i].sprite = starSprite;
            }
            myInfo.panel.SetActive(true);

            normalOpponentInfo.panel.SetActive(true);
            normalOpponentInfo.avatarAnimator.enabled = true;
        }
    }

    /// <summary>
    /// In a tournament each call fills the first opponent panel not yet marked found, in array
    /// order, and a call after all are found fills nothing. The search ends, with the stamp after
    /// three seconds, only when the room is full, checked before the panel is filled. A normal
    /// search ends on the first opponent, with the stamp after two seconds.
    /// </summary>
    public void SetOpponentProfileDetails(string name, int avatarId, Texture2D image, int level, int starLevel)
    {
        if (SessionManager._isFourPlayerTournament)
        {
            if (PhotonNetwork.room.PlayerCount == PhotonNetwork.room.MaxPlayers)
            {
                _isSearching = false;
                _searchingAnimator.SetTrigger("searchingStop");
                Invoke("EnableStamp", 3.0f);
                _message.text = MonoSingleton<LocalizationService>.Instance.GetTextByKey("SEARCHING_SCROLL_WAR");
                _adsApi.DestroyBanner();
                _searchingSFX.Stop();
            }

            foreach (WaitingPlayerInfo item in fourPlayerOpponentInfo)
            {
                if (!item.isFound)
                {
                    item.isFound = true;
                    SetOpponentDetails(item, name, avatarId, image, level, starLevel);
                    break;
                }
            }
        }
        else
        {
            _isSearching = false;
            _searchingSFX.Stop();

            SetOpponentDetails(normalOpponentInfo, name, avatarId, image, level, starLevel);
            _searchingAnimator.SetTrigger("searchingStop");
            Invoke("EnableStamp", 2.0f);
            _message.text = MonoSingleton<LocalizationService>.Instance.GetTextByKey("SEARCHING_SCROLL_WAR");
            _adsApi.DestroyBanner();
        }

    }

    /// <summary>
    /// Avatar id 0 means a custom picture: a 128 by 128 region from the texture's bottom-left
    /// corner becomes the sprite, pivoted at (0,0). Any other id picks the sprite named after it,
    /// for example id 3 selects sprite "3"; without a match, or with a null texture, the current
    /// picture stays.
    /// </summary>
    void SetOpponentDetails(WaitingPlayerInfo opponentInfo, string name, int avatarId, Texture2D image, int level, int starLevel)
    {
        opponentInfo.playerName.text = name;
        opponentInfo.level.text = level.ToString();

        if (avatarId == 0)
        {
            if (image != null)
            {
                opponentInfo.profilePic.sprite = Sprite.Create(image, new Rect(0, 0, 128, 128), new Vector2());
            }
        }
        else
        {
            Sprite[] avatarsSprites = _avatars.Where(x => x.name.Equals(avatarId.ToString())).ToArray();
            if (avatarsSprites.Length > 0)
            {
                opponentInfo.profilePic.sprite = avatarsSprites[0];
            }
        }


        // Found animation and sound play whether or not the picture changed; the star rules match
        // SetProfileDetails.
        opponentInfo.avatarAnimator.SetTrigger("isFound");
        _foundSFX.Play();

        Sprite starSprite = _starSprites.Where(x => x.name.Equals(Utility.GetPlayerStarType(starLevel))).First();

        int starCount = Utility.GetPlayerStarCount(starLevel);
        for (int i = 0; i < starCount; i++)
        {
            opponentInfo.loyalty[i].sprite = starSprite;
        }
    }

    void EnableStamp()
    {
        _stamp.SetActive(true);
        _stampSFX.Play();
    }

    /// <summary>
    /// Runs ten seconds after being scheduled and reports a server disconnect through
    /// NetworkManager only if the session data still hasn't arrived; a later success makes it do
    /// nothing.
    /// </summary>
    void ShowConnectionFailMessage()
    {
        if (!_isPlayerInfoFetched)
        {
            GameObject networkManager = GameObject.FindWithTag("NetworkManager");
            networkManager.GetComponent<NetworkManager>().ServerDisconnected(false);
        }
    }
}
