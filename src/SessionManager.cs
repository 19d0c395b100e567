/*
 * Holds the logged-in player's session as static state shared across scenes and managers. This
 * state covers flags for the kind of match being played, the active booster names, and lookup
 * tables for friends, leaderboard, shop items, products, booster upgrades, stadiums, gift slots
 * and challenge notifications. Each table starts null and is created lazily by its Add method, so
 * the getters other than GetPlayerStadiumWarPoints return null until something is added.
 * ResetSession sets the tables back to null, and later Add calls rebuild them from scratch. Two
 * writers also notify MenuManager when the local rank or the stadium status changes.
 */
using System;
using System.Collections.Generic;
using Assets.GameAssets.Scripts.BOs;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SessionManager : MonoBehaviour
{
    public static PlayerInfo PlayerInfo { get; set; }

    public static int SponsorUsability { get; set; }

    public static string ActiveBooster1 { get; set; }

    public static string ActiveBooster2 { get; set; }

    public static string ActiveBooster3 { get; set; }

    public static bool _isAIGame;

    public static bool _tutorialGame;

    public static bool _isChallengeMatch;

    public static bool _isFourPlayerTournament;

    public static GameInfo _selectedGame;

    public static DateTime _receivedServerDateTime;

    /// <summary>
    /// Starts true, and ResetSession leaves it untouched, as it does _selectedGame and
    /// _receivedServerDateTime.
    /// </summary>
    public static bool _initialLoad = true;

    #region Private Data Members
    private static Dictionary<string, PlayerInfo> _friends { get; set; }

    public static Dictionary<int,GiftSlot> _playerGiftSlots;

    public static Dictionary<int,ChallengeNotification> _playerChallengeNotifications;

    private static Dictionary<string, Stadium> _stadiumsInfo;

    private static Dictionary<string, int> _playerStadiumWarPoints;

    private static Dictionary<int, Product> _products;

    private static Dictionary<int, ShopItem> _shopItems;

    private static Dictionary<int, List<BoosterUpgrades>> _boosterUpgrades;

    private static Dictionary<int, PlayerInfo> _leaderboard;
    #endregion

    public SessionManager()
    {

    }

    /// <summary>
    /// Upserts the entry: a new key is added and an existing key has its entry replaced, so the
    /// last player stored for a key wins.
    /// </summary>
    public static void AddFriendEntry (string key, PlayerInfo player)
    {
        if (_friends == null)
        {
            _friends = new Dictionary<string, PlayerInfo>();
        }

        if (_friends.ContainsKey(key))
        {
            _friends[key] = player;
        }
        else
        {
            _friends.Add(key, player);
        }
    }

    public static Dictionary<string, PlayerInfo> GetFriends ()
    {
        return _friends;
    }

    public static void AddLeaderboardEntry (int key, PlayerInfo player)
    {
        if (_leaderboard == null)
        {
            _leaderboard = new Dictionary<int, PlayerInfo>();
        }

        // Copies the rank only when the entry is the local player and the local rank is still 0,
        // then asks the menu to redraw it. Once a non-zero rank is set, later leaderboard entries
        // leave it alone. PlayerInfo must already be set before this runs.
        if (player.id == PlayerInfo.id && PlayerInfo.rank == 0)
        {
            PlayerInfo.rank = player.rank;
            MenuManager.Instance.UpdateRank();
        }

        if (_leaderboard.ContainsKey(key))
        {
            _leaderboard[key] = player;
        }
        else
        {
            _leaderboard.Add(key, player);
        }
    }

    public static Dictionary<int, PlayerInfo> GetLeaderboard()
    {
        return _leaderboard;
    }

    /// <summary>
    /// Unlike the friend and leaderboard adders, this uses Dictionary.Add, which throws
    /// ArgumentException for a key already present. Products must therefore be loaded once per
    /// session, or again only after ResetSession.
    /// </summary>
    public static void AddProduct(int key, Product product)
    {
        if (_products == null)
        {
            _products = new Dictionary<int, Product>();
        }

        _products.Add(key, product);
    }

    public static Dictionary<int, Product> GetProducts()
    {
        return _products;
    }

    /// <summary>
    /// Same rule as AddProduct: a repeated key throws.
    /// </summary>
    public static void AddShopItem (int key, ShopItem shopItem)
    {
        if(_shopItems == null)
        {
            _shopItems = new Dictionary<int, ShopItem>();
        }

        _shopItems.Add(key, shopItem);
    }

    public static Dictionary<int, ShopItem> GetShopItems()
    {
        return _shopItems;
    }

    /// <summary>
    /// Groups upgrades by key. Each call appends to that key's list in call order and creates the
    /// list on first use, so one key can hold several upgrades.
    /// </summary>
    public static void AddBoosterUpgrades(int key, BoosterUpgrades boosterUpgrade)
    {
        if (_boosterUpgrades == null)
        {
            _boosterUpgrades = new Dictionary<int, List<BoosterUpgrades>>();
        }

        if(!_boosterUpgrades.ContainsKey(key))
        {
            _boosterUpgrades[key] = new List<BoosterUpgrades>();
        }

        _boosterUpgrades[key].Add(boosterUpgrade);
    }

    public static Dictionary<int, List<BoosterUpgrades>> GetBoosterUpgrades()
    {
        return _boosterUpgrades;
    }

    public static void AddStadiumInfo(string key, Stadium stadium)
    {
        if (_stadiumsInfo == null)
        {
            _stadiumsInfo = new Dictionary<string, Stadium>();
        }

        // Uses indexer assignment, so a repeated key replaces the stadium instead of throwing.
        _stadiumsInfo[key] = stadium;
    }

    /// <summary>
    /// Returns null for an unknown key. It expects AddStadiumInfo to have created the table first.
    /// </summary>
    public static Stadium GetStadiumInfo(string key)
    {
        if(_stadiumsInfo.ContainsKey(key))
        {
            return _stadiumsInfo[key];
        }

        return null;
    }

    public static void AddPlayerGiftSlots(GiftSlot giftSlot)
    {
        if (_playerGiftSlots == null)
        {
            _playerGiftSlots = new Dictionary<int, GiftSlot>();
        }

        // Keyed by the gift's own slot number, so a second gift for the same slot throws.
        _playerGiftSlots.Add(giftSlot.slot, giftSlot);
    }

    public static void AddChallengeNotification(ChallengeNotification notification)
    {
        if (_playerChallengeNotifications == null)
        {
            _playerChallengeNotifications = new Dictionary<int, ChallengeNotification>();
        }

        // Keyed by the notification's id, so a repeated id throws.
        _playerChallengeNotifications.Add(notification.id, notification);
    }

    public static Dictionary<string, Stadium> GetStadiums()
    {
        return _stadiumsInfo;
    }

    /// <summary>
    /// Returns true only when the table exists and holds at least one stadium; a null table and an
    /// empty table both give false.
    /// </summary>
    public static bool IsStadiumInfoAvailable()
    {
        if (_stadiumsInfo != null)
        {
            if (_stadiumsInfo.Count == 0)
            {
                return false;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Marks every loaded stadium as unlocked, then refreshes the menu's stadium details. The
    /// refresh is skipped when no MenuManager instance exists, using Unity's object truth test.
    /// </summary>
    public static void SetStadiumStatus()
    {
        foreach (Stadium stadium in _stadiumsInfo.Values)
        {
            stadium._isUnlocked = true;
        }

        if (MenuManager.Instance)
        {
            MenuManager.Instance.SetCricWarsStadiumDetails();
        }
    }

    public static void AddPlayerStadiumWarPointsInfo(string stadiumID, int warPoints)
    {
        if (_playerStadiumWarPoints == null)
        {
            _playerStadiumWarPoints = new Dictionary <string, int>();
        }

        if (_playerStadiumWarPoints.ContainsKey(stadiumID))
        {
            _playerStadiumWarPoints[stadiumID] = warPoints;
        }
        else
        {
            _playerStadiumWarPoints.Add(stadiumID, warPoints);
        }
    }

    /// <summary>
    /// Unlike the other getters, this creates an empty table on demand, so callers never receive
    /// null.
    /// </summary>
    public static Dictionary<string, int> GetPlayerStadiumWarPoints()
    {
        if (_playerStadiumWarPoints == null)
        {
            _playerStadiumWarPoints = new Dictionary<string, int>();
        }

        return _playerStadiumWarPoints;
    }

    /// <summary>
    /// Returns the session to a logged-out state. Each nulled table is recreated by the next call
    /// to its Add method.
    /// </summary>
    public static void ResetSession()
    {
        PlayerInfo = null;
        SponsorUsability = 0;
        _isAIGame = false;
        _tutorialGame = false;
        _isChallengeMatch = false;
        _isFourPlayerTournament = false;
        ActiveBooster1 = null;
        ActiveBooster2 = null;
        ActiveBooster3 = null;

        _playerGiftSlots = null;

        _playerChallengeNotifications = null;

        _stadiumsInfo = null;

        _products = null;
        _shopItems = null;

        _leaderboard = null;

        _friends = null;
        _playerStadiumWarPoints = null;
        _boosterUpgrades = null;
    }

}
