// Stand-in for the Facebook SDK for Unity (Facebook.Unity): logs in the local test identity of FBSettings with the read permissions asked for, answers the Graph paths the game asks from it (email and friends only where granted), and calls back on the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Web;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }
    public interface ILoginResult : IResult { }
    public interface IGraphResult : IResult { Texture2D Texture { get; } }
    public interface IShareResult : IResult { string PostId { get; } }
    public interface IAppInviteResult : IResult { }
    public interface IPayResult : IResult { }

    // Stand-in only: the local test identity and its friends who play the game (id -> name).
    public static class FBSettings
    {
        public static string UserId = "100000000000001";
        public static string UserName = "Local Tester";
        public static string Email = "local.tester@example.com";
        public static Dictionary<string, string> Friends = new Dictionary<string, string>();
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string UserId { get; private set; }
        public string TokenString { get; private set; }
        // The read permissions granted: each entry asked for, by its name.
        public IEnumerable<string> Permissions { get; private set; }

        internal AccessToken(string userId, IEnumerable<string> permissions)
        {
            UserId = userId;
            Permissions = new List<string>(permissions ?? new string[0]);
            TokenString = "local-token-" + userId;
        }
    }

    internal class Result : ILoginResult, IGraphResult, IShareResult, IAppInviteResult, IPayResult
    {
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; private set; }
        public string RawResult { get; private set; }
        public bool Cancelled { get; set; }
        public Texture2D Texture { get; set; }
        public string PostId { get; set; }

        public Result(Dictionary<string, object> values)
        {
            ResultDictionary = values;
            RawResult = JsonSerializer.Serialize(values);
        }
    }

    public sealed class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        static void Answer<T>(FacebookDelegate<T> callback, Func<Result> answer) where T : IResult
        {
            ServiceCallbacks.Later(() =>
            {
                var result = answer();
                if (callback != null) callback((T)(IResult)result);
            });
        }

        static Dictionary<string, object> Done()
        {
            return new Dictionary<string, object> { { "didComplete", true } };
        }

        /// <summary>
        /// onHideUnity and authResponse are ignored and no app id is read, whereas the Facebook SDK
        /// reads the app id from its settings and calls onHideUnity when it covers the game.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            ServiceCallbacks.Later(() =>
            {
                IsInitialized = true;
                if (onInitComplete != null) onInitComplete();
            });
        }

        /// <summary>
        /// Does nothing here; in the Facebook SDK it logs an app activation event.
        /// </summary>
        public static void ActivateApp() { }

        /// <summary>
        /// No login dialog is shown and the login is never cancelled: every permission asked for is
        /// granted, where the SDK lets the user cancel or decline.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            Answer(callback, () =>
            {
                AccessToken.CurrentAccessToken = new AccessToken(FBSettings.UserId, permissions);
                return new Result(new Dictionary<string, object>
                {
                    { "user_id", FBSettings.UserId },
                    { "access_token", AccessToken.CurrentAccessToken.TokenString },
                    { "granted_permissions", permissions == null ? "" : string.Join(",", permissions) }
                });
            });
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        /// <summary>
        /// method and formData are ignored and nothing reaches the Graph API; Graph below answers
        /// from FBSettings.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            Answer(callback, () => Graph(query));
        }

        static bool Granted(string permission)
        {
            return AccessToken.CurrentAccessToken.Permissions.Contains(permission);
        }

        static Result Graph(string query)
        {
            string[] parts = query.Split('?');
            var args = HttpUtility.ParseQueryString(parts.Length > 1 ? parts[1] : "");
            string path = parts[0].Trim('/');
            var values = new Dictionary<string, object>();
            Texture2D picture = null;
            string error = null;
            if (!IsLoggedIn)
            {
                error = "An active access token must be used to query information about the current user.";
            }
            else if (path == "me")
            {
                values["id"] = FBSettings.UserId;
                foreach (string field in (args["fields"] ?? "name").Split(','))
                {
                    if (field == "name") values["name"] = FBSettings.UserName;
                    if (field == "email" && FBSettings.Email != null && Granted("email")) values["email"] = FBSettings.Email;
                }
            }
            else if (path == "me/picture")
            {
                // A blank texture of the asked size, where the Graph API gives the profile
                // picture.
                picture = new Texture2D(int.Parse(args["width"] ?? "50"), int.Parse(args["height"] ?? "50"));
            }
            else if (path == "me/friends")
            {
                var data = new List<object>();
                foreach (var friend in Granted("user_friends") ? FBSettings.Friends : new Dictionary<string, string>())
                {
                    data.Add(new Dictionary<string, object> { { "name", friend.Value }, { "id", friend.Key } });
                }
                values["data"] = data;
                values["summary"] = new Dictionary<string, object> { { "total_count", data.Count } };
            }
            else
            {
                error = "Unsupported path: " + parts[0];
            }
            return new Result(values) { Error = error, Texture = picture };
        }

        // Stand-in only (tests): the title and description of the last link shared.
        public static string[] LastShare;

        /// <summary>
        /// No share dialog is shown and the share always completes without a post id; with the SDK
        /// the user can cancel.
        /// </summary>
        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            LastShare = new[] { contentTitle, contentDescription };
            Answer(callback, () => new Result(Done()));
        }

        public sealed class Mobile
        {
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
            {
                Answer(callback, () => new Result(Done()));
            }
        }

        public sealed class Canvas
        {
            // Stand-in only: Pay answers a cancelled (unpaid) order unless a test sets this.
            public static bool PayWillSucceed;
            static int payments;

            public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null, int? quantityMax = null, string requestId = null, string pricepointId = null, string testCurrency = null, FacebookDelegate<IPayResult> callback = null)
            {
                Answer(callback, () =>
                {
                    if (!PayWillSucceed)
                    {
                        return new Result(new Dictionary<string, object> { { "error_code", 1383010 }, { "error_message", "User canceled the order" } }) { Cancelled = true };
                    }
                    return new Result(new Dictionary<string, object> { { "payment_id", ++payments }, { "quantity", quantity }, { "status", "completed" } });
                });
            }
        }
    }
}
