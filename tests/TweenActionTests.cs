/*
 * Checks the tween-playing node action in each play mode, and that a Kill node freezes a tween
 * even against later plays. It then checks that a shake node moves the camera and puts it back,
 * and that a stop node freezes the g6_fly loop. Nodes start with CheckCompletion, and frames
 * advance through EngineHost until the awaited state holds.
 */
using DG.Tweening;
using Mode = PlayDoTweenAnimationAction.Type;

public class TweenActionTests : GameSceneTest
{
    // J31: PlayDoTweenAnimationAction in each mode holds the node for the longest delay + duration; Kill stops for good.
    [Fact]
    public void Dotween_animation_modes_and_the_wait()
    {
        NodeController node = null, killer = null;
        PlayDoTweenAnimationAction play = null;
        DOTweenAnimation slow = null, fast = null;
        LoadGameScene(() =>
        {
            var go = Go("Door");
            (slow = go.AddComponent<DOTweenAnimation>()).delay = 0.1f;
            slow.duration = 0.3f;
            (fast = go.AddComponent<DOTweenAnimation>()).duration = 0.05f;
            (play = (node = Make<NodeController>("Play")).gameObject.AddComponent<PlayDoTweenAnimationAction>()).Go = go;
            (killer = Make<NodeController>("Kill")).ExecuteType = CommandHandler.ExecuteType.FreeAction;
            var kill = killer.gameObject.AddComponent<PlayDoTweenAnimationAction>();
            (kill.Go, kill.PlayType) = (go, Mode.Kill);
        });
        // Times one run in wall-clock milliseconds, from start until the node stops acting.
        long Run(Mode mode)
        {
            play.PlayType = mode;
            var clock = System.Diagnostics.Stopwatch.StartNew();
            node.CheckCompletion();
            Assert.True(EngineHost.StepUntil(() => !node.IsActing));
            return clock.ElapsedMilliseconds;
        }

        // Slow's 0.1 s delay plus 0.3 s duration is the longest wait, 0.4 s; 395 ms leaves 5 ms of
        // timer slack.
        Assert.InRange(Run(Mode.Forward), 395, 3000);
        Assert.True(fast.Position == 1 && EngineHost.StepUntil(() => slow.Position == 1));
        Run(Mode.Backword);
        Assert.True(EngineHost.StepUntil(() => slow.Position == 0 && fast.Position == 0));
        Run(Mode.Restart);
        Assert.True(EngineHost.StepUntil(() => slow.Position == 1));
        Run(Mode.Reset);
        // Position 1 is a tween's end and 0 its start; Reset puts both at 0 with no stepping.
        Assert.Equal((0f, 0f), (slow.Position, fast.Position));

        play.PlayType = Mode.Forward;
        node.CheckCompletion();
        EngineHost.StepUntil(() => slow.Position > 0.3f);
        killer.CheckCompletion();
        // Two steps let the kill take hold before the position is read.
        EngineHost.Steps(2);
        float stoppedAt = slow.Position;
        Assert.True(EngineHost.StepUntil(() => !node.IsActing && !killer.IsActing));
        Run(Mode.Forward);
        EngineHost.Steps(30);
        // The replayed Forward leaves the killed tween where it stopped, short of its end.
        Assert.True(slow.Position == stoppedAt && stoppedAt < 1);
    }

    // J31: DorvorioScreenVibrate shakes the camera and puts it back; stopDotweenAction stops g6_fly's loop where it is.
    [Fact]
    public void Screen_shake_and_fly_loop_stopped()
    {
        Transform cam = null, rocket = null;
        NodeController shake = null, stop = null;
        LoadGameScene(() =>
        {
            (cam = Object.FindObjectOfType<Camera>().transform).localPosition = new Vector3(0, 0, -10);
            var fly = Make<g6_fly>("Rocket");
            (rocket = fly.transform).localPosition = new Vector3(306, 0, 0);
            (shake = Make<NodeController>("Shake")).gameObject.AddComponent<DorvorioScreenVibrate>().druation = 0.5f;
            (stop = Make<NodeController>("Stop")).gameObject.AddComponent<stopDotweenAction>().fly = fly;
        });
        shake.CheckCompletion();
        EngineHost.Steps(10);
        Assert.True(cam.localPosition != new Vector3(0, 0, -10) && cam.localPosition.z == -10);
        EngineHost.Steps(60);
        Assert.Equal(new Vector3(0, 0, -10), cam.localPosition);
        // The loop spans 400 units, from 306 to -94. By now it sits at -94 with scale.x shrinking,
        // then flies back mirrored at -1 and is at 1 again before reaching 306.
        Assert.True(rocket.localPosition.x == -94 && rocket.localScale.x < 1);
        EngineHost.Steps(50);
        Assert.True(rocket.localScale.x == -1 && rocket.localPosition.x > -94);
        EngineHost.Steps(40);
        Assert.True(rocket.localScale.x == 1 && rocket.localPosition.x < 306);

        stop.CheckCompletion();
        EngineHost.Steps(2);
        var stoppedAt = rocket.localPosition;
        EngineHost.Steps(60);
        Assert.Equal(stoppedAt, rocket.localPosition);
    }
}
