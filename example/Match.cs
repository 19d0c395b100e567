// The match scenes (Game, ChallengeGame, Tournament, Tutorial) and the stadium, ball, bowler and batsman prefabs.
using System;
using System.Linq;
using System.Reflection;
using Cinemachine;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// BuildMatch branches on this value: Tutorial puts a Stadium object in the scene instead of a
    /// SceneLoader, and Tournament swaps ScoreManager for FourPlayerTournamentScoreManager and
    /// builds four score panels instead of two.
    /// </summary>
    public enum MatchKind { Game, Challenge, Tournament, Tutorial }

    public static partial class Scenes
    {
        /// <summary>
        /// BuildMatch creates this many fielder bodies, and each FieldingSetup gets this many
        /// positions. FieldingControl's array holds one more entry, so it has 10 slots, and the
        /// last one is the bowler's.
        /// </summary>
        public const int Fielders = 9;
        /// <summary>
        /// BuildMatchPrefabs assigns these once, and BuildMatch hands them to every GameManager it
        /// builds.
        /// </summary>
        public static GameObject BallPrefab, BowlerPrefab, BatsmanPrefab;
        /// <summary>
        /// Holds Stadium1..Stadium6 in that order, so index 0 is Stadium1. Every match kind except
        /// Tutorial passes this array to its SceneLoader.
        /// </summary>
        static GameObject[] _stadiums;
        /// <summary>
        /// The ball prefab keeps a reference to this marker, so it must be built before the ball.
        /// </summary>
        static GameObject _followMarker;

        /// <summary>
        /// Each Prefab call runs Fill before MakePrefab. Fill only sets null fields, so any
        /// reference assigned before that call, such as the ball's marker or the bat's shot type,
        /// is kept.
        /// </summary>
        static void BuildMatchPrefabs()
        {
            // Enumerable.Range(1, 6) yields 1 through 6, giving the names Stadium1 through
            // Stadium6.
            _stadiums = Enumerable.Range(1, 6).Select(i => Prefab(Go("Stadium" + i))).ToArray();
            _followMarker = Go("FielderFollowMarker");
            _followMarker.AddComponent<BoxCollider>();
            Prefab(_followMarker);

            var ball = Go("Ball", null, "Ball");
            ball.AddComponent<MeshRenderer>();
            ball.AddComponent<SphereCollider>();
            // The trail exists on the prefab but starts switched off.
            ball.AddComponent<TrailRenderer>().enabled = false;
            // This is assigned before Prefab(ball) runs, so Fill leaves it alone and does not
            // create a new object for it.
            ball.AddComponent<Ball>()._fielderFollowMarker = _followMarker;
            BallPrefab = Prefab(ball);

            // Layout (metres): the pitch runs along x, the striker's stumps at x = 2, the bowler runs up from -x.
            var bowler = Player3D("Bowler", "Bowler");
            bowler.AddComponent<AudioSource>();
            // The bowler also carries a Fielder, flagged with _isBowler. FieldingControl's spare
            // slot points at this Fielder until a bowler registers itself.
            bowler.AddComponent<Bowler>();
            FielderParts(bowler)._isBowler = true;
            bowler.transform.position = new Vector3(-32, 0, 0);
            // A yaw of 90 degrees turns the forward axis from +z to +x. From x = -32 the bowler
            // therefore faces down the pitch toward the striker's stumps at x = 2.
            bowler.transform.rotation = Quaternion.Euler(0, 90, 0);
            BowlerPrefab = Prefab(bowler);

            var bat = Player3D("Batsman", "Striker");
            bat.AddComponent<Batsman>();
            // This puts the striker at x = 1, one metre in front of the striker's stumps at x = 2,
            // and 0.6 m toward -z.
            bat.transform.position = new Vector3(1, 0, -0.6f);
            // Only the striker's NonStriker is flagged _isStriker. The match's non-striker gets
            // the same four ends without the flag.
            Ends(bat.AddComponent<NonStriker>())._isStriker = true;
            Go("pad", bat).AddComponent<BoxCollider>();
            // Transform.Find needs the exact path that Player3D builds. If any bone name in Hand
            // changes, Find returns null and reading .gameObject throws.
            var b = Go("Bat", bat.transform.Find(Hand).gameObject);
            b.AddComponent<BoxCollider>();
            b.AddComponent<AudioSource>();
            b.AddComponent<Bat>()._shotType = ""; // as Unity's serializer leaves a public string
            // The edge is a child of the bat with its own collider, so BatEdge gets contacts
            // separate from the Bat's.
            var edge = Go("Edge", b);
            edge.AddComponent<BoxCollider>();
            edge.AddComponent<BatEdge>();
            BatsmanPrefab = Prefab(bat);
        }

        /// <summary>
        /// This must match the chain Player3D creates: Hips, Spine, Spine1, Spine2, then shoulder,
        /// arm, forearm and hand on the right side.
        /// </summary>
        const string Hand = "mixamorig:Hips/mixamorig:Spine/mixamorig:Spine1/mixamorig:Spine2/mixamorig:RightShoulder/mixamorig:RightArm/mixamorig:RightForeArm/mixamorig:RightHand";

        // A body with an Animator and the rig the scripts walk (the hands hold the ball; the striker's right hand holds the Bat).
        static GameObject Player3D(string name, string tag, GameObject parent = null)
        {
            // With no parent, Go adds the body to the built list, so Fill reaches it and all its
            // bones when the scene builder finishes.
            var p = Go(name, parent, tag);
            p.AddComponent<Animator>();
            p.AddComponent<BoxCollider>();
            var hips = Go("mixamorig:Hips", p);
            // Only the left upper leg and the spine get colliders. The right upper leg is a bare
            // bone.
            Go("mixamorig:LeftUpLeg", hips).AddComponent<BoxCollider>();
            Go("mixamorig:RightUpLeg", hips);
            var spine = Go("mixamorig:Spine", hips);
            spine.AddComponent<BoxCollider>();
            var spine2 = Go("mixamorig:Spine2", Go("mixamorig:Spine1", spine));
            // The nested calls run innermost first: the shoulder is created under Spine2, then the
            // arm, forearm and hand. Each hand ends up as the leaf of its arm chain.
            foreach (var side in new[] { "Right", "Left" })
                Go("mixamorig:" + side + "Hand", Go("mixamorig:" + side + "ForeArm", Go("mixamorig:" + side + "Arm", Go("mixamorig:" + side + "Shoulder", spine2))));
            return p;
        }

        /// <summary>
        /// Each end sits one metre in front of its stumps, at x = -19 for the non-striker's stumps
        /// at -20 and x = 1 for the striker's at 2. The left end is at z = +1 and the right at z =
        /// -1. The same instance is returned so calls can chain.
        /// </summary>
        static NonStriker Ends(NonStriker n)
        {
            n._leftNonStrikerEnd = new Vector3(-19, 0, 1);
            n._rightNonStrikerEnd = new Vector3(-19, 0, -1);
            n._leftStrikerEnd = new Vector3(1, 0, 1);
            n._rightStrikerEnd = new Vector3(1, 0, -1);
            return n;
        }

        /// <summary>
        /// Used for the bowler and for all nine fielders, but not for the keeper. The Fielder and
        /// its CatchTrigger child reference each other through _fielder and _catchOrCollectTrigger.
        /// </summary>
        static Fielder FielderParts(GameObject g)
        {
            var f = g.AddComponent<Fielder>();
            Go("LookObj", g);
            var trigger = Go("CatchTrigger", g);
            trigger.AddComponent<SphereCollider>();
            trigger.AddComponent<FielderTrigger>()._fielder = f;
            f._catchOrCollectTrigger = trigger;
            return f;
        }

        /// <summary>
        /// This runs inside the builder that Scene registers, which then calls Fill on every root
        /// object created here. Anything assigned in this method is kept, and only fields left null
        /// are filled.
        /// </summary>
        static void BuildMatch(MatchKind kind)
        {
            // The tutorial (one over, TutorialScoreManager) has its stadium in the scene; the others load theirs by stadium id.
            if (kind == MatchKind.Tutorial) Go("Stadium");
            else Go("SceneLoader").AddComponent<SceneLoader>()._stadiumPrefabs = _stadiums;
            var gc = Go("GameController", null, "GameController");
            var gm = gc.AddComponent<GameManager>();
            // A tournament scores only through FourPlayerTournamentScoreManager; the other matches through ScoreManager.
            var score = kind != MatchKind.Tournament ? gc.AddComponent<ScoreManager>() : null;
            // The AI, challenge and tutorial score managers are added for every match kind and
            // share the same panels and results.
            var ai = gc.AddComponent<AIScoreManager>();
            var challenge = gc.AddComponent<ChallengesScoreManager>();
            var tutorial = gc.AddComponent<TutorialScoreManager>();
            var tournament = kind == MatchKind.Tournament ? gc.AddComponent<FourPlayerTournamentScoreManager>() : null;
            gm._photonView = gc.AddComponent<PhotonView>();
            gm._isTutorialMatch = kind == MatchKind.Tutorial;
            // These fields are not public, so they are set through reflection. Each name must
            // match a declared field exactly.
            SetPrivate(gm, "_ballPrefab", BallPrefab);
            gm._batsman = BatsmanPrefab;
            SetPrivate(gm, "_bowlerPrefab", BowlerPrefab);

            var marker = Go("BowlingPositionMarker");
            // The bowling marker sits at x = -5, on the bowler's side of the striker's stumps.
            marker.transform.position = new Vector3(-5, 0, 0);
            marker.AddComponent<MeshRenderer>();
            marker.AddComponent<Animator>();
            marker.AddComponent<BowlingPositionMarker>();
            foreach (var n in new[] { "StrikerStumps", "NonStrikerStumps" })
            {
                var s = Go(n);
                // The first letter picks the position: StrikerStumps goes to x = 2 and
                // NonStrikerStumps to x = -20, which leaves 22 m between the two sets of stumps.
                s.transform.position = new Vector3(n[0] == 'S' ? 2 : -20, 0, 0);
                s.AddComponent<Animator>();
                s.AddComponent<BoxCollider>();
                s.AddComponent<Stumps>();
            }
            var target = Go("WicketKeeperCollectTarget");
            target.transform.position = new Vector3(8, 0, 0);
            // The component type is looked up by its bare name in the assembly that holds
            // GameManager, and its fields are then set through SetPrivate.
            var collect = target.AddComponent(typeof(GameManager).Assembly.GetType("WicketKeeperCollectPosition"));
            // The keeper runs up to the stumps to take the throw, to the side the ball went (left is +z).
            SetPrivate(collect, "_positionStraightShots", new Vector3(4, 0, 0));
            SetPrivate(collect, "_positionLeftSideShots", new Vector3(4, 0, 1.5f));
            SetPrivate(collect, "_positionRightSideShots", new Vector3(4, 0, -1.5f));

            var keeper = Player3D("WicketKeeper", "WicketKeeper");
            // The keeper stands at x = 10, facing -x (a yaw of -90) toward the stumps. The collect
            // target sits 2 m closer, at x = 8.
            keeper.transform.position = new Vector3(10, 0, 0);
            keeper.transform.rotation = Quaternion.Euler(0, -90, 0);
            keeper.AddComponent<NavMeshAgent>();
            var wk = keeper.AddComponent<WicketKeeper>();
            wk._collectionPositionTarget = target;
            // The catch trigger starts inactive.
            wk._wkCatchTrigger = Hidden(Go("CatchTrigger", keeper));
            wk._wkCatchTrigger.AddComponent<SphereCollider>();
            gm._wicketKeeper = keeper;
            gm._nonStriker = Player3D("NonStriker", null);
            // This matches _rightNonStrikerEnd, so the non-striker starts on the right-hand end at
            // the non-striker's stumps.
            gm._nonStriker.transform.position = new Vector3(-19, 0, -1);
            Ends(gm._nonStriker.AddComponent<NonStriker>());

            // Fielders are parented here, so Fill reaches them by walking down from this root
            // rather than as roots of their own.
            var fielders = Go("Fielders", null, "FieldingController");
            var fc = fielders.AddComponent<FieldingControl>();
            var setups = Go("FieldingSetups", fielders);
            // The last slot is the bowler's: until a bowler registers itself it holds the bowler prefab's Fielder.
            fc._fielders = new Fielder[Fielders + 1];
            fc._fielders[Fielders] = BowlerPrefab.GetComponent<Fielder>();
            for (int i = 0; i < Fielders; i++)
                fc._fielders[i] = FielderParts(Player3D("Fielder" + (i + 1), null, fielders));
            fc._fieldingSetupGenerator = setups;
            // This builds three setups, and only the third (s == 2) is the power-play setup.
            for (int s = 0; s < 3; s++)
            {
                var setup = setups.AddComponent<FieldingSetup>();
                setup._isPowerPlaySetup = s == 2;
                setup._fielderPositions = Enumerable.Range(0, Fielders).Select(i =>
                {
                    // Fielders are spread evenly around a circle, and each setup is rotated by
                    // half a step. For example, s = 0, i = 0 gives angle 0 and position (50, 0,
                    // 0). With s = 2, i = 0 the angle is 2π/9, about 40 degrees, and the radius is
                    // 30, giving about (22.98, 0, 19.28). Fielder 0 is the slip in every setup.
                    float a = (i + s * 0.5f) * 2 * (float)Math.PI / Fielders, r = s == 2 ? 30 : 50;
                    return new FieldingSetup.FielderPosition { isSlip = i == 0, position = new Vector3(r * Mathf.Cos(a), 0, r * Mathf.Sin(a)) };
                }).ToArray();
            }
            gm._fieldingControl = fc;

            var sounds = Go("Sounds");
            sounds.AddComponent<AudioSource>();
            gm.commentry = sounds.AddComponent<Commentry>();
            Go("CrowdCheer").AddComponent<AudioSource>();
            foreach (var n in new[] { "Pitch", "Grass" })
            {
                var g = Go(n);
                g.transform.position = new Vector3(n == "Pitch" ? -9 : 0, 0, 0);
                // The Ground layer is looked up by name for both the pitch and the grass.
                g.layer = LayerMask.NameToLayer("Ground");
                g.AddComponent<BoxCollider>();
            }
            foreach (var n in new[] { "jump", "bowlstart", "bowlend" })
            {
                var g = Go(n);
                // Along the run-up from the bowler's start at x = -32, these mark the jump at -25,
                // the start of the delivery at -23 and its end at -21, just before the
                // non-striker's stumps at -20.
                g.transform.position = new Vector3(n == "jump" ? -25 : n == "bowlstart" ? -23 : -21, 0, 0);
                g.AddComponent<BoxCollider>();
            }
            Go("Main Camera", null, "MainCamera").AddComponent<Camera>();
            Go("EventSystem").AddComponent<EventSystem>();
            gm._fieldingCamera = Go("FieldingCamera");
            gm._fieldingCamera.AddComponent<CinemachineVirtualCamera>();

            // HUD: booster slots (Animator) / Booster1..3 (Image, Button) / Icon (Image); score panels child(0)/child(0) Image and
            // child(1)/child(1..4) Text; effects with a ParticleSystem child(0). The result panel (shown once the HUD is gone) holds
            // the players' results, each with a hidden WaitingForOpponent label.
            var hud = Go("HUD", gc);
            gm._hud = hud;
            // Each slot yields its Icon image, and the three icons become GameManager's three
            // booster buttons, in slot order.
            var icons = Enumerable.Range(1, 3).Select(i =>
            {
                var slot = Go("BoosterSlot" + i, hud);
                slot.AddComponent<Animator>();
                var button = Kid<Image>(slot, "Booster" + i).gameObject;
                button.AddComponent<Button>();
                return Kid<Image>(button, "Icon");
            }).ToArray();
            gm._boosterButton1 = icons[0];
            gm._boosterButton2 = icons[1];
            gm._boosterButton3 = icons[2];
            // These are the 11 product-id sprites plus PACK3, 12 in total, the same list the shop
            // uses.
            gm._boosterSprites = Named<Sprite>(BoosterSprites);
            // Avatar sprites are named 1 through 10.
            gm._avatars = Named<Sprite>(Avatars, 1);
            gm._textures = Named<Texture>(Jerseys, 0);
            // A tournament gets four panels and every other kind gets two. Each panel has
            // Picture/Image and Info with five texts.
            var panels = Enumerable.Range(0, kind == MatchKind.Tournament ? 4 : 2).Select(i =>
            {
                var p = Go("ScorePanel" + i, hud);
                Kid<Image>(Go("Picture", p), "Image");
                var info = Go("Info", p);
                for (int j = 0; j < 5; j++)
                    Kid<Text>(info, "Text" + j);
                return p;
            }).ToArray();
            gm._resultPanel = Hidden(Go("ResultPanel", gc));
            gm._resultPanel.AddComponent<UIController>();
            // One PlayerResult is built per score panel, so the panel array and the result array
            // always have the same length.
            var results = panels.Select((p, i) =>
            {
                var r = Kid<PlayerResult>(gm._resultPanel, "Result" + i);
                Hidden(Kid<Text>(r.gameObject, "WaitingForOpponent").gameObject);
                r._playerRuns = Kid<Text>(Go("Runs", r.gameObject), "Value");
                r._playerWicketsLost = Kid<Text>(Go("Wickets", r.gameObject), "Value");
                r._readyForRematch = Kid<Text>(Kid<Image>(r.gameObject, "Rematch").gameObject, "Value");
                return r;
            }).ToArray();
            ai._playerScorePanels = challenge._playerScorePanels = tutorial._playerScorePanels = panels;
            ai._playerResults = challenge._playerResults = tutorial._playerResults = results;
            // score is null in a tournament, and Unity's bool conversion then skips this block.
            // tournament is null in every other kind.
            if (score)
            {
                score._playerScorePanels = panels;
                score._playerResults = results;
            }
            if (tournament)
            {
                tournament._playerScorePanels = panels;
                tournament._playerResults = results;
            }
            // Each name forms a field name such as _fourEffect, and SetPrivate fails if
            // GameManager declares no field by that name.
            foreach (var n in new[] { "four", "six", "out", "powerplay", "win", "lost" })
            {
                var e = Hidden(Go(n + "Effect", gc));
                Go("Particles", e).AddComponent<ParticleSystem>();
                SetPrivate(gm, "_" + n + "Effect", e);
            }
            gm._inventoryPanel = Inventory(gc, out gm._inventoryContent);
            // This prefab comes from BuildMenuPrefabs, so the menu prefabs must exist before any
            // match is built. Register builds both sets together.
            gm._inventoryBoosterPrefab = _inventoryBooster;
            // The run, stop and lofter buttons all start hidden.
            gm._runButton = Hidden(Go("RunButton", hud)).AddComponent<Button>();
            gm._stopButton = Hidden(Go("StopButton", hud)).AddComponent<Button>();
            gm._lofter = Hidden(Go("LofterButton", hud)).AddComponent<Button>();
        }

        static void SetPrivate(object o, string field, object value)
        {
            // GetField returns null for an unknown name, and SetValue on that null throws
            // NullReferenceException.
            o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(o, value);
        }
    }
}
