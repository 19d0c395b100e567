// The scenes and prefabs of the game, built in code (art is blank placeholders); the example and the tests use these.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.GameAssets.Scripts.BOs;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        public const int LoadingIndex = 0, MenuIndex = 1;
        public const string Menu = "MainMenu";
        static bool _registered;
        static readonly List<GameObject> _built = new List<GameObject>();

        // Registers every scene the game loads and (re)creates the prefabs it instantiates; safe to call again (e.g. after Engine.Reset).
        public static void Register()
        {
            if (!_registered)
            {
                _registered = true;
                Scene("Loading", LoadingIndex, BuildLoading);
                Scene(Menu, MenuIndex, BuildMenu);
                Scene("Waiting", 2, BuildWaiting);
                Scene("Game", 3, () => BuildMatch(MatchKind.Game));
                Scene("ChallengeGame", 4, () => BuildMatch(MatchKind.Challenge));
                Scene("Tournament", 5, () => BuildMatch(MatchKind.Tournament));
                Scene("Tutorial", 6, () => BuildMatch(MatchKind.Tutorial));
            }
            if (!NetworkManagerPrefab)
                Engine.Build(BuildPrefabs);
            PhotonNetwork.RegisterPrefab(PlayerPrefab.name, PlayerPrefab);
        }

        // A scene builder: the objects it creates, then placeholders for their unset references.
        static void Scene(string name, int index, Action build)
        {
            SceneManager.RegisterScene(name, index, () =>
            {
                Register();
                build();
                foreach (var g in _built)
                    Fill(g);
                _built.Clear();
            });
        }

        // The main menu is up: the loading scene is gone, the menu root is active and its stadium cards hold server data.
        public static bool MenuShown()
        {
            var menu = MenuManager.Instance;
            return menu && menu.gameObject.activeInHierarchy && !UnityEngine.Object.FindObjectOfType<LoadingManager>()
                && StadiumCards().All(c => c.Id != 0);
        }

        public static GameInfo[] StadiumCards()
        {
            var menu = MenuManager.Instance;
            return menu ? Enumerable.Range(1, menu._stadiums.childCount - 1).Select(i => menu._stadiums.GetChild(i).GetComponent<GameInfo>()).ToArray() : new GameInfo[0];
        }

        static void BuildPrefabs()
        {
            BuildMenuPrefabs();
            BuildMatchPrefabs();
            _built.Clear();
        }

        static void BuildLoading()
        {
            var canvas = Go("Canvas");
            var lm = canvas.AddComponent<LoadingManager>();
            lm._isLoadingScreen = true;
            lm.LOADING_SCENE_ID = LoadingIndex;
            lm.MAIN_MENU_SCENE_ID = MenuIndex;
            lm._fadePanel = Kid<Image>(canvas, "FadePanel");
            var bar = Go("ProgressBar", canvas);
            lm._progressBarFill = Go("Fill", bar).GetComponent<RectTransform>();
            lm._progressBarFill.sizeDelta = new Vector2(600, 40);
            lm._progressBarText = Kid<Text>(bar, "Text");
            lm._textPulseAnimator = lm._progressBarText.gameObject.AddComponent<Animator>();
            lm._overlayImages = Enumerable.Range(0, 4).Select(i => Kid<Image>(canvas, "Overlay" + i).gameObject).ToArray();
        }

        static void BuildWaiting()
        {
            var canvas = Go("Canvas", null, "LoadingManager");
            var lm = canvas.AddComponent<LoadingManager>();
            lm.LOADING_SCENE_ID = LoadingIndex;
            lm.MAIN_MENU_SCENE_ID = MenuIndex;
            lm._starSprites = StarSprites();
            lm._avatars = Named<Sprite>(Avatars, 1);
            lm._stamp = Hidden(Go("Stamp", canvas));
            lm._adsApi = canvas.AddComponent<UnityAdsApi>();
            lm.myInfo = PlayerSlot(canvas, "MyInfo");
            lm.normalOpponentInfo = PlayerSlot(canvas, "OpponentInfo");
            lm.fourPlayerTournamentMyInfo = PlayerSlot(canvas, "TournamentMyInfo");
            lm.fourPlayerOpponentInfo = Enumerable.Range(1, 3).Select(i => PlayerSlot(canvas, "TournamentOpponent" + i)).ToArray();
            Go("SFX").AddComponent<AudioSource>();
        }

        // A waiting-screen player slot (its panel starts hidden; texts, images and the loyalty stars are placeholders).
        static WaitingPlayerInfo PlayerSlot(GameObject parent, string name)
        {
            var slot = Go(name, parent).AddComponent<WaitingPlayerInfo>();
            slot.avatarAnimator = slot.gameObject.AddComponent<Animator>();
            slot.avatarAnimator.enabled = false;
            return slot;
        }

        // ---- helpers ----

        public static GameObject Go(string name, GameObject parent = null, string tag = null)
        {
            var g = new GameObject(name);
            if (parent) g.transform.SetParent(parent.transform);
            else _built.Add(g);
            if (tag != null) g.tag = tag;
            return g;
        }

        static T Kid<T>(GameObject parent, string name) where T : Component
        {
            return Go(name, parent).AddComponent<T>();
        }

        static GameObject Hidden(GameObject g)
        {
            g.SetActive(false);
            return g;
        }

        static GameObject Prefab(GameObject g)
        {
            Fill(g);
            Engine.MakePrefab(g);
            return g;
        }

        // Assets (sprites, materials...) whose names the scripts match: "first" .. "first+count-1", or the given names.
        static T[] Named<T>(int count, int first) where T : UnityEngine.Object
        {
            return Named<T>(Enumerable.Range(first, count).Select(i => i.ToString()).ToArray());
        }

        static T[] Named<T>(params string[] names) where T : UnityEngine.Object
        {
            return names.Select(n => (T)Asset(typeof(T), n)).ToArray();
        }

        // One sprite for each loyalty star type the game's own Utility names.
        static Sprite[] StarSprites()
        {
            return Named<Sprite>(Enumerable.Range(0, 101).Select(Utility.GetPlayerStarType).Distinct().ToArray());
        }

        // A blank asset; none for a type made only from data (e.g. Texture2D).
        static UnityEngine.Object Asset(Type t, string name)
        {
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                return null;
            var o = (UnityEngine.Object)Activator.CreateInstance(t, true);
            o.name = name;
            return o;
        }

        // Gives every unset inspector string "" (as the engine loads it) and every unset inspector reference of an engine-object type, on every MonoBehaviour under root, a fresh placeholder:
        // a child object (GameObjects start inactive; panels and pop-ups get a UIController), an asset, or 5 of them for an array.
        // References to the game's own components are set by the builders.
        public static void Fill(GameObject root)
        {
            var all = new List<MonoBehaviour>();
            Collect(root.transform, all);
            foreach (var mb in all)
                for (var t = mb.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(HideInInspector)) || f.IsDefined(typeof(NonSerializedAttribute)) || f.GetValue(mb) != null)
                            continue;
                        if (f.FieldType == typeof(string))
                        {
                            f.SetValue(mb, "");
                            continue;
                        }
                        var et = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
                        if (!typeof(UnityEngine.Object).IsAssignableFrom(et) || et.IsAbstract || et.Assembly != typeof(GameObject).Assembly)
                            continue;
                        if (!f.FieldType.IsArray)
                            f.SetValue(mb, Placeholder(et, f.Name, mb));
                        else
                        {
                            var a = Array.CreateInstance(et, 5);
                            for (int i = 0; i < 5; i++)
                                a.SetValue(Placeholder(et, f.Name + i, mb), i);
                            f.SetValue(mb, a);
                        }
                    }
        }

        static void Collect(Transform t, List<MonoBehaviour> all)
        {
            all.AddRange(t.gameObject.GetComponents<MonoBehaviour>());
            for (int i = 0; i < t.childCount; i++)
                Collect(t.GetChild(i), all);
        }

        // Each placeholder sits under a holder of its own under the owner, so a script toggling its parent touches nothing else.
        static object Placeholder(Type t, string name, MonoBehaviour owner)
        {
            if (t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t))
                return Asset(t, name);
            var o = Go(name, Go(name, owner.gameObject));
            if (t != typeof(GameObject))
                return o.AddComponent(t);
            var n = name.ToLowerInvariant();
            if (n.Contains("panel") || n.Contains("popup"))
                o.AddComponent<UIController>();
            return Hidden(o);
        }
    }
}
