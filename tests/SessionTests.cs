using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Assets.GameAssets.Scripts.BOs;
using Example;
using Facebook.Unity;
using SocketIO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SessionTests
{
    static void ClickOk(NetworkManager network)
    {
        network._popUpOkButton.GetComponent<Button>().onClick.Invoke();
        Engine.Run(0.2f);
    }

    static bool Loading()
    {
        return Object.FindObjectOfType<LoadingManager>() != null;
    }

    // J2: a lost socket or Photon connection shows DISCONNECT; OK goes back through "Loading" to a new session.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void LostConnectionShowsDisconnectAndOkStartsOver(bool photon)
    {
        World.StartToMenu();
        NetworkManager network = World.Network();
        if (photon) PhotonNetwork.SimulateDisconnect(); else GameServer.Instance.DisconnectAll();

        Assert.True(Engine.RunUntil(() => network._popUp.activeSelf, 10f));
        Assert.Equal("You have been disconnected from the server.", network._popUpMessage.text);
        ClickOk(network);
        Assert.True(Loading());
        Assert.True(Engine.RunUntil(Scenes.MenuShown, 60f));
    }

    // J2: the session a lost connection ends leaves no friends or booster upgrades behind; the next one holds its own.
    [Fact]
    public void NewSessionAfterALostConnectionHoldsOnlyItsOwnFriendsAndUpgrades()
    {
        MenuManager menu = World.StartToMenu();
        GameServer.Instance.AddPlayer(FBSettings.UserId, FBSettings.UserName);
        GameServer.Instance.AddPlayer("uid-Asha", "Asha");
        FBSettings.Friends["uid-Asha"] = "Asha";
        World.SignUp(menu);
        Assert.True(Engine.RunUntil(() => SessionManager.GetFriends() != null, 5f));
        int upgrades = SessionManager.GetBoosterUpgrades().Values.Sum(l => l.Count);

        FBSettings.Friends.Clear(); // Asha is no longer a friend
        GameServer.Instance.DisconnectAll();
        NetworkManager network = World.Network();
        Assert.True(Engine.RunUntil(() => network._popUp.activeSelf, 10f));
        ClickOk(network);
        Assert.True(Engine.RunUntil(() => Scenes.MenuShown() && SessionManager.PlayerInfo != null, 60f));
        Engine.Run(1f);

        Assert.Equal(upgrades, SessionManager.GetBoosterUpgrades().Values.Sum(l => l.Count));
        Assert.Null(SessionManager.GetFriends());
    }

    // J2: a socket that drops and reconnects within seconds (as the socket.io client does) fetches the session again
    // without error and without the disconnect popup.
    [Fact]
    public void ShortSocketDropReconnectsIntoTheSameSession()
    {
        MenuManager menu = World.SignUp(World.StartToMenu(() => GameServer.Instance.AddPlayer(FBSettings.UserId, FBSettings.UserName)));
        List<string> errors = new List<string>();
        Application.LogCallback keep = (c, s, t) => { if (t == LogType.Exception) errors.Add(c); };
        Application.logMessageReceived += keep;
        SocketIOComponent socket = World.Network().GetComponent<SocketManager>().socket;
        socket.Close();
        Engine.Run(1f);
        socket.Connect();
        Engine.Run(8f);
        Application.logMessageReceived -= keep;

        Assert.Empty(errors);
        Assert.False(World.Network()._popUp.activeSelf);
        Assert.Equal(3, SessionManager.GetStadiums().Count);
    }

    // J2 + J36: the broadcast tool's message reaches the game as SERVER_MESSAGE; OK reloads only when asked.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void BroadcastMessageShowsItsTextAndReloadsOnlyWhenAsked(bool reload)
    {
        World.StartToMenu();
        ServerMessageClient tool = null;
        Engine.Build(() =>
        {
            tool = new GameObject("BroadcastTool").AddComponent<ServerMessageClient>();
            Scenes.Fill(tool.gameObject);
        });
        tool.message.text = "Maintenance at noon";
        tool.reload.isOn = reload;
        Engine.Step();
        tool.SendMessage();

        NetworkManager network = World.Network();
        Assert.True(Engine.RunUntil(() => network._popUp.activeSelf, 5f));
        Assert.Equal("Maintenance at noon", network._popUpMessage.text);
        ClickOk(network);
        Assert.False(network && network._popUp.activeSelf);
        Assert.Equal(reload, Loading());
    }

    // J2: a server of another version gets only the update button, which opens the game's store link.
    [Fact]
    public void OtherServerVersionAsksForTheUpdate()
    {
        World.Fresh();
        GameServer.Instance.Version = Scenes.NetworkManagerPrefab.GetComponent<SocketManager>().serverVersion + 1;
        SceneManager.LoadScene("Loading");
        Assert.True(Engine.RunUntil(() => GameObject.FindWithTag("NetworkManager") && World.Network()._popUp.activeSelf, 20f));

        NetworkManager network = World.Network();
        Assert.Equal("A new version of the game is available.\nPlease update to continue.", network._popUpMessage.text.Replace(System.Environment.NewLine, "\n"));
        Assert.False(network._popUpOkButton.activeSelf);
        Assert.True(network._popUpUpdateButton.activeSelf);
        network.UpdateGame();
        Assert.Equal(network._gameLink, Application.lastOpenedURL);
    }

    // J3: a guest gets a generated name and 5000 coins; past the tutorial the menu asks to connect Facebook (a signed-in
    // player is not asked), and so do locked panels; skipping shows the rewards.
    [Fact]
    public void GuestPlaysWithAGeneratedNameAndLocalCoins()
    {
        MenuManager menu = World.StartToMenu(() =>
        {
            PlayerPrefs.SetInt("isTutorialPlayed", 1);
            GameServer.Instance.AddPlayer(FBSettings.UserId, FBSettings.UserName);
            FB.LogInWithReadPermissions();
            Engine.Run(0.1f);
        });
        Assert.NotNull(SessionManager.PlayerInfo);
        Assert.False(menu._connectToFBPopUp.activeSelf);

        menu = World.StartToMenu(() => PlayerPrefs.SetInt("isTutorialPlayed", 1));
        Assert.True(menu._connectToFBPopUp.activeSelf);
        menu._connectToFBPopUp.SetActive(false);

        Assert.StartsWith("Guest", menu._userName.text);
        Assert.Equal(menu._userName.text, PlayerPrefs.GetString("playerName"));
        Assert.Equal(5000, PlayerPrefs.GetInt("zealCoins"));
        Assert.Equal("5,000", menu._zealCoinTextList[0].text);
        menu.LockedPopUp(GameObject.Find("Shop"));
        Assert.True(menu._connectToFBPopUp.activeSelf);
        PlayerPrefs.SetInt("current_rewards_counter", 2);
        menu.SkippedFBLogin();
        Assert.Equal("2", menu._rewardCount.text);
    }

    // J4 + J38: Facebook sign-up sends SIGN_UP with the push token and fills the profile from the server's record.
    [Fact]
    public void FacebookSignUpFillsTheProfile()
    {
        MenuManager menu = World.StartToMenu();
        string picture = Path.Combine(Application.persistentDataPath, "profile_pic.png");
        File.Delete(picture);
        GameServer.Player record = GameServer.Instance.AddPlayer(FBSettings.UserId, FBSettings.UserName);
        record.zeal_coins = 12345;
        record.level = 4;
        record.star_level = 7;
        record.matches_played = 9;
        record.wins = 7;
        record.total_runs = 300;

        World.SignUp(menu);

        JsonNode sent = JsonNode.Parse(GameServer.Instance.Received.Single(r => r.StartsWith("SIGN_UP ")).Substring(8));
        Assert.Equal(FBSettings.UserId, (string)sent["uid"]);
        Assert.Equal(FBSettings.UserName, (string)sent["userName"]);
        Assert.Equal(FBSettings.Email, (string)sent["email"]);
        Assert.Equal(Firebase.Messaging.FirebaseMessaging.LocalToken, (string)sent["notification_token"]);
        Assert.Equal(new[] { "public_profile", "email", "user_friends" }, AccessToken.CurrentAccessToken.Permissions);
        Assert.Equal(FBSettings.UserName.Split(' ')[0], menu._userName.text);
        Assert.Equal("12,345", menu._zealCoinTextList[0].text);
        Assert.Equal("4", menu._level.text);
        Assert.Equal("77%", menu._winPercentage.text);
        Assert.Equal("33.33", menu._average.text);
        Assert.Equal("Gold", menu._loyaltyLevel.text);
        Assert.True(File.Exists(picture));
        Assert.Equal("0", menu._fbDisplayImage.sprite.name);
    }

    // J4: sign-up fails with a message and a Facebook logout when the server stays silent (timeout) or the account is in use.
    [Theory]
    [InlineData(true, "Unable to connect to the server.\nPlease try again.")]
    [InlineData(false, "You are already logged in from another device.\nPlease logout on the other device to continue")]
    public void SignUpFailureLogsOutAndSaysWhy(bool silentServer, string message)
    {
        MenuManager menu = World.StartToMenu();
        if (silentServer)
            GameServer.Instance.Sockets.Clear(); // the server no longer answers
        else
        {
            SocketIOComponent otherDevice = new GameObject("OtherDevice").AddComponent<SocketIOComponent>();
            otherDevice.Connect();
            otherDevice.Emit("SIGN_UP", new JSONObject(new Dictionary<string, string> { { "uid", FBSettings.UserId }, { "userName", FBSettings.UserName } }));
        }

        menu.FBSignUp();
        Text shown = menu._loadingPanel.transform.GetChild(2).GetComponent<Text>();
        Assert.True(Engine.RunUntil(() => shown.gameObject.activeSelf, 20f));
        Assert.Equal(message, shown.text.Replace(System.Environment.NewLine, "\n"));
        Assert.False(FB.IsLoggedIn);
        Assert.Null(SessionManager.PlayerInfo);
    }

    // J5: a guest's cards hold the server's stadiums; an affordable card starts matchmaking on the waiting screen.
    [Fact]
    public void GuestPicksAStadiumIntoMatchmaking()
    {
        World.StartToMenu();
        GameInfo tournament = World.Card("FourPlayerTournament"), chepauk = World.Card("Chepauk");
        Assert.Equal("250", tournament._entryFees.text);
        Assert.Equal("800", tournament._rewardAmount.text);
        Assert.Equal("Four Player Tournament", tournament._stadiumAlias.text);
        Assert.Equal("1000", chepauk._maxWarPoint.text);
        Assert.True(chepauk.transform.Find("Lock").gameObject.activeSelf);
        Assert.False(World.Card("General").transform.Find("Lock").gameObject.activeSelf);

        MenuManager.Instance.ShowInventory(chepauk);
        Assert.True(Engine.RunUntil(() => GameObject.FindWithTag("LoadingManager"), 5f)); // the "Waiting" scene
        Assert.Equal(chepauk.Id, SessionManager._selectedGame.Id);
    }

    // J5: a card dearer than the player's coins says NOT_ENOUGH_COINS and stays on the menu.
    [Fact]
    public void StadiumTooDearSaysNotEnoughCoins()
    {
        MenuManager menu = World.StartToMenu();
        PlayerPrefs.SetInt("zealCoins", 50);
        menu.ShowInventory(World.Card("General"));
        Engine.Run(0.5f);
        Assert.True(menu._popUpPanel.activeSelf);
        Assert.Equal("You do not have enough coins.", menu._popUpMessage.text);
        Assert.Null(SessionManager._selectedGame);
    }

    // J5: after sign-up every card is unlocked with the player's war points; a card opens the booster inventory.
    [Fact]
    public void SignedInPlayerPicksAStadiumIntoTheBoosterInventory()
    {
        MenuManager menu = World.StartToMenu();
        GameServer.Instance.AddPlayer(FBSettings.UserId, FBSettings.UserName).war_points["2"] = 40;
        World.SignUp(menu);
        GameInfo chepauk = World.Card("Chepauk");
        Assert.Equal("40", chepauk._warPoint.text);
        Assert.False(chepauk.transform.Find("Lock").gameObject.activeSelf);

        menu.ShowInventory(chepauk);
        Assert.True(menu._inventoryPanel.activeSelf);
        Assert.True(menu._inventoryContent.childCount > 0);
    }
}
