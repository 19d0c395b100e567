/*
 * Connects the game client to a Socket.IO server and turns its events into session state. Start
 * registers one handler per server event name, connects, and subscribes to Firebase messaging so a
 * push token can go along with sign-up. Requests are emitted as JSON built from string
 * dictionaries or from JsonUtility output, and each reply arrives later on its handler, which
 * parses the payload into the static SessionManager or sets flags on MenuManager and ShopManager.
 * Requests that expect a reply store the caller's callback in a single field, so a second request
 * of the same kind before the reply replaces the first callback. The connect handshake drives
 * startup: version check, then session info, then either a player fetch for a Facebook-logged-in
 * user or a default level group.
 */
using UnityEngine;
using UnityEngine.UI;
using SocketIO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Facebook.Unity;
using Firebase.Messaging;


public class SocketManager : MonoBehaviour
{
    /// <summary>
    /// Callback types that callers pass to the request methods; each is kept in a field below and
    /// invoked from the matching reply handler.
    /// </summary>
    public delegate void AICallback(PlayerInfo aiPlayerInfo);
    public delegate void InitiatePurchaseCallback(bool status);
    public delegate void BoosterUpgradeCallback(bool status);
    public delegate void FetchDailyLeaderboardCallback(PlayerInfo[] playerInfoList);
    public delegate void FetchOtherPlayerInfoCallback(PlayerInfo playerInfo);
    public delegate void AcceptChallengeCallback(ChallengeMatch challengeMatchDetails);

    /// <summary>
    /// Start calls On and Connect on this component, so it must be set before Start runs; every
    /// emit in this class goes through it.
    /// </summary>
    public SocketIOComponent socket;
    [HideInInspector]
    public static bool IsConnectedToServer;
    /// <summary>
    /// True from SignUp until a SIGN_UP reply or the timeout; while true, Update counts
    /// _signUpCountdown down.
    /// </summary>
    bool _isSignUpCountdownStarted;
    /// <summary>
    /// Seconds a sign-up may wait for its reply; _signUpCountdown is reset to this on start,
    /// success, failure and timeout.
    /// </summary>
    public float SIGN_UP_COUNT_DOWN_TIME = 15.0f;
    [HideInInspector]
    public float _signUpCountdown = 15.0f;

    /// <summary>
    /// Compared with the version field of USER_CONNECTED; a mismatch leaves IsConnectedToServer
    /// false.
    /// </summary>
    public int serverVersion = 2;

    /// <summary>
    /// Filled by the Firebase token event and sent with SIGN_UP; the token arrives asynchronously,
    /// so it may still be unset when SignUp runs.
    /// </summary>
    string _notificationRegistrationKey;

    AICallback _aiCallBack;
    AcceptChallengeCallback _acceptChallengeCallback;
    InitiatePurchaseCallback _initiatePurchaseCallback;
    /// <summary>
    /// This class reads and clears this callback but never sets it; it is internal so other classes
    /// in the assembly can assign it before an upgrade.
    /// </summary>
    internal BoosterUpgradeCallback _boosterUpgradeCallback;
    FetchOtherPlayerInfoCallback _fetchOtherPlayerInfoCallback;
    FetchDailyLeaderboardCallback _fetchDailyLeaderboardCallback;

    /// <summary>
    /// Handlers are registered before Connect so the USER_CONNECTED reply that starts the session
    /// flow always finds its handler.
    /// </summary>
    void Start()
    {
        socket.On("USER_CONNECTED", OnServerConnected);
        socket.On("SIGN_UP", OnSignUp);
        socket.On("FETCH_SESSION_INFO", OnFetchSessionInfo);
        socket.On("FETCH_PLAYER_INFO", OnFetchPlayerInfo);
        socket.On("GET_PRODUCT_INFO", OnGetProductInfo);
        socket.On("GET_SHOP_ITEMS", OnGetShopItems);
        socket.On("GET_PLAYER_BOOSTER_INFO", OnGetPlayerBoosterInfo);
        socket.On("MATCH_CREATED", OnCreateMatch);
        socket.On("SUBMIT_MATCH_INFO", OnSubmitMatchInformation);
        socket.On("SUBMIT_PLAYER_PERFORMANCE", OnSubmitPerformanceInformation);
        socket.On("ZEALCOINS_UPDATED", OnZealCoinsUpdated);
        socket.On("FETCH_FRIENDS", OnFetchFriends);
        socket.On("FETCH_AI_PLAYER", OnFetchAIPlayer);
        socket.On("FETCH_LEADERBOARD", OnFetchLeaderboard);
        socket.On("FETCH_DAILY_LEADERBOARD", OnFetchDailyLeaderboard);
        socket.On("INITIATE_PURCHASE", OnPurchaseInitiated);
        socket.On("CHALLENGE_MATCH_CREATED", OnChallengeMatchCreated);
        socket.On("UPDATE_SERVER_TIME", OnUpdateServerTime);
        socket.On("GET_BOOSTER_UPGRADES", OnFetchBoosterUpgrades);
        socket.On("GET_PLAYER_STADIUM_WAR_POINTS", OnGetPlayerStadiumWarPoints);
        socket.On("GET_PLAYER_GIFT_SLOTS", OnGetPlayerGiftSlots);
        socket.On("UNLOCK_GIFT", OnUnlockGift);
        socket.On("OPENED_GIFT", OnGiftOpened);
        socket.On("SERVER_MESSAGE", OnServerMessage);
        socket.On("FETCH_OTHER_PLAYER_INFO", OnFetchOtherPlayerInfo);
        socket.On("GET_CHALLENGE_MATCH_DETAILS", OnAcceptChallengeMatchFetched);
        socket.On("GET_PLAYER_CHALLENGE_NOTIFICATIONS", OnGetChallengeNotifications);

        _signUpCountdown = SIGN_UP_COUNT_DOWN_TIME;
        socket.Connect();
        InitializeFirebase();
    }

    /// <summary>
    /// With the default 15 seconds at 60 frames per second, about 900 frames pass after SignUp
    /// without a reply before the Facebook logout and connection error.
    /// </summary>
    void Update()
    {
        if (_isSignUpCountdownStarted)
        {
            _signUpCountdown -= Time.deltaTime;

            if (_signUpCountdown <= 0)
            {
                _signUpCountdown = SIGN_UP_COUNT_DOWN_TIME;
                FB.LogOut();
                _isSignUpCountdownStarted = false;
                MenuManager.Instance.ErrorWhileConnecting();
            }
        }

        // Clearing the flag here stops this branch from scheduling another report every frame; it
        // stays false until a new handshake with the right version.
        if (IsConnectedToServer && !socket.socket.IsConnected)
        {
            Debug.Log("Socket Disconnected " + IsConnectedToServer + " " + socket.socket.IsConnected);
            IsConnectedToServer = false;
            // The NetworkManager report is delayed by 6 seconds through Invoke on
            // ServerDisconnected.
            Invoke("ServerDisconnected", 6.0f);
        }
    }

    /// <summary>
    /// Every field is read as JSON text and passed through Utility.JSONToString with a quote
    /// character; reload must be text Convert.ToBoolean accepts, or it throws FormatException.
    /// </summary>
    void OnServerMessage(SocketIOEvent socketIOEvent)
    {
        string message = Utility.JSONToString(socketIOEvent.data.GetField("message").ToString(), "\"");
        string playerId = Utility.JSONToString(socketIOEvent.data.GetField("player_id").ToString(), "\"");
        bool reload = Convert.ToBoolean(Utility.JSONToString(socketIOEvent.data.GetField("reload").ToString(), "\""));
        Debug.Log(message + reload);
        // An empty player_id means the message is for everyone; otherwise it is shown only to the
        // player whose id matches the loaded PlayerInfo.
        if (string.IsNullOrEmpty(playerId) || (SessionManager.PlayerInfo != null && playerId.Equals(SessionManager.PlayerInfo.id)))
        {
            GetComponent<NetworkManager>().ServerMessage(message, reload);
        }

    }
    void ServerDisconnected()
    {
        GetComponent<NetworkManager>().ServerDisconnected(true);
    }
    /// <summary>
    /// Session info is requested even when the version does not match, so stadium data still loads
    /// while NetworkManager reports the wrong version.
    /// </summary>
    void OnServerConnected(SocketIOEvent socketIOEvent)
    {
        int version = Convert.ToInt32(socketIOEvent.data.GetField("version").ToString());

        if (version != serverVersion)
        {
            GetComponent<NetworkManager>().WrongServerVersion();
        }
        else
        {
            IsConnectedToServer = true;
        }

        Debug.Log("Socket IO Connected");

        FetchSessionInfo();

    }

    /// <summary>
    /// Starts the countdown that Update watches; OnSignUp stops it on reply.
    /// </summary>
    internal void SignUp(string name, string userId, string email)
    {
        socket.Emit("SIGN_UP", new JSONObject(new Dictionary<string, string>() { { "uid", userId }, { "email", email }, { "userName", name }, { "notification_token", _notificationRegistrationKey } }));
        _isSignUpCountdownStarted = true;
    }

    /// <summary>
    /// A null payload is treated as a refusal and handled as a login from multiple devices, with a
    /// Facebook logout; otherwise the returned player becomes the session player.
    /// </summary>
    void OnSignUp(SocketIOEvent socketIOEvent)
    {
        if (socketIOEvent.data != null)
        {
            GetComponent<FBManager>().GetInGameFriends();
            Debug.Log(socketIOEvent.data.ToString());
            SessionManager.PlayerInfo = PlayerInfo.CreateFromJSON(socketIOEvent.data);
            SessionManager.SetStadiumStatus();
            _isSignUpCountdownStarted = false;
            _signUpCountdown = SIGN_UP_COUNT_DOWN_TIME;
            PhotonNetwork.playerName = SessionManager.PlayerInfo.name;
            MenuManager.Instance.UpdateZealCoins(SessionManager.PlayerInfo.zeal_coins);
        }
        else
        {
            FB.LogOut();
            _isSignUpCountdownStarted = false;
            _signUpCountdown = SIGN_UP_COUNT_DOWN_TIME;
            MenuManager.Instance.ErrorLoggedInFromMultipleDevices();
        }
    }

    internal void FetchSessionInfo()
    {
        Debug.Log("Calling fetch session info");
        socket.Emit("FETCH_SESSION_INFO");
    }

    /// <summary>
    /// Each top-level value of the payload is one stadium, stored in SessionManager under its name.
    /// </summary>
    void OnFetchSessionInfo(SocketIOEvent socketIOEvent)
    {
        foreach (string key in socketIOEvent.data.keys)
        {
            Debug.Log(socketIOEvent.data.GetField(key).ToString());
            Stadium stadium = Stadium.CreateFromJSON(socketIOEvent.data.GetField(key).ToString());
            SessionManager.AddStadiumInfo(stadium.name, stadium);
        }

        if (MenuManager.Instance != null)
        {
            MenuManager.Instance.SetCricWarsStadiumDetails();
        }

        // A Facebook-logged-in user with no loaded player is fetched by Facebook user id; in every
        // other case the level group is set now, using level 1 when no player is loaded.
        if (FB.IsLoggedIn && SessionManager.PlayerInfo == null)
        {
            FetchPlayerInfo(AccessToken.CurrentAccessToken.UserId);           
        }
        else
        {
            GetComponent<NetworkManager>().SetLevelGroup(SessionManager.PlayerInfo == null ? 1 : SessionManager.PlayerInfo.level);
        }
    }

    /// <summary>
    /// Also starts the in-game friends fetch through FBManager alongside the player request.
    /// </summary>
    internal void FetchPlayerInfo(string uid)
    {
        GetComponent<FBManager>().GetInGameFriends();
        socket.Emit("FETCH_PLAYER_INFO", new JSONObject(new Dictionary<string, string>() { { "uid", uid } }));
    }

    /// <summary>
    /// On success, sets the session player, stadium status, level group, Photon player name and
    /// coin display; a null payload writes the already-logged-in message into the Text on child 1
    /// of the ProgressBar object.
    /// </summary>
    void OnFetchPlayerInfo(SocketIOEvent socketIOEvent)
    {
        if (socketIOEvent.data != null)
        {
            SessionManager.PlayerInfo = PlayerInfo.CreateFromJSON(socketIOEvent.data);
            SessionManager.SetStadiumStatus();
            Debug.Log("Player Info fetched" + socketIOEvent.data.ToString());
            GetComponent<NetworkManager>().SetLevelGroup(SessionManager.PlayerInfo.level);
            PhotonNetwork.playerName = SessionManager.PlayerInfo.name;
            MenuManager.Instance._isProfilePicFetched = true;
            MenuManager.Instance.UpdateZealCoins(SessionManager.PlayerInfo.zeal_coins);
        }
        else
        {
            GameObject.Find("ProgressBar").transform.GetChild(1).GetComponent<Text>().text = "You are already logged in from another device. Please logout on the other device to continue";
        }
    }

    /// <summary>
    /// Products are stored by id; OnGetPlayerBoosterInfo looks boosters up in this table, so
    /// product info must already be stored when booster info arrives.
    /// </summary>
    void OnGetProductInfo(SocketIOEvent socketIOEvent)
    {
        Debug.Log("Got the product info");
        foreach (string key in socketIOEvent.data.keys)
        {
            Product product = Product.CreateFromJSON(socketIOEvent.data.GetField(key).ToString());
            SessionManager.AddProduct(product.id, product);
        }        
    }

    void OnGetShopItems(SocketIOEvent socketIOEvent)
    {
        Debug.Log("Got the shop items");
        foreach (string key in socketIOEvent.data.keys)
        {
            ShopItem shopItem = ShopItem.CreateFromJSON(socketIOEvent.data.GetField(key).ToString());
            SessionManager.AddShopItem(shopItem.id, shopItem);
        }

    }

    /// <summary>
    /// Upgrade tables are stored under their booster_id.
    /// </summary>
    void OnFetchBoosterUpgrades(SocketIOEvent socketIOEvent)
    {
        foreach (string key in socketIOEvent.data.keys)
        {
            BoosterUpgrades boosterUpgrades = BoosterUpgrades.CreateFromJSON(socketIOEvent.data.GetField(key).ToString());
            SessionManager.AddBoosterUpgrades(boosterUpgrades.booster_id, boosterUpgrades);
        }
    }

    internal void UpgradeBoosters(int boosterId)
    {
        socket.Emit("UPGRADE_BOOSTERS", new JSONObject(new Dictionary<string, string>() { { "booster_id", boosterId.ToString() } }));
    }

    /// <summary>
    /// Needs SessionManager.PlayerInfo set, and every booster_id must be in the products table or
    /// the indexer throws KeyNotFoundException. Example: an entry with booster_id 3, booster_count
    /// 5 and booster_level 2 sets boosters[3] = 5 and boosterLevels[3] = 2, unless product 3 has
    /// type sponsor, in which case only SponsorUsability becomes 5.
    /// </summary>
    void OnGetPlayerBoosterInfo(SocketIOEvent socketIOEvent)
    {
        Debug.Log("Booster Info fetched");
        Dictionary<int, Product> products = SessionManager.GetProducts();
        foreach (string key in socketIOEvent.data.keys)
        {
            // The dictionaries are created lazily inside the loop, so an empty payload leaves them
            // as they were.
            if (SessionManager.PlayerInfo.boosters == null)
            {
                SessionManager.PlayerInfo.boosters = new Dictionary<int, int>();
            }
            if (SessionManager.PlayerInfo.boosterLevels == null)
            {
                SessionManager.PlayerInfo.boosterLevels = new Dictionary<int, int>();
            }
            JSONObject playerBooster = socketIOEvent.data.GetField(key);
            int boosterId = Convert.ToInt32(playerBooster.GetField("booster_id").ToString());
            if (products[boosterId].type.Equals("sponsor"))
            {
                SessionManager.SponsorUsability = Convert.ToInt32(playerBooster.GetField("booster_count").ToString());
            }
            else
            {
                SessionManager.PlayerInfo.boosters[boosterId] = Convert.ToInt32(playerBooster.GetField("booster_count").ToString());
                SessionManager.PlayerInfo.boosterLevels[boosterId] = Convert.ToInt32(playerBooster.GetField("booster_level").ToString());
            }

        }

        // An empty payload is the failure signal: the shop purchase is marked failed and the
        // upgrade callback gets false.
        if(socketIOEvent.data.keys.Count == 0)
        {
            if (ShopManager.Instance != null)
            {
                ShopManager.Instance._isPurchaseFailed = true;
            }
            if (_boosterUpgradeCallback != null)
            {
                _boosterUpgradeCallback(false);
                // Cleared after one call so later booster updates do not fire a finished upgrade's
                // callback again.
                _boosterUpgradeCallback = null;
            }
        }
        else
        {
            if (ShopManager.Instance != null)
            {
                ShopManager.Instance._isBoostersUpdated = true;
            }
            // The menu flag is set only while a gift is loading.
            if(MenuManager.Instance != null && MenuManager.Instance._loadingGift)
            {
                MenuManager.Instance._isBoostersUpdated = true;
            }
            if (_boosterUpgradeCallback != null)
            {
                _boosterUpgradeCallback(true);
                _boosterUpgradeCallback = null;
            }
        }
    }

    void OnGetPlayerStadiumWarPoints(SocketIOEvent socketIOEvent)
    {
        foreach (string key in socketIOEvent.data.keys)
        {
            JSONObject playerStadiumWarPoints = socketIOEvent.data.GetField(key);
            // The stadium_id's raw JSON text is used as the key, without the Utility.JSONToString
            // step used elsewhere, so lookups must use the same form.
            SessionManager.AddPlayerStadiumWarPointsInfo(playerStadiumWarPoints.GetField("stadium_id").ToString(), Convert.ToInt32(playerStadiumWarPoints.GetField("war_points").ToString()));
        }
        if (MenuManager.Instance != null)
        {
            MenuManager.Instance.SetStadiumWarPoints();
        }
    }

    internal void UpdateAvatarAndJerseySelection(string avatarId, string jerseyId)
    {
        socket.Emit("UPDATE_AVATAR_JERSEY", new JSONObject(new Dictionary<string, string>() { { "avatar_id", avatarId }, { "jersey_id", jerseyId } }));
    }

    internal void CreateMatch()
    {
        Debug.Log("Creating Match");
        socket.Emit("CREATE_MATCH");
    }
    void OnCreateMatch(SocketIOEvent socketIOEvent)
    {
        Debug.Log("Match created" + socketIOEvent.data);
        Debug.Log(socketIOEvent.data.GetField("match_id").ToString());
        // The match_id's raw JSON text is handed to NetworkManager to start the match.
        GetComponent<NetworkManager>().StartMatchCall(socketIOEvent.data.GetField("match_id").ToString());
    }
    void OnGetPlayerGiftSlots(SocketIOEvent socketIOEvent)
    {
        Debug.Log("Received Gifts slots");
        foreach (string key in socketIOEvent.data.keys)
        {
            GiftSlot giftSlot = GiftSlot.CreateFromJSON(socketIOEvent.data.GetField(key).ToString());
            // Each slot is added to SessionManager in payload order.
            SessionManager.AddPlayerGiftSlots(giftSlot);
        }
        Debug.Log(" Gift Slot Counts : " + SessionManager._playerGiftSlots.Count);

    }

    internal void UnlockGiftRequest(int slot)
    {
        socket.Emit("UNLOCK_GIFT", new JSONObject(new Dictionary<string, string>() { { "slot", slot.ToString() } }));
    }

    /// <summary>
    /// Only a status equal to the name of GiftSlotStatus.Unlocked reaches MenuManager, with the
    /// slot as an int and activated_time as text; any other status is ignored.
    /// </summary>
    void OnUnlockGift(SocketIOEvent socketIOEvent)
    {
        Debug.Log("Unlock Gift");
        string status = Utility.JSONToString(socketIOEvent.data.GetField("status").ToString(), "\"");
        Debug.Log("Gift Unlocked Status : " + socketIOEvent.data.GetField("status").ToString() + " , " + GiftSlotStatus.Unlocked.ToString() + " : " + socketIOEvent.data.GetField("status").ToString().Equals(GiftSlotStatus.Unlocked.ToString()));
        if (status.Equals(GiftSlotStatus.Unlocked.ToString()))
        {
            MenuManager.Instance.UnlockGiftResponse(Convert.ToInt32(Utility.JSONToString(socketIOEvent.data.GetField("slot").ToString(), "\"")), Utility.JSONToString(socketIOEvent.data.GetField("activated_time").ToString(), "\""));
        }
    }

    internal void OpenGift(int slot, int giftID)
    {
        socket.Emit("OPEN_GIFT", new JSONObject(new Dictionary<string, string>() { { "slot", slot.ToString() }, { "gift_id", giftID.ToString() } }));
    }

    void OnGiftOpened(SocketIOEvent socketIOEvent)
    {
        Debug.Log("Gift Received");

        // An empty payload means opening failed and only sets the menu's gift error flag.
        if (socketIOEvent.data.keys.Count == 0)
        {
            if(MenuManager.Instance != null)
            {
                MenuManager.Instance._loadingGiftsError = true;
            }
        }
        else
        {
            // Units are summed per product_id. Example: entries with product_id 4 and units 2,
            // then product_id 4 and units 3, give rewards["4"] = 5.
            Dictionary<string, int> rewards = new Dictionary<string, int>();
            foreach (string key in socketIOEvent.data.keys)
            {

                try
                {
                    JSONObject reward = socketIOEvent.data.GetField(key);
                    if (rewards.ContainsKey(reward.GetField("product_id").ToString()))
                    {
                        rewards[reward.GetField("product_id").ToString()] = rewards[reward.GetField("product_id").ToString()] + Convert.ToInt32(reward.GetField("units").ToString());
                    }
                    else
                    {
                        rewards[reward.GetField("product_id").ToString()] = Convert.ToInt32(reward.GetField("units").ToString());
                    }
                }
                catch (Exception e)
                {
                    // A malformed entry is logged and skipped; the other entries are still
                    // counted.
                    Debug.Log(e.Message);
                }
            }
            MenuManager.Instance._loadingGiftsCompleted = true;
            MenuManager.Instance.PlayGiftScene(rewards);

        }
    }

    /// <summary>
    /// Needs SessionManager.PlayerInfo set, since its id is sent as uid.
    /// </summary>
    internal void DeductZealCoins(string stadiumID)
    {
        socket.Emit("DEDUCT_ZEALCOINS", new JSONObject(new Dictionary<string, string>() { { "uid", SessionManager.PlayerInfo.id }, { "stadium_id", stadiumID } }));
    }

    /// <summary>
    /// Needs SessionManager.PlayerInfo set; the amount goes as text.
    /// </summary>
    internal void AddZealCoins(int zealCoinsToBeAdded)
    {
        socket.Emit("ADD_ZEALCOINS", new JSONObject(new Dictionary<string, string>() { { "uid", SessionManager.PlayerInfo.id }, { "zeal_coins", zealCoinsToBeAdded.ToString() } }));
    }

    void OnZealCoinsUpdated(SocketIOEvent socketIOEvent)
    {
        // Parsed as double with invariant culture so a dot decimal works under any device locale,
        // then Convert.ToInt64 rounds to the nearest whole number with ties to even: 120.6 becomes
        // 121 and 120.5 becomes 120.
        SessionManager.PlayerInfo.zeal_coins = Convert.ToInt64(double.Parse(socketIOEvent.data.GetField("zeal_coins").ToString(), CultureInfo.InvariantCulture));
        Debug.Log("Zeal coins updated: " + SessionManager.PlayerInfo.zeal_coins);
        if(MenuManager.Instance != null)
        {
            // The menu flag is set only while a gift is loading; the coin display is updated
            // either way.
            if (MenuManager.Instance._loadingGift)
            {
                MenuManager.Instance._isZealCoinsUpdated = true;
            }
            MenuManager.Instance.UpdateZealCoins(SessionManager.PlayerInfo.zeal_coins);
        }
        if(ShopManager.Instance != null)
        {
            ShopManager.Instance._isZealcoinsUpdated = true;
        }
    }

    internal void SubmitMatchInformation(Match matchInfo)
    {
        // The payload is the JsonUtility serialization of the Match.
        socket.Emit("SUBMIT_MATCH_INFO", new JSONObject(JsonUtility.ToJson(matchInfo)));
    }

    void OnSubmitMatchInformation(SocketIOEvent socketIOEvent)
    {
        Debug.Log("Match Information Submitted");
    }

    internal void SubmitPerformanceInformation(PlayerPerformance performanceInfo)
    {
        socket.Emit("SUBMIT_PLAYER_PERFORMANCE", new JSONObject(JsonUtility.ToJson(performanceInfo)));
    }

    void OnSubmitPerformanceInformation(SocketIOEvent socketIOEvent)
    {
    }

    /// <summary>
    /// Wraps the single performance in a one-element array, so this event always carries a list.
    /// </summary>
    internal void SubmitDisconnectedPlayerInformation(PlayerPerformance disconnectedPlayerPerformance)
    {
        JSONObject[] playersDisconnectedPerformance = new JSONObject[1];
        playersDisconnectedPerformance[0] = new JSONObject(JsonUtility.ToJson(disconnectedPlayerPerformance));
        socket.Emit("SUBMIT_DISCONNECTED_PLAYERS_PERFORMANCE", new JSONObject(playersDisconnectedPerformance));
    }

    internal void SubmitDisconnectedPlayerInformation(List<PlayerPerformance> disconnectedPlayersPerformance)
    {
        // Serializes each performance in list order into the array that is sent.
        JSONObject[] playersDisconnectedPerformance = new JSONObject[disconnectedPlayersPerformance.Count];
        int index = 0;
        foreach (PlayerPerformance performanceInfo in disconnectedPlayersPerformance)
        {
            playersDisconnectedPerformance[index] = new JSONObject(JsonUtility.ToJson(performanceInfo));
            index++;
        }
        socket.Emit("SUBMIT_DISCONNECTED_PLAYERS_PERFORMANCE", new JSONObject(playersDisconnectedPerformance));
    }

    internal void FetchFriendsScore(Dictionary<string, string> friends)
    {
        // The caller's dictionary is sent as a JSON object as is.
        socket.Emit("FETCH_FRIENDS", new JSONObject(friends));
    }

    void OnFetchFriends(SocketIOEvent socketIOEvent)
    {
        if (socketIOEvent.data.keys.Count > 0)
        {
            foreach (string key in socketIOEvent.data.keys)
            {
                // Friends are stored by their id as text.
                PlayerInfo info = PlayerInfo.CreateFromJSON(socketIOEvent.data.GetField(key));
                SessionManager.AddFriendEntry(info.id.ToString(), info);
                Debug.Log(socketIOEvent.data.GetField(key).ToString());
            }
        }
    }

    internal void FetchAIPlayer(int level, AICallback aiCallback)
    {
        // Only the latest callback is kept; OnFetchAIPlayer hands it the parsed player.
        _aiCallBack = aiCallback;
        socket.Emit("FETCH_AI_PLAYER", new JSONObject(new Dictionary<string, string>() { { "level", level.ToString() } }));
    }

    void OnFetchAIPlayer(SocketIOEvent socketIOEvent)
    {
        PlayerInfo playerInfo = PlayerInfo.CreateFromJSON(socketIOEvent.data);
        _aiCallBack(playerInfo);
    }

    void OnFetchLeaderboard(SocketIOEvent socketIOEvent)
    {
        Debug.Log("Leaderboard: " + socketIOEvent.data.ToString());
        if (socketIOEvent.data.keys.Count > 0)
        {
            foreach (string key in socketIOEvent.data.keys)
            {
                PlayerInfo info = PlayerInfo.CreateFromJSON(socketIOEvent.data.GetField(key));
                // Entries are stored under the rank carried in each payload entry.
                SessionManager.AddLeaderboardEntry(info.rank, info);
                Debug.Log(socketIOEvent.data.GetField(key).ToString());
            }
        }
    }

    internal void FetchDailyLeaderboard(string stadiumId, FetchDailyLeaderboardCallback fetchDailyLeaderboardCallback)
    {
        _fetchDailyLeaderboardCallback = fetchDailyLeaderboardCallback;
        socket.Emit("FETCH_DAILY_LEADERBOARD", new JSONObject(new Dictionary<string, string>() { { "stadium_id", stadiumId } }));
    }

    /// <summary>
    /// Ranks come from payload order, replacing any rank in the entry: three entries get ranks 1, 2
    /// and 3. An empty payload calls the callback with null.
    /// </summary>
    void OnFetchDailyLeaderboard(SocketIOEvent socketIOEvent)
    {
        Debug.Log("Daily Leaderboard: " + socketIOEvent.data.ToString());
        if (socketIOEvent.data.keys.Count > 0)
        {
            int index = 0;
            PlayerInfo[] playerInfoList = new PlayerInfo[socketIOEvent.data.keys.Count];
            foreach (string key in socketIOEvent.data.keys)
            {
                playerInfoList[index] = PlayerInfo.CreateFromJSON(socketIOEvent.data.GetField(key));
                playerInfoList[index].rank = index + 1;
                index++;
            }
            _fetchDailyLeaderboardCallback(playerInfoList);
        }
        else
        {
            _fetchDailyLeaderboardCallback(null);
        }
    }

    internal void InitiatePurchase(int shopItemID, InitiatePurchaseCallback initiatePurchaseCallback)
    {
        // The stored callback receives the status parsed in OnPurchaseInitiated.
        _initiatePurchaseCallback = initiatePurchaseCallback;
        socket.Emit("INITIATE_PURCHASE", new JSONObject(new Dictionary<string, string>() { { "item_id", shopItemID.ToString() } }));
    }

    void OnPurchaseInitiated(SocketIOEvent socketIOEvent)
    {
        // bool.Parse accepts only true or false text, ignoring case, and throws FormatException on
        // anything else.
        bool status = bool.Parse(socketIOEvent.data.GetField("status").ToString());
        Debug.Log(status);
        _initiatePurchaseCallback(status);
    }


    internal void BuyItem(int itemID)
    {
        Debug.Log("Buying Item");
        socket.Emit("BUY_ITEM", new JSONObject(new Dictionary<string, string>() { { "item_id", itemID.ToString() } }));
    }

    /// <summary>
    /// Each boosters entry goes as a field of the JSON object.
    /// </summary>
    public void DeductBooster(Dictionary<string, string> boosters)
    {
        Debug.Log("Deducting boosters");
        socket.Emit("DEDUCT_BOOSTERS", new JSONObject(boosters));
    }

    void OnGetChallengeNotifications(SocketIOEvent socketIOEvent)
    {
        Debug.Log("Received Challenge Notifications");

        foreach (string key in socketIOEvent.data.keys)
        {

            // Each notification is added to SessionManager in payload order.
            ChallengeNotification challengeNotification = ChallengeNotification.CreateFromJSON(socketIOEvent.data.GetField(key));
            SessionManager.AddChallengeNotification(challengeNotification);
        }
        Debug.Log(" Challenge Notifications Counts : " + SessionManager._playerChallengeNotifications.Count);
    }

    internal void CreateChallengeMatch(string opponentID, int playerRuns, int playerWickets, int overs, string challenger_name, string opponent_name)
    {
        Debug.Log("Challenge Match Created");

        // Numbers are sent as text, like every other dictionary payload here.
        socket.Emit("CREATE_CHALLENGE_MATCH", new JSONObject(new Dictionary<string, string>() { { "opponent_id", opponentID },
            { "player_runs", playerRuns.ToString() }, { "player_wickets",playerWickets.ToString() },{ "overs",overs.ToString() },{ "challenger_name",challenger_name },{ "opponent_name", opponent_name } }));
    }

    /// <summary>
    /// Only logs the created match id; no state changes.
    /// </summary>
    void OnChallengeMatchCreated(SocketIOEvent socketIOEvent)
    {
        Debug.Log("Challenge Match created" + socketIOEvent.data);
        Debug.Log(socketIOEvent.data.GetField("match_id").ToString());
    }

    internal void GetChallengeMatchDetails(string challengeMatchID, AcceptChallengeCallback acceptChallenge)
    {
        // Only the latest callback is kept; OnAcceptChallengeMatchFetched invokes it.
        _acceptChallengeCallback = acceptChallenge;
        socket.Emit("GET_CHALLENGE_MATCH_DETAILS", new JSONObject(new Dictionary<string, string>() { { "challenge_match_id", challengeMatchID } }));
    }

    void OnAcceptChallengeMatchFetched(SocketIOEvent socketIOEvent)
    {
        // With a null payload the error is only logged and the stored callback is not called.
        if(socketIOEvent.data != null)
        {
            ChallengeMatch challengeMatchDetails = ChallengeMatch.CreateFromJSON(socketIOEvent.data);
            _acceptChallengeCallback(challengeMatchDetails);
        }
        else
        {
            Debug.Log("Error Fetching Challenge Match");
        }
    }
    internal void SubmitChallengeMatchInformation(ChallengeMatch matchInfo)
    {
        // Any exception from serializing or emitting is logged and not rethrown, so callers see no
        // failure.
        try
        {
            socket.Emit("SUBMIT_CHALLENGE_MATCH_INFO", new JSONObject(JsonUtility.ToJson(matchInfo)));
        }
        catch(Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    internal void DeclineChallengeMatch(int challengeMatchID, int challengeNotificationId, string challengerID, string opponentName)
    {
        // Ids go as text together with the challenger id and opponent name.
        socket.Emit("DECLINE_CHALLENGE_MATCH", new JSONObject(new Dictionary<string, string>() { { "challenge_match_id", challengeMatchID.ToString() } ,
        { "challenge_notification_id", challengeNotificationId.ToString() },{ "challenger_id", challengerID },{ "opponent_name", opponentName } }));
    }

    void OnUpdateServerTime(SocketIOEvent socketIOEvent)
    {

        Debug.Log(socketIOEvent.data.GetField("server_time").ToString());
        string serverTime = Utility.JSONToString(socketIOEvent.data.GetField("server_time").ToString(), "\"");
        // DateTime.Parse reads the text under the current culture; the result is stored before the
        // daily reward panel is shown.
        SessionManager._receivedServerDateTime = DateTime.Parse(serverTime);
        MenuManager.Instance.ShowDailyRewardPanel();
    }

    void InitializeFirebase()
    {
        // The token handler keeps the latest registration token for SignUp.
        FirebaseMessaging.MessageReceived += OnMessageReceived;
        FirebaseMessaging.TokenReceived += OnTokenReceived;
    }

    public void OnTokenReceived(object sender, TokenReceivedEventArgs token)
    {
        _notificationRegistrationKey = token.Token;
    }

    public void OnMessageReceived(object sender, MessageReceivedEventArgs e)
    {
    }

    internal void FetchOtherPlayerInfo(string playerId, FetchOtherPlayerInfoCallback fetchOtherPlayerInfoCallback)
    {
        _fetchOtherPlayerInfoCallback = fetchOtherPlayerInfoCallback;
        socket.Emit("FETCH_OTHER_PLAYER_INFO", new JSONObject(new Dictionary<string, string>() { { "id", playerId } }));
    }

    /// <summary>
    /// The callback gets null when the payload is null or has no playerInfo field, and the parsed
    /// player otherwise.
    /// </summary>
    void OnFetchOtherPlayerInfo(SocketIOEvent socketIOEvent)
    {
        PlayerInfo playerInfo = null;
        if (socketIOEvent.data != null && socketIOEvent.data.HasField("playerInfo"))
        {
            playerInfo = PlayerInfo.CreateFromJSON(socketIOEvent.data.GetField("playerInfo"));
        }
        _fetchOtherPlayerInfoCallback(playerInfo);
    }
}
