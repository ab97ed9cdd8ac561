/*
 * Runs flow-control and presentation action nodes in the game scene, and records what they
 * trigger. Each triggered node is a Logger, so the shared log list holds the order in which nodes
 * ran. Nodes are started with CheckCompletion, directly or through Run. Frames are then stepped so
 * that nodes queued with AddToQueue get to run.
 */
using System;

public class FlowActionTests : GameSceneTest
{
    readonly List<string> log = new List<string>();

    /// <summary>A node that logs its name when run, queued behind the node that runs it.</summary>
    NodeController Logger(string name, Action onRun = null)
    {
        // AddToQueue places the logging node behind the node that triggers it, so it logs only
        // after that node's own action has been handed to the queue.
        var node = Counter(name, () => { log.Add(name); onRun?.Invoke(); });
        node.ExecuteType = CommandHandler.ExecuteType.AddToQueue;
        return node;
    }

    // J30: CQIFELSE by its target's flag, CQONOFF by its new state, CqTimeAction once its time is out.
    [Fact]
    public void Branch_toggle_and_countdown_run_the_nodes_they_name()
    {
        GameObject target = null;
        NodeController ifElse = null, onOff = null, timer = null;
        LoadGameScene(() =>
        {
            target = Go("Door");
            ifElse = Node<CQIFELSE>("IfElse", a => (a.target, a.ifFinish, a.elseFinish) = (target, Logger("open"), Logger("shut")));
            onOff = Node<CQONOFF>("Switch", a => (a.onAfterFinish, a.offAfterFinish) = (Logger("on"), Logger("off")));
            timer = Node<CqTimeAction>("Timer", a => (a.time, a.ActionAfterFinish) = (0.5f, Logger("ring")));
        });
        // Trace: the door is active so "open" runs, then inactive so "shut" runs; the switch first
        // turns on ("on"), then off ("off").
        Run(ifElse);
        target.SetActive(false);
        Run(ifElse);
        Run(onOff);
        Run(onOff);
        Assert.Equal(new[] { "open", "shut", "on", "off" }, log);

        // Twenty frames are not enough for the 0.5 time to run out, so "ring" is missing until the
        // next 15 frames.
        Run(timer, 20);
        Assert.Equal(4, log.Count);
        EngineHost.Steps(15);
        Assert.Equal("ring", log[^1]);
    }

    // J30: BlackScreenAction blocks clicks through both its nodes; close-ups shown and closed; a talk runs its callback.
    [Fact]
    public void Black_screen_close_ups_and_talks_run_in_the_game_scene()
    {
        Image img = null;
        bool blockedWhileBlack = false;
        NodeController black = null, show = null, close = null;
        LoadGameScene(() =>
        {
            black = Node<BlackScreenAction>("Black", a => (a.FadeTime, a.ActionInBlackScreen, a.ActionAfterFinish) =
                (0.1f, Logger("black", () => blockedWhileBlack = img.raycastTarget), Logger("after")));
            show = Node<ShowFeatureAction>("Show");
            close = Node<CloseFeatureAction>("Close");
        });
        img = Gsm.GetComponent<Image>();
        black.CheckCompletion();
        // Waits at most 5 frames for the whole fade to finish.
        Assert.True(EngineHost.StepUntil(() => !black.IsActing, 5));
        Assert.Equal(new[] { "black", "after" }, log);
        Assert.True(blockedWhileBlack);
        // After the fade ends, the Image's raycastTarget is back to false, so clicks pass through
        // again.
        Assert.False(img.raycastTarget);

        GameObject closeUp;
        // The close-up with its bubble, callback node and talk node is assembled as one tree
        // inside this block, and ShowFeatureAction later copies that tree.
        using (EngineHost.Defer())
        {
            closeUp = Go("CloseUp");
            var bubble = Go("Bubble");
            bubble.SetActive(false);
            var afterTalk = Node<ActivationAction>("AfterTalk", a => a.ActivateGos.Add(bubble));
            var talk = Node<ShowTalkAction>("Talk", a => (a.talk, a.Callback) = (ScriptableObject.CreateInstance<TalkInfoBase>(), afterTalk));
            foreach (var part in new[] { bubble, afterTalk.gameObject, talk.gameObject }) part.transform.SetParent(closeUp.transform);
        }
        show.GetComponent<ShowFeatureAction>().feature = closeUp;
        Run(show);
        // The shown copy is the first child of FeatureRoot, and the talk is run on the copy, not
        // on the template.
        var copy = Gsm.transform.Find("FeatureRoot").GetChild(0);
        Assert.Equal("CloseUp(Clone)", copy.name);
        Run(copy.Find("Talk").GetComponent<NodeController>());
        // The talk's callback ran the copy's own ActivationAction, which turned on the copy's
        // bubble.
        Assert.True(copy.Find("Bubble").gameObject.activeSelf);

        Run(close);
        Assert.Equal(0, Gsm.transform.Find("FeatureRoot").childCount);
    }
}
