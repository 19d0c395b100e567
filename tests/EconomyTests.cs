using System;
using System.Linq;
using Assets.GameAssets.Scripts.BOs;
using Example;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class EconomyTests
{
    // Starts to the menu and logs in with Facebook as the game does (FBSignUp, FBManager, SIGN_UP), the player's
    // server record set up first; waits for the profile and its boosters.
    static MenuManager LogIn(Action<GameServer.Player> seed = null)
    {
        MenuManager menu = World.StartToMenu();
        GameServer.Player me = GameServer.Instance.AddPlayer(FBSettings.UserId, FBSettings.UserName);
        if (seed != null) seed(me);
        menu.FBSignUp();
        Assert.True(Engine.RunUntil(() => SessionManager.PlayerInfo != null && SessionManager.PlayerInfo.boosters != null, 30f), "not logged in");
        Engine.Run(1f);
        return menu;
    }

    static GameServer.Player Me { get { return GameServer.Instance.Players[FBSettings.UserId]; } }

    static string Text(string key) { return LocalizationService.Instance.GetTextByKey(key); }

    // Does a player's action and returns the pop-up message shown within two seconds (null if none); the pop-up
    // is closed first, as its OK button does.
    static string Popup(Action act)
    {
        MenuManager menu = MenuManager.Instance;
        menu._popUpPanel.SetActive(false);
        act();
        Engine.Run(2f);
        return menu._popUpPanel.activeSelf ? menu._popUpMessage.text : null;
    }

    static Booster Card(Transform list, string id)
    {
        return list.GetComponentsInChildren<Booster>().Single(b => b.name == id);
    }

    // Drags an inventory booster onto a slot, as the event system raises the handlers.
    static void Drag(MenuManager menu, string id, string slot)
    {
        var e = new PointerEventData(EventSystem.current);
        var drag = Card(menu._inventoryContent, id).GetComponent<BoosterDragHandler>();
        drag.OnBeginDrag(e);
        drag.OnDrag(e);
        menu._inventoryPanel.transform.Find(slot).GetComponent<BoosterDropHandler>().OnDrop(e);
        drag.OnEndDrag(e);
    }


    // The inventory's confirm button: matchmaking, then the AI match of the waiting screen.
    static GameManager Play(MenuManager menu)
    {
        menu.StartMatchUp();
        Assert.True(Engine.RunUntil(() => GameManager.GameManagerObject != null, 60f), "no match");
        return GameManager.GameManagerObject;
    }

    // J6: the inventory lists the owned boosters; taps and drops onto Slot1-3 choose up to the maximum, never one
    // twice; the match shows the chosen boosters and the server deducts them with the sponsor.
    [Fact]
    public void ChosenBoostersReachTheMatchAndAreDeducted()
    {
        MenuManager menu = LogIn();
        menu.ShowInventory(World.Card("General"));
        Assert.Equal(SessionManager.PlayerInfo.boosters.Keys.Select(k => k.ToString()), menu._inventoryContent.GetComponentsInChildren<Booster>().Select(b => b.name));
        Assert.Equal("3", Card(menu._inventoryContent, "1").boosterUsability.text);
        foreach (string id in new[] { "1", "2", "3" })
            World.Tap(menu, id);
        Assert.Equal(Text("BOOSTERS_MAX_SELECTED"), Popup(() => World.Tap(menu, "4")));
        Drag(menu, "5", "Slot3");
        Assert.Equal(Text("BOOSTER_ALREADY_ACTIVE"), Popup(() => Drag(menu, "1", "Slot2")));
        Assert.Equal(new[] { "1", "2", "5" }, new[] { SessionManager.ActiveBooster1, SessionManager.ActiveBooster2, SessionManager.ActiveBooster3 });

        GameManager gm = Play(menu);
        Assert.Equal(new[] { "1", "2", "5" }, new[] { gm._boosterButton1, gm._boosterButton2, gm._boosterButton3 }.Select(b => b.sprite.name));
        Assert.True(gm._wicketImmunity);
        Engine.Run(1f);
        Assert.Equal(new[] { 2, 1, 1, 1 }, new[] { 1, 2, 5, 6 }.Select(id => Me.boosters[id][0]));
    }

    // J28: the shop lists the store's in-app packs and the server's coin items by tab; a coin purchase goes through
    // INITIATE_PURCHASE and BUY_ITEM, one the player cannot afford is refused, and so is an in-app purchase until
    // the store is set to pay.
    [Fact]
    public void ShopSellsForCoinsAndThroughTheStore()
    {
        MenuManager menu = LogIn(p => p.zeal_coins = 1200);
        ShopManager shop = menu.GetComponent<ShopManager>();
        menu.LockedPopUp(GameObject.Find("Shop"));
        ShopCard[] cards = shop._shopItemList.GetComponentsInChildren<ShopCard>();
        ShopCard inApp = cards[0], bat = cards.Single(c => c._itemId[0] == 1), pack = cards.Single(c => c._itemId[0] == 3);
        Assert.Equal(new[] { "0.99", "USD", "300" }, new[] { inApp._price.text, inApp._isoCurrencyCode.text, bat._price.text });
        shop.SelectTab(shop._boosterTab);
        Assert.Equal(new[] { 1, 2 }, cards.Where(c => c.gameObject.activeSelf).Select(c => c._itemId[0]));
        shop.SelectTab(shop._zealcoinTab);
        Assert.Equal(new[] { 4, 5 }, cards.Where(c => c.gameObject.activeSelf).Select(c => c._itemId[0]));
        shop.SelectTab(shop._allTab);

        Assert.Equal(Text("SHOP_BOOSTERS_ALERT_SUCCESS"), Popup(bat.Purchase));
        Assert.Equal(new long[] { 900, 900, 6 }, new long[] { Me.zeal_coins, SessionManager.PlayerInfo.zeal_coins, SessionManager.PlayerInfo.boosters[1] });
        Assert.Equal(Text("PURCHASE_FAIL"), Popup(pack.Purchase));
        Assert.Equal(Text("PURCHASE_FAIL"), Popup(inApp.Purchase));
        Assert.Equal(new long[] { 900, 1 }, new long[] { Me.zeal_coins, SessionManager.PlayerInfo.boosters[8] });
        UnityPurchasing.PurchasesSucceed = true;
        Assert.Equal(Text("SHOP_BOOSTERS_ALERT_SUCCESS"), Popup(inApp.Purchase));
        Assert.Equal(1900, SessionManager.PlayerInfo.zeal_coins);
    }

    // J29: the war room shows counts and levels and the upgrade pop-up the booster's figures; an upgrade raises the
    // level on the server for its coins, and one the server refuses (coins spent elsewhere) shows the failure.
    [Fact]
    public void WarRoomUpgradesABoosterOnTheServer()
    {
        MenuManager menu = LogIn();
        menu.LockedPopUp(GameObject.Find("WarRoom"));
        Booster bat = Card(menu._boostersContent, "1");
        Assert.Equal(new[] { "3", "1", "/3" }, new[] { bat.boosterUsability.text, bat.boosterLevel.text, bat.boosterLevelMaxCount.text });
        Assert.True(bat.upgradeIcon.enabled);
        bat.UpgradePopUp();
        BoosterUpgradeInfo info = menu._boosterUpgradeInfo;
        Assert.Equal(new[] { "59", "75", "500" }, new[] { info.powerValue.text, info.balanceValue.text, info.batUpgradeCoin.text });
        Assert.True(info.batUpgradeButton.interactable);
        Assert.Equal(Text("BOOSTER_UPGRADE_SUCCESS"), Popup(menu.UpgradeBooster));
        bat = Card(menu._boostersContent, "1");
        Assert.Equal(new[] { "0", "2", "/6" }, new[] { bat.boosterUsability.text, bat.boosterLevel.text, bat.boosterLevelMaxCount.text });
        Assert.Equal(new long[] { 4500, 2 }, new long[] { SessionManager.PlayerInfo.zeal_coins, Me.boosters[1][1] });

        Card(menu._boostersContent, "4").UpgradePopUp();
        Assert.Equal("600", info.powerPlayUpgradeCoin.text);
        Me.zeal_coins = 0;
        Assert.Equal(Text("BOOSTER_UPGRADE_FAIL"), Popup(menu.UpgradeBooster));
        Assert.Equal(1, SessionManager.PlayerInfo.boosterLevels[4]);
    }

    // J30: a finished match adds a pending reward; claiming it plays the rewarded ad: "Finished" adds 100 coins on
    // the server, "Skipped" uses the reward up for nothing.
    [Fact]
    public void FinishedMatchAddsARewardThatTheAdPays()
    {
        MenuManager menu = LogIn();
        menu.ShowInventory(World.Card("General"));
        GameManager gm = Play(menu);
        Assert.True(Engine.RunUntil(() => gm.xPosition.Length > 0, 20f));
        for (int i = 0; i < gm._totalOvers * 6; i++)
        {
            gm.SetRuns(1);
            gm.OnDeliveryEnd();
        }
        Assert.True(Engine.RunUntil(() => PlayerPrefs.GetInt("current_rewards_counter") == 1, 300f), "no reward");
        gm.Finish();
        Assert.True(Engine.RunUntil(() => Scenes.MenuShown() && SessionManager.PlayerInfo != null, 60f), "no menu");
        menu = MenuManager.Instance;
        Assert.True(menu._rewardPopUpPanel.activeSelf);
        Engine.Run(1f);
        long coins = Me.zeal_coins;
        menu.ShowRewards();
        Assert.Equal("100 " + Text("ADS_ZEALCOINS_ADDED"), Popup(menu._rewardList.GetComponentInChildren<Button>().onClick.Invoke));
        Assert.Equal(new long[] { coins + 100, coins + 100, 0 }, new long[] { Me.zeal_coins, SessionManager.PlayerInfo.zeal_coins, PlayerPrefs.GetInt("current_rewards_counter") });

        PlayerPrefs.SetInt("current_rewards_counter", 1);
        Advertisement.NextResult = ShowResult.Skipped;
        menu.ShowRewards();
        Assert.Null(Popup(menu._rewardList.GetComponentInChildren<Button>().onClick.Invoke));
        Assert.Equal(new long[] { coins + 100, 0 }, new long[] { Me.zeal_coins, PlayerPrefs.GetInt("current_rewards_counter") });
    }

    // J31: one gift unlocks at a time on its timer; opening it before the server's clock allows shows the error;
    // once its time is up it opens, also after another gift has started to unlock, and the rewards are shown and added.
    [Fact]
    public void GiftUnlocksOnItsTimerAndOpensWithItsRewards()
    {
        MenuManager menu = LogIn(p =>
        {
            p.slots[0].unlock_time = 1;
            p.slots[1].active_gift_id = 2;
            p.slots[1].image = "Silver";
            p.slots[1].unlock_time = 1;
        });
        menu.LockedPopUp(GameObject.Find("Kits"));
        Transform bronze = menu._giftSlots[0].transform, silver = menu._giftSlots[1].transform;
        Assert.True(silver.Find("UnlockButton").gameObject.activeSelf);
        bronze.Find("UnlockButton").GetComponent<Button>().onClick.Invoke();
        Assert.True(Engine.RunUntil(() => bronze.Find("TimerButton").gameObject.activeSelf, 2f));
        Assert.Equal("00:01:00", bronze.Find("TimerButton/Text").GetComponent<Text>().text);
        Assert.False(silver.Find("UnlockButton").gameObject.activeSelf);
        Assert.Equal(Text("GIFT_OPEN_ERROR"), Popup(() => menu.OpenGift(1, bronze.Find("OpenButton").gameObject)));

        Assert.True(Engine.RunUntil(() => bronze.Find("OpenButton").gameObject.activeSelf, 60f), "never openable");
        Assert.True(silver.Find("UnlockButton").gameObject.activeSelf);
        // Another gift unlocks (one request for one tap); the first gift's open button still opens the first gift.
        int unlocks = GameServer.Instance.Received.Count(e => e.StartsWith("UNLOCK_GIFT"));
        silver.Find("UnlockButton").GetComponent<Button>().onClick.Invoke();
        Assert.Equal(unlocks + 1, GameServer.Instance.Received.Count(e => e.StartsWith("UNLOCK_GIFT")));
        Assert.True(Engine.RunUntil(() => silver.Find("TimerButton").gameObject.activeSelf, 2f));
        long coins = SessionManager.PlayerInfo.zeal_coins;
        Assert.Null(Popup(bronze.Find("OpenButton").GetComponent<Button>().onClick.Invoke));
        menu.TriggerShowCards();
        Assert.Equal(new[] { "+2", "+100" }, menu._cardObjects.Take(2).Select(c => c.transform.GetChild(0).GetComponent<TextMesh>().text));
        Assert.Equal(new long[] { coins + 100, 5 }, new long[] { SessionManager.PlayerInfo.zeal_coins, SessionManager.PlayerInfo.boosters[1] });
    }

    // Starts the game as a guest past the tutorial choice, with the last daily reward time saved and the server's
    // clock that many hours on.
    static MenuManager Start(string lastDailyReward, double hours)
    {
        return World.StartToMenu(() =>
        {
            PlayerPrefs.SetInt("isTutorialPlayed", 1);
            PlayerPrefs.SetString("lastDailyRewardTime", lastDailyReward);
            GameServer.Instance.TimeShift = TimeSpan.FromHours(hours);
        });
    }

    // J32: the daily reward shows after the server time arrives, never before the tutorial choice, then again only
    // after more than a day; the picked box adds its coins and the others are revealed.
    [Fact]
    public void DailyRewardShowsOncePerDayAndAddsThePickedCoins()
    {
        Assert.False(World.StartToMenu()._dailyRewardPanel.activeSelf);
        MenuManager menu = Start("", 0);
        Assert.True(menu._dailyRewardPanel.activeSelf);
        GameObject box = menu._dailyRewardBoxes[1];
        menu.DailyReward(box);
        Assert.Equal(5000 + int.Parse(box.GetComponentInChildren<Text>().text), PlayerPrefs.GetInt("zealCoins"));
        Engine.Run(2.5f);
        Assert.Equal(new[] { 50, 100, 200, 500 }, menu._dailyRewardBoxes.Select(b => int.Parse(b.GetComponentInChildren<Text>().text)).OrderBy(v => v));
        Engine.Run(2f);
        Assert.False(menu._dailyRewardPanel.activeSelf);

        string last = PlayerPrefs.GetString("lastDailyRewardTime");
        Assert.False(Start(last, 23)._dailyRewardPanel.activeSelf);
        Assert.True(Start(last, 25)._dailyRewardPanel.activeSelf);
    }
}
