/*
 * Tests scene tools and camera helpers one component at a time: fielding setups, the Facebook pay
 * sample, the 16:9 camera fit with shadow toggling, and two camera movers. Each test begins with
 * World.Fresh(), builds bare objects through Scenes.Go or Make, calls the component's public
 * methods, and advances frames with Engine.Step or Engine.Run before asserting.
 */
using System;
using System.Linq;
using Example;
using Facebook.Unity.Example;
using UnityEngine;
using UnityStandardAssets.Utility;
using Xunit;

public class ToolTests
{
    /// <summary>
    /// Reuses a T already on the object from Scenes.Go before adding one, so the object never
    /// carries two.
    /// </summary>
    static T Make<T>(string name, Vector3 position = default(Vector3)) where T : Component
    {
        GameObject g = Scenes.Go(name);
        g.transform.position = position;
        return g.GetComponent<T>() ?? g.AddComponent<T>();
    }

    // J37: the inspector buttons capture the "Fielders" children into setups, update one, put the fielders back as one has them, delete one.
    [Fact]
    public void FieldingSetupsAreAddedUpdatedReplicatedAndDeleted()
    {
        World.Fresh();
        GameObject fielders = Scenes.Go("Fielders");
        Transform[] men = Enumerable.Range(0, 4).Select(i => Scenes.Go("Fielder" + i, fielders).transform).ToArray();
        // Reads only Fielder1 to Fielder3; Fielder0 is never compared.
        Func<Vector3[]> where = () => men.Skip(1).Select(m => m.localPosition).ToArray();
        for (int i = 1; i < 4; i++)
            men[i].localPosition = new Vector3(i, 0, 10 * i);
        // Fielder1's 90-degree turn is captured with setup 0, cleared before replicating, then
        // expected back, which checks that rotation is restored along with position.
        men[1].rotation = Quaternion.Euler(0, 90, 0);
        var tool = Make<FieldingSetupsInspectorTarget>("FieldingSetups");

        tool.AddFieldingSetup();
        Vector3[] first = where();
        men[2].localPosition = new Vector3(-5, 0, -5);
        // Setup 1 takes (1,0,10), (-5,0,-5), (3,0,30); after Fielder3 moves, UpdateSetup rewrites
        // it, so second is (1,0,10), (-5,0,-5), (7,0,7).
        tool.AddFieldingSetup();
        men[3].localPosition = new Vector3(7, 0, 7);
        tool.fieldingSetupId = 1;
        tool.UpdateSetup();
        Vector3[] second = where();

        tool.fieldingSetupId = 0;
        men[1].rotation = Quaternion.identity;
        tool.ReplicateFieldingSetup();
        Assert.Equal(first, where());
        Assert.Equal(90f, men[1].eulerAngles.y, 3);
        // fieldingSetupId is still 0 here, so setup 0 is removed and the one remaining component
        // must hold second.
        tool.DeleteSetup();
        FieldingSetup left = tool.gameObject.GetComponents<FieldingSetup>().Single();
        Assert.Equal(second, left._fielderPositions.Take(3).Select(p => p.position));
    }

    // J39: the SDK sample's "Call Pay" button sends a Canvas payment, which the stand-in answers unpaid.
    [Fact]
    public void PaySampleAnswersUnpaid()
    {
        World.Fresh();
        GameObject g = Scenes.Go("PaySample");
        // Pay is looked up by name in the assembly that holds SessionManager and used through its
        // MenuBase base.
        var pay = (MenuBase)g.AddComponent(typeof(SessionManager).Assembly.GetType("Facebook.Unity.Example.Pay"));
        ConsoleBase.Pressed = "Call Pay";
        Engine.SendToAll("OnGUI");
        // Pressed is cleared before the next frame so the button counts as pressed in only one
        // OnGUI pass.
        ConsoleBase.Pressed = null;
        Engine.Step();

        Assert.StartsWith("Cancelled Response: ", pay.LastResponse);
        Assert.Contains("User canceled the order", pay.LastResponse);
    }

    // J40: the camera fits a 16:9 view (letterbox or pillarbox); shadows show only while the setting is "y".
    [Fact]
    public void CameraFitsSixteenByNineAndShadowsFollowTheSetting()
    {
        World.Fresh();
        var shadow = Make<MeshRenderer>("Shadow");
        shadow.gameObject.AddComponent<HideShadows>();
        try
        {
            Screen.SetResolution(1024, 768, true);
            Camera tall = Make<Camera>("TallCamera");
            tall.gameObject.AddComponent<ControllingCameraAspectScript>();
            Engine.Step();
            Screen.SetResolution(2000, 1000, true);
            Camera wide = Make<Camera>("WideCamera");
            wide.gameObject.AddComponent<ControllingCameraAspectScript>();
            Engine.Step();

            Func<Rect, float[]> r = v => new[] { v.x, v.y, v.width, v.height }.Select(f => (float)Math.Round(f, 4)).ToArray();
            // 1024x768 is 4:3, and 16:9 needs (4/3)/(16/9) = 0.75 of the height, leaving bands of
            // 0.125 above and below.
            Assert.Equal(new[] { 0f, 0.125f, 1f, 0.75f }, r(tall.rect));
            // 2000x1000 is 2:1, so the view keeps (16/9)/2 = 0.8889 of the width, with side bars
            // of 0.0556.
            Assert.Equal(new[] { 0.0556f, 0f, 0.8889f, 1f }, r(wide.rect));
        }
        finally
        {
            // Sits in finally so later tests get 1920x1080 even when an assert fails.
            Screen.SetResolution(1920, 1080, true);
        }
        Assert.False(shadow.enabled);
        PlayerPrefs.SetString("isShadowOn", "y");
        Engine.Step();
        Assert.True(shadow.enabled);
    }

    // J40: CameraControl slides the camera (sinking above 8.5) while active and Reset puts it back; SmoothFollow keeps 10
    // behind the target, and turns round once when the ball passes x -50 in the batsman's half.
    [Fact]
    public void CameraMoversSlideFollowAndTurn()
    {
        World.Fresh();
        var slide = Make<CameraControl>("BatsmanCamera", new Vector3(0, 10, 0));
        Engine.Step();
        slide.ActivateCameraMovement();
        Engine.Run(1f);
        slide.DeactivateCameraMovement();
        Vector3 moved = slide.transform.position;
        Engine.Run(0.5f);
        Assert.Equal(moved, slide.transform.position);
        // The sink is 0.02 in height for every 0.15 moved in x, measured from the starting height
        // of 10.
        Assert.Equal(moved.x / 0.15f * 0.02f, 10 - moved.y, 3);
        Assert.InRange(moved.x, 7f, 8f);
        slide.Reset();
        Assert.Equal(new Vector3(0, 10, 0), slide.transform.position);

        Transform ball = Scenes.Go("Ball").transform;
        var follow = Make<SmoothFollow>("FollowCamera", new Vector3(0, 3, 0));
        follow.SetTarget(ball);
        ball.position = new Vector3(5, 0, 5);
        Engine.Step();
        // The camera stays 10 behind on z and keeps its own height of 3.
        Assert.Equal(new Vector3(5, 3, -5), follow.transform.position);
        follow.Reset();
        ball.position = new Vector3(-60, 0, 0);
        Engine.Step();
        // After the ball passes x -50, switchDir is already back to false and the camera rests
        // within 0.1 of x -50.
        Assert.False(follow.switchDir);
        Assert.InRange(follow.transform.position.x, -50.1f, -49.9f);
    }
}
