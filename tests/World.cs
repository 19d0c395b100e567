// Test helper: one fresh game world per test, on the example's scene builders.
using System.Collections.Generic;
using System.Reflection;
using Example;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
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

    // Starts the game from the loading screen, as the engine does, and waits for the main menu.
    public static MenuManager StartToMenu()
    {
        Fresh();
        SceneManager.LoadScene("Loading");
        Assert.True(Engine.RunUntil(Scenes.MenuShown, 60f), "the main menu was not shown");
        return MenuManager.Instance;
    }
}
