using System;
using System.Linq;
using System.Reflection;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameplayTests
{
    const float Step = 0.02f;

    // Starts an AI match in the named stadium from the main menu, as the waiting screen's fallback does;
    // with boosters, signs up with Facebook first and picks them as the inventory does.
    static GameManager StartMatch(string stadium, params string[] boosters)
    {
        World.StartToMenu();
        if (boosters.Length > 0)
        {
            MenuManager.Instance.FBSignUp();
            Assert.True(Engine.RunUntil(() => SessionManager.PlayerInfo != null && SessionManager.PlayerInfo.boosterLevels != null && Scenes.MenuShown(), 30f), "sign-up failed");
            var b = boosters.Concat(new[] { "", "" }).ToArray();
            SessionManager.ActiveBooster1 = b[0];
            SessionManager.ActiveBooster2 = b[1];
            SessionManager.ActiveBooster3 = b[2];
        }
        return World.StartAIMatch(stadium);
    }

    // Waits for the next delivery's reset: the ball back in the bowler's hand.
    static Ball NextBall()
    {
        Ball ball = null;
        Assert.True(Engine.RunUntil(() => (ball = UnityEngine.Object.FindObjectOfType<Ball>()) && ball.transform.parent, 30f), "no next delivery");
        return ball;
    }

    // Plays the engine's part in a delivery up to the ball's release: the run-up triggers as the bowler
    // reaches them, then the release event. The actions run just before and after the jump trigger.
    static Ball Deliver(GameManager gm, Action beforeJump = null, Action afterJump = null)
    {
        Assert.True(Engine.RunUntil(() => gm._lofter.gameObject.activeSelf, 30f), "the bowler did not start");
        var bowler = GameObject.FindWithTag("Bowler").GetComponent<Bowler>();
        foreach (var name in new[] { "jump", "bowlstart", "bowlend" })
        {
            var t = GameObject.Find(name);
            Assert.True(Engine.RunUntil(() => bowler.transform.position.x >= t.transform.position.x, 10f), "the bowler did not reach " + name);
            if (name == "jump" && beforeJump != null) beforeJump();
            World.Raise(bowler, "OnTriggerEnter", t.GetComponent<Collider>());
            if (name == "jump" && afterJump != null) afterJump();
        }
        World.Raise(bowler, "ThrowBall");
        return UnityEngine.Object.FindObjectOfType<Ball>();
    }

    // The ball reaches the bat (or its edge) and both get the collision; returns the force per mass the hit gave.
    static Vector3 Hit(Ball ball, Component bat)
    {
        Assert.True(Engine.RunUntil(() => ball.transform.position.x >= bat.transform.position.x, 5f), "the ball did not reach the bat");
        var rb = ball.GetComponent<Rigidbody>();
        World.Raise(bat, "OnCollisionEnter", new Collision(ball.gameObject));
        World.Raise(ball, "OnCollisionEnter", new Collision(bat.gameObject));
        Vector3 v = rb.velocity;
        Engine.Step();
        return (rb.velocity - v) / Step;
    }

    static void Drag(float x0, float y0, float x1, float y1)
    {
        Input.mousePosition = new Vector3(x0, y0, 0);
        Input.SetMouseButton(0, true);
        Engine.Step();
        Input.mousePosition = new Vector3(x1, y1, 0);
        Input.SetMouseButton(0, false);
        Engine.Step();
    }

    static float FieldRadius(GameManager gm)
    {
        return gm._fieldingControl._fielders.Take(Scenes.Fielders).Max(f => new Vector2(f.transform.position.x, f.transform.position.z).magnitude);
    }

    // J12: the stadium and overs come from the chosen war; the match plan is bowled ball by ball, over after over.
    [Fact]
    public void MatchBowlsEachDeliveryOfThePlanOverAfterOver()
    {
        GameManager gm = StartMatch("Chepauk");
        Assert.NotNull(GameObject.Find("Stadium2(Clone)"));
        Assert.Equal(3, gm._totalOvers);
        Assert.Equal(5, gm._totalWickets);
        Assert.Equal(18, gm._speed.Length);
        Transform marker = GameObject.Find("BowlingPositionMarker").transform;
        Ball ball = null;
        for (int i = 0; i < 7; i++)
        {
            ball = NextBall();
            Assert.Equal("mixamorig:RightHand", ball.transform.parent.name);
            Assert.Null(ball.GetComponent<Rigidbody>());
            Assert.Equal(new Vector3(gm.xPosition[i], 0, gm.zPosition[i]), marker.localPosition);
            Assert.Equal(gm._speed[i], ball.speed);
            Assert.Equal(gm._swingOrSpin[i], ball.swing);
            Deliver(gm);
        }
        Assert.NotEqual(gm._speed[0], ball.speed);
        Assert.Null(ball.transform.parent);
        Engine.Step();
        Vector3 v = ball.GetComponent<Rigidbody>().velocity;
        Assert.Equal(gm._speed[6] * Step, v.magnitude, 1);
        Assert.True(Vector3.Angle(v, marker.position - ball.transform.position) < 1);
        World.Raise(ball, "OnCollisionEnter", new Collision(GameObject.Find("Pitch")));
        Assert.Equal(v.z + gm._swingOrSpin[6], ball.GetComponent<Rigidbody>().velocity.z, 3);
    }

    // J13: a sideways swipe in the run-up moves the batsman; after the jump a lofted down-right swipe plays a lofted
    // cover drive, which the bat drives off toward the covers, and the run buttons show.
    [Fact]
    public void SwipesMoveTheBatsmanAndPlayALoftedDrive()
    {
        GameManager gm = StartMatch("General");
        Transform batsman = GameObject.FindWithTag("Striker").transform;
        Animator animator = batsman.GetComponent<Animator>();
        Ball ball = Deliver(gm, () =>
        {
            float z = batsman.position.z;
            Input.mousePosition = new Vector3(500, 300, 0);
            Input.SetMouseButton(0, true);
            Engine.Step();
            Input.mousePosition = new Vector3(400, 300, 0);
            Engine.Step();
            Assert.True(animator.GetBool("movefront"));
            Assert.Equal(z + 5, batsman.position.z, 3);
            Input.SetMouseButton(0, false);
            Engine.Step();
            Assert.False(animator.GetBool("movefront"));
        }, () =>
        {
            gm.SetLofter(true);
            Drag(500, 500, 600, 400);
        });
        var bat = GameObject.Find("Bat").GetComponent<Bat>();
        bool backFoot = GameObject.Find("BowlingPositionMarker").transform.localPosition.x < -5.5f;
        Assert.Equal(backFoot ? "backfotcdair" : "frontfotcdair", bat._shotType);
        Assert.True(animator.GetBool(bat._shotType));
        Vector3 f = Hit(ball, bat);
        float p = 0.35f * bat._lofterPowerMultiplier;
        Assert.InRange(f.x, -1800 * p - 1, -900 * p + 1);
        Assert.InRange(f.z, 1000 * p - 1, 2000 * p + 1);
        Assert.True(gm._runButton.gameObject.activeSelf && gm._stopButton.gameObject.activeSelf);
        Assert.Equal(string.Empty, bat._shotType);
    }

    // J13 rule: the next shot clears the last one's animation, the lofted square drive too, so one shot plays at a time.
    [Fact]
    public void NextShotClearsTheLoftedSquareDrive()
    {
        StartMatch("General");
        NextBall();
        var batsman = GameObject.FindWithTag("Striker").GetComponent<Batsman>();
        batsman.UpdateAnimation("sqdriveair", true);
        batsman.UpdateAnimation("latct", true);
        Assert.False(batsman.GetComponent<Animator>().GetBool("sqdriveair"));
    }

    // J13: the keys pick the shot (right arrow + S for a right-hander plays the square shot); an edge drives the
    // ball with the edge's force and starts the fielders, and the bat then adds nothing.
    [Fact]
    public void KeysPickTheShotAndTheEdgeTakesTheBall()
    {
        GameManager gm = StartMatch("General");
        Ball ball = Deliver(gm, null, () =>
        {
            Input.SetKey(KeyCode.RightArrow, true);
            Engine.Step();
            Input.SetKey(KeyCode.S, true);
            Engine.Step();
        });
        var bat = GameObject.Find("Bat").GetComponent<Bat>();
        bool backFoot = GameObject.Find("BowlingPositionMarker").transform.localPosition.x < -5.5f;
        Assert.Equal(backFoot ? "sqcutground" : "sqdriveground", bat._shotType);
        Vector3 f = Hit(ball, GameObject.Find("Edge").GetComponent<BatEdge>()) * ball.GetComponent<Rigidbody>().mass;
        Assert.InRange(f.z, 499, 901);
        var rb = ball.GetComponent<Rigidbody>();
        World.Raise(bat, "OnCollisionEnter", new Collision(ball.gameObject));
        Vector3 v = rb.velocity;
        Engine.Step();
        Assert.Equal(v.z, rb.velocity.z, 3);
        Assert.True(Engine.RunUntil(() => gm._fieldingControl._updateFielderActiveStatus, 1f));
    }

    // J14: the chosen boosters are charged; bat power lasts its balls, power play sets the close field for its
    // balls, and immunity (on from the start) cancels the first wicket's penalty.
    [Fact]
    public void BatPowerPowerPlayAndImmunityLastTheirTurn()
    {
        GameManager gm = StartMatch("General", "1", "4", "5");
        Assert.Contains("DEDUCT_BOOSTERS {\"0\":\"6\",\"1\":\"1\",\"2\":\"4\",\"3\":\"5\"}", GameServer.Instance.Received);
        Assert.True(gm._wicketImmunity);
        Assert.False(gm._boosterButton3.transform.parent.GetComponent<Button>().interactable);
        var bat = GameObject.Find("Bat").GetComponent<Bat>();
        gm.ActivateBooster(gm._boosterButton1);
        gm.ActivateBooster(gm._boosterButton2);
        Assert.Equal(0.41f, bat._batPower, 3);
        Func<Image, string> slot = i => i.transform.parent.parent.GetComponent<Animator>().lastTrigger;

        NextBall();
        Assert.Equal(30, FieldRadius(gm), 1);
        Ball ball = Deliver(gm);
        Hit(ball, bat);
        var fielder = gm._fieldingControl._fielders[0];
        World.Raise(fielder._catchOrCollectTrigger.GetComponent<FielderTrigger>(), "OnTriggerEnter", ball.GetComponent<Collider>());
        World.Raise(fielder, "CollectBall");
        World.Raise(fielder, "Celebrate");
        Assert.True(Engine.RunUntil(() => !ball.gameObject.activeSelf, 5f));
        Assert.False(gm._wicketImmunity);
        Assert.Equal("deactivate", slot(gm._boosterButton3));
        Assert.Equal("0/1", gm._hud.transform.Find("ScorePanel0/Info/Text3").GetComponent<Text>().text);

        NextBall();
        Assert.Equal(50, FieldRadius(gm), 1);
        Assert.Equal("deactivate", slot(gm._boosterButton2));
        Assert.Equal(0.41f, bat._batPower, 3);
        Deliver(gm);
        NextBall();
        Assert.Equal(0.35f, bat._batPower, 3);
        Assert.Equal("deactivate", slot(gm._boosterButton1));
    }

    // J14: a special shot moves the marker; the meter slows play as the ball comes, a tap at 70 gives 0.75 power,
    // the batsman plays the shot as the ball arrives and the bat hits with that power.
    [Fact]
    public void SpecialShotTimedOnTheMeterHitsWithItsPower()
    {
        GameManager gm = StartMatch("General", "8");
        var bat = GameObject.Find("Bat").GetComponent<Bat>();
        NextBall();
        gm.ActivateBooster(gm._boosterButton1);
        Assert.Equal(new Vector3(8.3f, 0, 0.3f), GameObject.Find("BowlingPositionMarker").transform.position);
        Ball ball = Deliver(gm);
        Assert.True(Engine.RunUntil(() => gm._specialShotMeter.activeSelf, 5f));
        Assert.Equal(0.1f, Time.timeScale);
        gm._specialShotTrigger.anchoredPosition = new Vector2(70, 0);
        gm.DeactivateMeter(true);
        Assert.False(gm._specialShotMeter.activeSelf);
        Assert.True(Engine.RunUntil(() => bat._shotType == "hcptr", 5f));
        Vector3 f = Hit(ball, bat);
        Assert.InRange(f.x, -3000 * 0.75f - 1, -2500 * 0.75f + 1);
        Assert.Equal(1, Time.timeScale);
    }
}
