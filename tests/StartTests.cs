using System.Collections.Generic;
using System.Linq;
using Assets.GameAssets.Scripts.BOs;
using Example;
using Facebook.Unity;
using SocketIO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
    // J1: the loading screen connects the services and shows the menu with the server's stadiums.
    [Fact]
    public void LoadingScreenReachesTheMenuWithTheServersStadiums()
    {
        MenuManager menu = World.StartToMenu();

        Assert.NotNull(menu);
        Assert.Null(GameObject.Find("Canvas") != null ? GameObject.Find("Canvas").GetComponent<LoadingManager>() : null);
        Assert.True(SocketManager.IsConnectedToServer);
        Assert.True(PhotonNetwork.connectedAndReady);
        GameInfo general = World.Card("General");
        Assert.Equal("100", general._entryFees.text);
        Assert.Equal("180", general._rewardAmount.text);
        Assert.Equal(5000, PlayerPrefs.GetInt("zealCoins"));
    }

    // J1: a bar that passes zero (600 wide, 7 a step) fades out once, and the shown menu stays shown while the
    // loading scene is still being unloaded.
    [Fact]
    public void LoadingScreenFadesOutOnceAndLeavesTheMenuShown()
    {
        World.Fresh();
        SceneManager.LoadScene("Loading");
        Engine.Step();
        LoadingManager loading = Object.FindObjectOfType<LoadingManager>();
        loading._loadingSpeed = 7f;

        Assert.True(Engine.RunUntil(() => MenuManager.Instance && MenuManager.Instance.gameObject.activeSelf, 60f));
        World.Raise(loading, "FixedUpdate"); // a fixed step before the unload is done
        Assert.True(MenuManager.Instance.gameObject.activeSelf);
        Assert.True(Engine.RunUntil(Scenes.MenuShown, 5f));
        Assert.Single(loading._textPulseAnimator.triggers, "stop");
    }

    // J1: while the profile does not come (the account is in use on another device), the connection check runs
    // once in 10 seconds, not on every fixed step.
    [Fact]
    public void LoadingScreenChecksTheConnectionOnceInTenSeconds()
    {
        World.Fresh();
        GameServer.Instance.AddPlayer(FBSettings.UserId, FBSettings.UserName);
        FB.LogInWithReadPermissions();
        SceneManager.LoadScene("Loading");
        Engine.Step();
        SocketIOComponent otherDevice = new GameObject("OtherDevice").AddComponent<SocketIOComponent>();
        otherDevice.Connect();
        otherDevice.Emit("FETCH_PLAYER_INFO", new JSONObject(new Dictionary<string, string> { { "uid", FBSettings.UserId } }));
        int checks = 0;
        Application.LogCallback count = (c, s, t) => { if (c.StartsWith("Disconnected message received")) checks++; };
        Application.logMessageReceived += count;
        Engine.Run(20f);
        Application.logMessageReceived -= count;

        Assert.NotNull(Object.FindObjectOfType<LoadingManager>());
        Assert.Equal(1, checks);
    }
}
