// J15-J17: fielding, running and scoring in a "Game" match against the AI. The test plays the engine: it raises
// the trigger, collision and animation-event messages and says which animation state a character is in.
using System;
using System.Linq;
using System.Reflection;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FieldingTests
{
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
    GameManager gm;
    Ball ball;
    bool lands;

    static T Get<T>(object o, string field) { return (T)o.GetType().GetField(field, Any).GetValue(o); }
    static bool Holds(Component who, Ball b) { for (var t = b.transform; t; t = t.parent) if (t == who.transform) return true; return false; }
    Fielder[] Fielders { get { return gm._fieldingControl._fielders; } }
    Fielder Collector() { return Fielders.FirstOrDefault(f => Get<bool>(f, "_isCollecting")); }
    NonStriker[] Runners() { return new[] { gm._batsman.GetComponent<NonStriker>(), gm._nonStriker.GetComponent<NonStriker>() }; }
    string Score(int text) { return gm.GetComponent<AIScoreManager>()._playerScorePanels[0].transform.GetChild(1).GetChild(text).GetComponent<Text>().text; }

    // A guest's AI match in the General stadium, as the waiting room starts it (J8).
    void StartMatch()
    {
        World.StartToMenu();
        UnityEngine.Random.InitState(1); // the match's draws (bowling plan, field) are then the same each run
        gm = World.StartAIMatch("General");
    }

    // The next ball: run-up triggers, release, bounce on the pitch, then the bat meets it (a dead bat) with the chosen shot.
    // The bat draws the shot's force from ranges; re-seeding at contact makes each shot fly the same whatever came
    // before (with 6 the lofted drive goes between the deep fielders and the slog drops to the bowler).
    void Deliver(string shot, bool landing = true)
    {
        Assert.True(Engine.RunUntil(() => Get<bool>(gm, "_isDeliveryOngoing"), 30));
        var bowler = GameObject.FindWithTag("Bowler").GetComponent<Bowler>();
        foreach (var n in new[] { "jump", "bowlstart", "bowlend" })
        {
            var t = GameObject.Find(n);
            Assert.True(Engine.RunUntil(() => bowler.transform.position.x >= t.transform.position.x, 10));
            World.Raise(bowler, "OnTriggerEnter", t.GetComponent<Collider>());
        }
        bowler.ThrowBall();
        ball = UnityEngine.Object.FindObjectOfType<Ball>();
        Assert.True(Engine.RunUntil(() => ball.transform.position.x >= GameObject.Find("BowlingPositionMarker").transform.position.x, 5));
        World.Raise(ball, "OnCollisionEnter", new Collision(GameObject.Find("Pitch")));
        Assert.True(Engine.RunUntil(() => ball.transform.position.x >= 0.5f, 5));
        var bat = GameObject.Find("Bat").GetComponent<Bat>();
        bat._shotType = shot;
        ball.GetComponent<Rigidbody>().velocity = Vector3.zero;
        UnityEngine.Random.InitState(6);
        World.Raise(bat, "OnCollisionEnter", new Collision(ball.gameObject));
        World.Raise(ball, "OnCollisionEnter", new Collision(bat.gameObject));
        lands = landing;
    }

    // Frames as the engine plays them: the chase, keeper and running states the code waits on, the ball landing on the
    // grass, and a fielder's catch trigger when the ball flies into it.
    bool Play(Func<bool> until, float seconds = 15)
    {
        return Engine.RunUntil(() =>
        {
            foreach (var f in Fielders)
            {
                if (f._isActive && !Get<bool>(f, "_isCollecting")) f.GetComponent<Animator>().SetState("Chase", 0);
                var d = ball.transform.position - f._catchOrCollectTrigger.transform.position;
                if (f._catchOrCollectTrigger.activeInHierarchy && !ball.transform.parent && d.y > 0.1f && d.y < 2.5f && new Vector2(d.x, d.z).magnitude < 1.5f)
                    World.Raise(f._catchOrCollectTrigger.GetComponent<FielderTrigger>(), "OnTriggerEnter", ball.GetComponent<Collider>());
            }
            var keeper = gm._wicketKeeper.GetComponent<WicketKeeper>();
            var wk = keeper.GetComponent<Animator>();
            if (keeper._isKeeperMoving) wk.SetState(wk.GetBool("keeperrun") ? "Run" : "Idle_collect", 0);
            if (wk.GetBool("keeperCatch")) wk.SetState("Catch", 0.5f);
            foreach (var r in Runners())
                if (Get<bool>(r, "_run")) r.GetComponent<Animator>().SetState("reach_end", 0);
            var body = ball.GetComponent<Rigidbody>();
            if (lands && !ball.transform.parent && ball.transform.position.y <= 0.1f && body && body.velocity.y < 0)
            {
                lands = false;
                World.Raise(ball, "OnCollisionEnter", new Collision(GameObject.Find("Grass")));
            }
            return until();
        }, seconds);
    }

    // The chasing fielder who has the ball collects it (anim event) and throws it to the keeper (anim event).
    void CollectAndThrow(Fielder fielder, Action beforeThrow = null)
    {
        var anim = fielder.GetComponent<Animator>();
        anim.SetState("Collect", 0.5f);
        fielder.CollectBall();
        Assert.True(Holds(fielder, ball));
        beforeThrow?.Invoke();
        anim.SetState("Throw", 0.5f);
        fielder.ThrowToTarget();
    }

    bool DeliveryOver() { return !Get<bool>(gm, "_isDeliveryOngoing"); }

    // J15: the two nearest fielders chase a ground shot, one collects it and throws it to the keeper, who has run up to
    // the stumps and catches it; at the next ball the fielder is back at his place in the field.
    [Fact]
    public void NearestFielderCollectsAndThrowsToTheKeeper()
    {
        StartMatch();
        Deliver("latct");
        int chasing = 0;
        Fielder fielder = null;
        Assert.True(Play(() => (chasing = Math.Max(chasing, Fielders.Count(f => f._isActive))) > 0 && (fielder = Collector()) != null));
        Assert.Equal(2, chasing);
        Assert.Equal(new[] { fielder }, Fielders.Where(f => f._isActive));
        Assert.True(Vector3.Distance(fielder.transform.position, ball.transform.position) < 0.7f);

        CollectAndThrow(fielder);
        var keeper = gm._wicketKeeper;
        Assert.True(Play(() => Holds(keeper.transform, ball), 5));
        Assert.Equal(4f, keeper.transform.position.x, 1);
        Assert.True(Play(DeliveryOver, 5));
        Assert.Equal("0/0", Score(3));
        Assert.Equal("0.1", Score(2));

        Assert.True(Play(() => !DeliveryOver(), 20));
        int i = Array.IndexOf(Fielders, fielder);
        Vector3 place = gm._fieldingControl._fieldingSetups[gm._fieldingSetup[0]]._fielderPositions[i].position;
        Assert.Equal(place, fielder.transform.localPosition);
    }

    // J15: a keeper still on his way to the collect point when the next ball starts (no engine states played until
    // then, so he has not run) stays at his place through that ball.
    [Fact]
    public void KeeperStillOnHisWayAtTheNextBallStaysAtHisPlace()
    {
        StartMatch();
        var keeper = gm._wicketKeeper.GetComponent<WicketKeeper>();
        Vector3 place = keeper.transform.position;
        Deliver("backfootsdair", landing: false);
        Assert.True(Engine.RunUntil(DeliveryOver, 15));
        Assert.True(keeper._isKeeperMoving);
        Assert.True(Engine.RunUntil(() => !DeliveryOver(), 20));
        Play(() => false, 2);
        Assert.Equal(place, keeper.transform.position);
    }

    // J15 rule: a standing fielder whose reach meets none of the ball's extrapolated points heads for the nearest one,
    // whether he is nearer the throw target than the ball or behind it.
    [Fact]
    public void FielderOutOfReachHeadsForTheNearestBallPoint()
    {
        StartMatch();
        var fielder = Fielders[0];
        Func<Vector3, Vector3, Vector3> path = (at, ballAt) =>
        {
            fielder.transform.position = at;
            fielder._ball.transform.position = ballAt;
            typeof(Fielder).GetField("_ballLastPosition", Any).SetValue(fielder, ballAt + Vector3.right);
            return (Vector3)typeof(Fielder).GetMethod("GetMovementPath", Any).Invoke(fielder, null);
        };
        Assert.Equal(new Vector3(15, 0, 5), path(new Vector3(15, 0, 0), new Vector3(30, 0, 5)));
        Assert.Equal(new Vector3(-20, 0, 5), path(new Vector3(-20, 0, 0), new Vector3(10, 0, 5)));
    }

    // J16: Run makes both batsmen run and each completed run counts; Stop turns them back and the turned run does not
    // count. Next ball, the keeper takes the throw while they are out of their ground: run out.
    [Fact]
    public void RunsAreCountedStopTurnsBackAndTheKeeperRunsThemOut()
    {
        StartMatch();
        Deliver("latct");
        gm.RunBetweenWickets();
        Assert.True(Play(() => Runners().All(r => r.RunCount == 1), 5));
        gm.RunBetweenWickets();
        Play(() => false, 0.8f);
        Assert.DoesNotContain(Runners(), r => r.IsSafe());
        gm.CallForStop();
        Assert.True(Play(() => Runners().All(r => r.IsSafe()), 5));
        Fielder fielder = null;
        Assert.True(Play(() => (fielder = Collector()) != null));
        CollectAndThrow(fielder);
        Assert.True(Play(DeliveryOver, 5));
        Assert.Equal("1/0", Score(3));

        Deliver("latct");
        Assert.True(Play(() => (fielder = Collector()) != null));
        CollectAndThrow(fielder, () => { gm.RunBetweenWickets(); Play(() => false, 1); });
        var keeper = gm._wicketKeeper.GetComponent<WicketKeeper>();
        Assert.True(Play(() => keeper.GetComponent<Animator>().GetBool("runout"), 5));
        keeper.HitWicket();
        Assert.Equal("hit", gm._strikerStumps.GetComponent<Animator>().lastTrigger);
        Assert.True(Play(DeliveryOver, 5));
        Assert.Contains(Runners(), r => r._isRunOut);
        Assert.Equal("0/1", Score(3));
    }

    // J17: a shot carried over the rope is six, one that lands first is four, each with its effect, crowd cheer and
    // commentary; a catch is a wicket that costs 5 runs; the third wicket ends the innings and the score manager shows
    // the result.
    [Fact]
    public void BoundariesAndWicketsAreScoredUntilTheInningsEnds()
    {
        StartMatch();
        var commentary = gm.commentry;
        Deliver("backfootsdair", landing: false); // no ground contact before the rope
        Assert.True(Play(DeliveryOver));
        Assert.Equal("6/0", Score(3));
        Assert.True(Get<GameObject>(gm, "_sixEffect").activeSelf);
        Assert.True(GameObject.Find("CrowdCheer").GetComponent<AudioSource>().isPlaying);
        Assert.Contains(commentary._audioSource.clip, commentary._sixClips);

        Deliver("backfootsdair"); // lands, then runs over the rope
        Assert.True(Play(DeliveryOver));
        Assert.Equal("10/0", Score(3));
        Assert.True(Get<GameObject>(gm, "_fourEffect").activeSelf);
        Assert.Contains(commentary._audioSource.clip, commentary._fourClips);

        for (int wicket = 1; wicket <= 3; wicket++)
        {
            Deliver("slogmidwick"); // lofted back to the bowler
            Fielder catcher = null;
            Assert.True(Play(() => (catcher = Collector()) != null));
            Assert.True(catcher.GetComponent<Animator>().GetBool("iswicket"));
            catcher.Celebrate();
            Assert.True(Play(DeliveryOver));
            Assert.Equal(wicket == 1 ? "5/1" : "0/" + wicket, Score(3));
            Assert.True(Get<GameObject>(gm, "_outEffect").activeSelf);
            Assert.Equal(commentary._wicketClips[wicket - 1], commentary._audioSource.clip);
        }
        Assert.Equal("0.5", Score(2));
        Assert.False(gm._hud.activeSelf);
        Assert.True(gm._resultPanel.activeSelf);
        var result = gm.GetComponent<AIScoreManager>()._playerResults[0];
        Assert.Equal(new[] { "0", "3", "0.5" }, new[] { result._playerRuns.text, result._playerWicketsLost.text, result._overs.text });
    }
}
