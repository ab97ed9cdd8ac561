using DG.Tweening;
using UnityEngine;
using Xunit;

public class TweenActionTests : EngineTest
{
    // J31: PlayDoTweenAnimationAction plays every DOTweenAnimation of Go in its mode and holds the node for the
    // longest delay + duration; Reset rewinds, Backword plays back, Kill stops an animation for good.
    [Fact]
    public void Dotween_animation_modes_and_the_wait()
    {
        RunProject();
        NodeController node = null, killer = null;
        PlayDoTweenAnimationAction play = null;
        DOTweenAnimation slow = null, fast = null;
        LoadScene(() =>
        {
            var go = new GameObject("Door");
            slow = go.AddComponent<DOTweenAnimation>(); slow.delay = 0.1f; slow.duration = 0.3f;
            fast = go.AddComponent<DOTweenAnimation>(); fast.duration = 0.05f;
            node = GameScene.Make<NodeController>("Play");
            play = node.gameObject.AddComponent<PlayDoTweenAnimationAction>();
            play.Go = go;
            killer = GameScene.Make<NodeController>("Kill");
            killer.ExecuteType = CommandHandler.ExecuteType.FreeAction;
            var kill = killer.gameObject.AddComponent<PlayDoTweenAnimationAction>();
            kill.Go = go; kill.PlayType = PlayDoTweenAnimationAction.Type.Kill;
        });
        EngineHost.Step();
        long Run(PlayDoTweenAnimationAction.Type type)
        {
            play.PlayType = type;
            var clock = System.Diagnostics.Stopwatch.StartNew();
            node.CheckCompletion();
            Assert.True(EngineHost.StepUntil(() => !node.IsActing));
            return clock.ElapsedMilliseconds;
        }

        Assert.InRange(Run(PlayDoTweenAnimationAction.Type.Forward), 395, 3000);
        Assert.Equal(1f, fast.Position);
        Assert.True(EngineHost.StepUntil(() => slow.Position == 1));
        Run(PlayDoTweenAnimationAction.Type.Backword);
        Assert.True(EngineHost.StepUntil(() => slow.Position == 0 && fast.Position == 0));
        Run(PlayDoTweenAnimationAction.Type.Restart);
        Assert.True(EngineHost.StepUntil(() => slow.Position == 1));
        Run(PlayDoTweenAnimationAction.Type.Reset);
        Assert.Equal((0f, 0f), (slow.Position, fast.Position));

        play.PlayType = PlayDoTweenAnimationAction.Type.Forward;
        node.CheckCompletion();
        EngineHost.StepUntil(() => slow.Position > 0.3f);
        killer.CheckCompletion();
        EngineHost.Steps(2);
        float stoppedAt = slow.Position;
        Assert.True(EngineHost.StepUntil(() => !node.IsActing && !killer.IsActing));
        Run(PlayDoTweenAnimationAction.Type.Forward);
        EngineHost.Steps(30);
        Assert.Equal(stoppedAt, slow.Position);
        Assert.True(stoppedAt < 1);
        Assert.Empty(EngineHost.Exceptions);
    }

    // J31: DorvorioScreenVibrate shakes the scene camera and puts it back; g6_fly loops its path until
    // stopDotweenAction kills the sequence where it stands.
    [Fact]
    public void Screen_shake_and_fly_loop_stopped()
    {
        RunProject();
        Transform cam = null, rocket = null;
        NodeController shake = null, stop = null;
        LoadScene(() =>
        {
            cam = GameScene.Make<Camera>("SceneCamera", GameScene.Make<Transform>("SceneCanvas")).transform;
            cam.localPosition = new Vector3(0, 0, -10);
            var fly = GameScene.Make<g6_fly>("Rocket");
            rocket = fly.transform;
            rocket.localPosition = new Vector3(306, 0, 0);
            shake = GameScene.Make<NodeController>("Shake");
            shake.gameObject.AddComponent<DorvorioScreenVibrate>().druation = 0.5f;
            stop = GameScene.Make<NodeController>("Stop");
            stop.gameObject.AddComponent<stopDotweenAction>().fly = fly;
        });
        EngineHost.Step();
        shake.CheckCompletion();
        EngineHost.Steps(10);
        Assert.NotEqual(new Vector3(0, 0, -10), cam.localPosition);
        Assert.Equal(-10f, cam.localPosition.z);
        EngineHost.Steps(60);
        Assert.Equal(new Vector3(0, 0, -10), cam.localPosition);
        Assert.Equal(-94f, rocket.localPosition.x);
        Assert.True(rocket.localScale.x < 1);
        EngineHost.Steps(50);
        Assert.Equal(-1f, rocket.localScale.x);
        Assert.InRange(rocket.localPosition.x, -94f, 801f);
        EngineHost.Steps(40);
        Assert.Equal(1f, rocket.localScale.x);
        Assert.InRange(rocket.localPosition.x, -94f, 305f);

        stop.CheckCompletion();
        EngineHost.Steps(2);
        var stoppedAt = rocket.localPosition;
        EngineHost.Steps(60);
        Assert.Equal(stoppedAt, rocket.localPosition);
        Assert.Empty(EngineHost.Exceptions);
    }
}
