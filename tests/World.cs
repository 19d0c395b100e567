// Test helper: one fresh game world per test, on the example's scene builders.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.GameAssets.Scripts.BOs;
using Example;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class World
{
    // Clears the engine, the services and the game's static state, then registers the scenes.
    public static void Fresh()
    {
        Engine.Reset();
        PhotonNetwork.Reset();
        GameServer.Reset();
        PlayerPrefs.DeleteAll();
        FB.LogOut();
        FBSettings.Friends = new Dictionary<string, string>();
        FB.Canvas.PayWillSucceed = false;
        FB.LastShare = null;
        UnityPurchasing.PurchasesSucceed = false;
        Advertisement.NextResult = ShowResult.Finished;
        foreach (FieldInfo f in typeof(SessionManager).GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            if (!f.IsInitOnly && !f.IsLiteral) f.SetValue(null, f.FieldType.IsValueType ? System.Activator.CreateInstance(f.FieldType) : null);
        SessionManager._initialLoad = true;
        MenuManager.Instance = null;
        ShopManager.Instance = null;
        GameManager.GameManagerObject = null;
        FBManager._isLoggingIn = false;
        SocketManager.IsConnectedToServer = false;
        BoosterDragHandler._itemBeingDragged = null;
        Application.lastOpenedURL = null;
        Scenes.Register();
    }

    // Starts the game from the loading screen, as the engine does, and waits for the main menu; setup runs on the fresh world first.
    public static MenuManager StartToMenu(System.Action setup = null)
    {
        Fresh();
        if (setup != null) setup();
        SceneManager.LoadScene("Loading");
        Assert.True(Engine.RunUntil(Scenes.MenuShown, 60f), "the main menu was not shown");
        return MenuManager.Instance;
    }

    public static NetworkManager Network()
    {
        return GameObject.FindWithTag("NetworkManager").GetComponent<NetworkManager>();
    }

    // The menu's stadium card of that name.
    public static GameInfo Card(string name)
    {
        return Scenes.StadiumCards().Single(c => c.name == name);
    }

    // The connect-to-Facebook button: the menu waits for the profile, its picture and the filled panels.
    public static MenuManager SignUp(MenuManager menu)
    {
        menu.FBSignUp();
        Assert.True(Engine.RunUntil(() => SessionManager.PlayerInfo != null && !menu._loadingPanel.activeSelf, 30f), "sign-up did not finish");
        return menu;
    }

    // Taps a booster of the inventory, as its button does.
    public static void Tap(MenuManager menu, string id)
    {
        menu._inventoryContent.GetComponentsInChildren<Booster>().Single(b => b.name == id).transform.GetChild(0).GetComponent<Button>().onClick.Invoke();
    }

    // From the menu, an AI match in the named stadium as the waiting screen's fallback starts it (J8).
    public static GameManager StartAIMatch(string stadium)
    {
        SessionManager._selectedGame = Card(stadium);
        Network()._stadiumId = SessionManager._selectedGame.Id.ToString();
        Network().StartAIMatch(ai => { });
        Assert.True(Engine.RunUntil(() => GameManager.GameManagerObject != null, 30f), "the match did not load");
        return GameManager.GameManagerObject;
    }

    // Raises an engine message (trigger, collision, animation event) on one component, as the engine would.
    public static void Raise(Component c, string message, params object[] args)
    {
        c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(c, args);
    }
}
