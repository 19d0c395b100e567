using System.Linq;
using Assets.GameAssets.Scripts.BOs;
using Example;
using UnityEngine;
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
}
