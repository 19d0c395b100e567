// The main menu scene, the NetworkManager and player prefabs, and the cards the menu instantiates.
using System.Collections.Generic;
using System.Linq;
using Assets.GameAssets.Scripts.BOs;
using SocketIO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        // Stadium cards: each name equals a stadium name of the game server's data.
        public static readonly string[] Stadiums = { "General", "Chepauk", "FourPlayerTournament" };
        /// <summary>
        /// Avatars sets the avatar sprite names 1..10, while the selection grid has Avatars + 1
        /// slots, DP0..DP10. GiftSlots sets how many gift slots BuildMenu creates.
        /// </summary>
        public const int Avatars = 10, GiftSlots = 4;
        // Inspector data matching the game server's data: product ids name the booster sprites and gift card materials
        // (a shop item of several products shows "PACK" + its id), gift images name the gift slots' image children.
        static readonly string[] Products = Enumerable.Range(1, 11).Select(i => i.ToString()).ToArray();
        /// <summary>
        /// This gives 12 names: the 11 product ids followed by PACK3.
        /// </summary>
        static readonly string[] BoosterSprites = Products.Concat(new[] { "PACK3" }).ToArray();
        static readonly string[] GiftImages = { "Bronze", "Silver" };
        /// <summary>
        /// Each key is a store purchase id and each value is the item id put on that coin card; for
        /// example, coins_1000 gets _itemId {4}.
        /// </summary>
        static readonly Dictionary<string, int> InAppItems = new Dictionary<string, int> { { "coins_1000", 4 }, { "coins_5000", 5 } };
        /// <summary>
        /// Indexed like Stadiums, each entry is {overs, wickets}. For example, Chepauk (index 1)
        /// gets 3 overs and 5 wickets. This array must stay at least as long as Stadiums.
        /// </summary>
        static readonly int[][] StadiumRules = { new[] { 2, 3 }, new[] { 3, 5 }, new[] { 2, 3 } };
        /// <summary>
        /// Counts jersey ids upward from 0 and stops at the first id with no country name, or at
        /// 100. It is recomputed on every read.
        /// </summary>
        static int Jerseys { get { return Enumerable.Range(0, 100).TakeWhile(i => Utility.GetCountryNameFromJerseyId(i) != "").Count(); } }
        public static GameObject NetworkManagerPrefab, PlayerPrefab;
        /// <summary>
        /// Built by BuildMenuPrefabs. BuildMenu reads them, and BuildMatch also reads
        /// _inventoryBooster.
        /// </summary>
        static GameObject _booster, _inventoryBooster, _friend, _leaderboardRow, _challengeMessage, _reward, _shopCard;

        static void BuildMenuPrefabs()
        {
            // The NetworkManager object carries the socket, Facebook, matchmaking and Photon
            // components together.
            var nm = Go("NetworkManager", null, "NetworkManager");
            var network = nm.AddComponent<NetworkManager>();
            // The socket reference is set here, before Prefab runs, so Fill does not replace it
            // with a new object.
            nm.AddComponent<SocketManager>().socket = nm.AddComponent<SocketIOComponent>();
            nm.AddComponent<FBManager>();
            nm.AddComponent<MatchMaking>();
            nm.AddComponent<PhotonView>();
            // The pop-up starts hidden, and its message text and both buttons are its children.
            network._popUp = Hidden(Go("PopUp", nm));
            network._popUpMessage = Kid<Text>(network._popUp, "Message");
            network._popUpOkButton = Kid<Button>(network._popUp, "OkButton").gameObject;
            network._popUpUpdateButton = Kid<Button>(network._popUp, "UpdateButton").gameObject;
            network._gameLink = "https://example.com/store";

            var player = Go("Player");
            player.AddComponent<PhotonView>();
            player.AddComponent<Player>();
            // Register later registers this prefab with PhotonNetwork under its object name.
            network._playerPrefab = PlayerPrefab = Prefab(player);
            // nm becomes a prefab only after _playerPrefab is set, so Fill does not overwrite that
            // reference.
            NetworkManagerPrefab = Prefab(nm);

            var b = Go("Booster");
            var booster = b.AddComponent<Booster>();
            // The selection highlight starts hidden.
            booster.selection = Hidden(Go("Selection", b));
            _booster = Prefab(b);

            b = Go("InventoryBooster");
            // Unlike the plain booster, the inventory booster has a Button child, a CanvasGroup
            // and a drag handler.
            Kid<Button>(b, "Button");
            b.AddComponent<CanvasGroup>();
            b.AddComponent<BoosterDragHandler>();
            b.AddComponent<Booster>().selection = Hidden(Go("Selection", b));
            _inventoryBooster = Prefab(b);

            // A friend row ends in a Challenge button, and a leaderboard row ends in a ProfilePic
            // image.
            _friend = Prefab(Row("Friend", "Challenge"));
            _leaderboardRow = Prefab(Row("LeaderboardPlayer", "ProfilePic"));

            // The accept and decline buttons start hidden, and only the message text is visible.
            var m = Go("ChallengeMessage");
            Hidden(Kid<Button>(m, "Accept").gameObject);
            Hidden(Kid<Button>(m, "Decline").gameObject);
            Kid<Text>(m, "Message");
            _challengeMessage = Prefab(m);

            var r = Go("Reward");
            Kid<Button>(r, "Claim");
            _reward = Prefab(r);

            var s = Go("ShopCard");
            s.AddComponent<ShopCard>();
            _shopCard = Prefab(s);
        }

        // A list row with Name, ScoreHolder/Score, RankHolder/Rank, View and one more named child.
        static GameObject Row(string name, string extra)
        {
            var r = Go(name);
            Kid<Text>(r, "Name");
            Kid<Text>(Go("ScoreHolder", r), "Score");
            Kid<Text>(Kid<Image>(r, "RankHolder").gameObject, "Rank");
            Kid<Button>(r, "View");
            // Only ProfilePic becomes an Image; any other name becomes a Button.
            if (extra == "ProfilePic") Kid<Image>(r, extra); else Kid<Button>(r, extra);
            return r;
        }

        /// <summary>
        /// The root is tagged MainMenu. Other roots (audio, camera, menu panels) sit beside it, and
        /// Fill reaches each of them as a built root.
        /// </summary>
        static void BuildMenu()
        {
            var root = Go("MainMenu", null, "MainMenu");
            var menu = root.AddComponent<MenuManager>();
            var shop = root.AddComponent<ShopManager>();
            menu._networkManagerPrefab = NetworkManagerPrefab;
            // The default stadium is the first card's name, General.
            menu._defaultStadium = Stadiums[0];
            menu._adsApi = root.AddComponent<UnityAdsApi>();
            menu._boosterUpgradeInfo = Go("UpgradeInfo", root).AddComponent<BoosterUpgradeInfo>();

            // Background audio: _sfx[2]'s parent is kept across scene loads, so it is a root of its own.
            var audio = Go("MenuAudio");
            // Five sources, Sfx0..Sfx4, are children of the MenuAudio root.
            menu._sfx = Enumerable.Range(0, 5).Select(i => Go("Sfx" + i, audio).AddComponent<AudioSource>()).ToArray();
            menu.clickAudioSource = Go("Click", audio).AddComponent<AudioSource>();

            var main = Go("MainPanel", root);
            // The Animator is present but starts disabled.
            main.AddComponent<Animator>().enabled = false;
            main.AddComponent<UIController>();
            menu._mainMenuPanel = main;
            // The buttons whose object is passed to LockedPopUp (found by name: Booster.OpenShop finds "Shop").
            foreach (var n in new[] { "WarRoom", "Shop", "Leaderboards", "PlayerInfo", "Kits", "Challenge" })
                Kid<Button>(root, n);

            // The stadium panel starts hidden.
            menu._stadiumPanel = Hidden(Go("StadiumPanel", root));
            menu._stadiumPanel.AddComponent<UIController>();
            var cards = Go("Stadiums", menu._stadiumPanel);
            menu._stadiums = cards.transform;
            // Header is child 0, so the stadium cards start at child 1. StadiumCards counts from
            // index 1 for this reason.
            Go("Header", cards);
            for (int i = 0; i < Stadiums.Length; i++)
            {
                var card = Go(Stadiums[i], cards);
                var info = card.AddComponent<GameInfo>();
                // Worked example: the General card gets 2 overs and 3 wickets.
                info._totalOvers = StadiumRules[i][0];
                info._totalWickets = StadiumRules[i][1];
                info._maxSelection = 3;
                // Each card starts non-interactable and carries a Lock child.
                card.AddComponent<Button>().interactable = false;
                Go("Lock", card);
            }

            // The loading panel, its spinner and its message all start hidden, while the
            // background stays active.
            var loading = Hidden(Go("LoadingPanel", root));
            Go("Background", loading);
            Hidden(Go("Spinner", loading));
            Hidden(Kid<Text>(loading, "Message").gameObject);
            menu._loadingPanel = loading;

            // The camera a dragged booster follows (BoosterDragHandler.OnDrag).
            Go("Main Camera", null, "MainCamera").AddComponent<Camera>();
            menu._inventoryPanel = Inventory(root, out menu._inventoryContent);
            menu._boostersContent = Go("BoostersContent", root).transform;

            var kits = Go("GiftSlots", root);
            // This builds GiftSlot1..GiftSlot4 under the GiftSlots object.
            menu._giftSlots = Enumerable.Range(1, GiftSlots).Select(i => GiftSlot(kits, "GiftSlot" + i)).ToArray();
            // The card container starts hidden and holds five card objects, each with a hidden
            // Count TextMesh.
            menu._cards = Hidden(Go("Cards", kits));
            menu._cardObjects = Enumerable.Range(0, 5).Select(i =>
            {
                var c = Go("Card" + i, menu._cards);
                c.AddComponent<MeshRenderer>();
                c.AddComponent<Animator>();
                Hidden(Go("Count", c)).AddComponent<TextMesh>();
                return c;
            }).ToArray();
            // Gift card materials are named by the 11 product ids.
            menu._giftTextures = Named<Material>(Products);

            menu._dailyRewardPanel = Hidden(Go("DailyRewardPanel", root));
            // This builds four reward boxes, Box1..Box4, each a button with a Value text. The four
            // reward values follow, one per box.
            menu._dailyRewardBoxes = Enumerable.Range(1, 4).Select(i =>
            {
                var box = Kid<Image>(menu._dailyRewardPanel, "Box" + i).gameObject;
                box.AddComponent<Button>();
                Kid<Text>(box, "Value");
                return box;
            }).ToArray();
            menu._dailyRewardValues = new[] { 50, 100, 200, 500 };

            var edit = Go("AvatarAndJersey", root);
            Kid<Button>(edit, "Jersey");
            menu._displayPics = Named<Sprite>(Avatars, 1);
            // This builds 11 selection images, DP0..DP10, for 10 avatar sprites.
            menu._displayPicSelection = Enumerable.Range(0, Avatars + 1).Select(i => Kid<Image>(Kid<Image>(edit, "DP" + i).gameObject, "Image")).ToArray();
            menu._jerseyPics = Named<Sprite>(Jerseys, 0);
            // This builds one jersey slot per jersey id, each with an Image and a Country text.
            menu._jerseySelection = Enumerable.Range(0, Jerseys).Select(i =>
            {
                var slot = Kid<Image>(edit, "Jersey" + i).gameObject;
                var img = Kid<Image>(slot, "Image");
                Kid<Text>(slot, "Country");
                return img;
            }).ToArray();
            menu._starSprites = StarSprites();

            var board = Go("Leaderboard", root);
            menu._leaderboardContent = Go("Content", Go("Viewport", Go("Scroll", Go("HallOfFame", board)))).transform;
            menu._dailyLeaderboardContent = Go("Content", Go("Viewport", Go("Scroll", Go("Daily", board)))).transform;
            menu._dailyLeaderboardName = Kid<Text>(Go("DailyHeader", board), "Name");
            menu._myRankDetails = Row("MyRank", "ProfilePic");
            // MyRank was created as a root, so it is in the built list and Fill still reaches it
            // after this reparenting.
            menu._myRankDetails.transform.SetParent(Go("MyRankHolder", board).transform);
            // The dropdowns call their menu methods on a change of value, as wired in the inspector.
            menu._leaderboardDropdown = Choice(board, "Boards", menu.ChangeLeaderboard);
            var settings = Go("Settings", root);
            // The lambda reads menu._volume when the value changes, not when it is registered, so
            // the field has been assigned by then. The other settings dropdowns work the same way.
            menu._volume = Choice(settings, "Sound", () => menu.SetAudioMute(menu._volume));
            menu._quality = Choice(settings, "Quality", () => menu.SetQualitySetting(menu._quality));
            menu._language = Choice(settings, "Language", () => menu.SetLanguageSetting(menu._language));
            menu._commentry = Choice(settings, "Commentary", () => menu.SetCommentrySetting(menu._commentry));

            menu._helpPagesPanel = Go("HelpPages", root);
            // Pages 1..6 are built, and only page 1 starts active, matching _currentHelpPage.
            for (int i = 1; i <= 6; i++)
                Go(i.ToString(), menu._helpPagesPanel).SetActive(i == 1);
            menu._currentHelpPage = 1;

            menu._boosterPrefab = _booster;
            menu._inventoryBoosterPrefab = _inventoryBooster;
            menu._friend = _friend;
            menu._leaderboardPlayer = _leaderboardRow;
            // The hall-of-fame and daily leaderboards use the same row prefab.
            menu._dailyLeaderboardPlayer = _leaderboardRow;
            menu._challengeMessagePrefab = _challengeMessage;
            menu._rewardPrefab = _reward;

            // Shop: the in-app coin packs are the first children of the item list.
            shop._boosterCard = _shopCard;
            // These are the same 12 booster sprites the match HUD uses.
            shop._boosterSprites = Named<Sprite>(BoosterSprites);
            var list = Go("ShopItems", root);
            shop._shopItemList = list.transform;
            // Each coin pack becomes a consumable in-app ShopCard named by its purchase id, which
            // is also used as the iOS id. Its item id comes from the dictionary and its value is
            // 0.
            shop._shopInAppItems = InAppItems.Select(p =>
            {
                var c = Kid<ShopCard>(list, p.Key);
                c._isInAppPurchaseItem = true;
                c._isConsumable = true;
                c.purchaseId = c.iosPurchaseId = p.Key;
                c._itemId = new[] { p.Value };
                c._value = new[] { 0 };
                c._itemType = "zealcoins";
                return c;
            }).ToArray();
            // Each tab is a button with a Label text, placed directly under the root.
            shop._allTab = TabHolder("AllHolder", root);
            shop._boosterTab = TabHolder("BoostersHolder", root);
            shop._zealcoinTab = TabHolder("ZealCoinsHolder", root);
        }

        // The booster inventory panel: BoosterPanel (where a dragged booster goes), drop slots Slot1..3 and the list content.
        static GameObject Inventory(GameObject parent, out Transform content)
        {
            // The panel starts hidden. The list content is returned through the out parameter so
            // callers can store it beside the panel.
            var inv = Hidden(Go("InventoryPanel", parent));
            inv.AddComponent<UIController>();
            Go("BoosterPanel", inv);
            for (int i = 1; i <= 3; i++)
                Kid<BoosterDropHandler>(inv, "Slot" + i);
            content = Go("Content", inv).transform;
            return inv;
        }

        static Dropdown Choice(GameObject parent, string name, UnityAction changed)
        {
            var d = Kid<Dropdown>(parent, name);
            // The listener ignores the dropdown's new index, so the callback reads the dropdown's
            // value itself.
            d.onValueChanged.AddListener(changed);
            return d;
        }

        static GameObject TabHolder(string name, GameObject parent)
        {
            var t = Go(name, parent);
            Kid<Text>(t, "Label");
            t.AddComponent<Button>();
            return t;
        }

        // A gift slot: UnlockButton, TimerButton/Text, OpenButton, Label/Text and one hidden image child per gift image name.
        static GameObject GiftSlot(GameObject parent, string name)
        {
            var s = Go(name, parent);
            // The unlock, timer and open buttons all start hidden.
            Hidden(Kid<Button>(s, "UnlockButton").gameObject);
            var timer = Hidden(Kid<Button>(s, "TimerButton").gameObject);
            Kid<Text>(timer, "Text");
            Hidden(Kid<Button>(s, "OpenButton").gameObject);
            Kid<Text>(Go("Label", s), "Text");
            // This builds one hidden image per gift image name, Bronze and Silver.
            foreach (var img in GiftImages)
                Hidden(Kid<Image>(s, img).gameObject);
            return s;
        }
    }
}
