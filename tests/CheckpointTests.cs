/*
 * Tests checkpoints and the nodes that use them in a game scene. The first test checks keys on two
 * checkpoints, counts the events raised, and then starts the project again to see what a new run
 * reads back from the save. The second test runs CheckCheckpointAction and StepAction nodes
 * through clicks and follows which step runs. The third test rebuilds the same scene with the
 * build action on each load, so activation recorders must restore saved states after actions, a
 * new checkpoint key and the two clear nodes.
 */
using System;

public class CheckpointTests : GameSceneTest
{
    // J27: checks saved (system or slot) and read by a new run; each handler once per check and per new complete key.
    [Fact]
    public void Checkpoints_are_saved_and_raise_events_once()
    {
        var sh = StartProject();
        // door is made with 2 and box with 1 and save slot 3; the traces below show door
        // completing once two keys are checked and box completing after one key.
        Checkpoint door = Cp("door", 2), box = Cp("box", 1, slot: 3);
        int checks = 0, completes = 0;
        Action<int> onCheck = _ => checks++;
        Action onComplete = () => completes++;
        door.CheckAction += onCheck;
        // The same handler is added twice, yet the counts below move by one per event, so a
        // duplicate subscription is not called twice.
        door.CheckAction += onCheck;
        door.CompleteAction += onComplete;
        door.CompleteAction += onComplete;
        door.Check(1);
        door.Check(1);
        // Checking key 1 again is a duplicate and raises nothing: one check, and with a single key
        // door is not complete.
        Assert.Equal((1, 0, false), (checks, completes, door.IsComplete));
        door.Check(2);
        door.Check(3);
        door.UnCheck(3);
        door.UnCheck(2);
        // Key 2 makes two keys and the first complete, and key 3 raises another complete, so 3
        // checks and 2 completes. Unchecking 3 and 2 leaves only key 1, so door is no longer
        // complete.
        Assert.Equal((3, 2, false), (checks, completes, door.IsComplete));
        box.Check(7);
        // box's keys are stored as temp data under its name in slot 3.
        Assert.Equal(new[] { 7 }, sh.GetTempData("box", new HashSet<int>(), 3));

        // A new project run reads the save back. door kept only key 1, and box is complete in slot
        // 3 but not in slot 2 or with the defaults.
        StartProject();
        Assert.True(Cp("door", 2).IsCheck(1));
        Assert.False(Cp("door", 2).IsCheck(2));
        Assert.True(Cp("box", 1, slot: 3).IsComplete);
        Assert.False(Cp("box", 1, slot: 2).IsComplete);
        Assert.False(Cp("box").IsComplete);
    }

    // J27: CheckCheckpointAction checks or unchecks its key; StepAction runs the first unfinished step, then AllComplete.
    [Fact]
    public void Checkpoint_actions_and_steps()
    {
        Checkpoint first = Cp("first"), second = Cp("second");
        GameObject end = Marker("end");
        NodeController uncheck = null, steps = null;
        LoadGameScene(() =>
        {
            NodeController Checks(string name, bool un, params Checkpoint[] cps)
            {
                var n = Node(name, typeof(CheckCheckpointAction));
                var a = n.GetComponent<CheckCheckpointAction>();
                (a.checkpoint, a.Uncheck, a.Key) = (cps, un, 5);
                return n;
            }
            uncheck = Checks("uncheck", true, first, second);
            steps = Node("steps", typeof(StepAction));
            steps.NodeHasClickEvent = true;
            steps.GetComponent<StepAction>().Steps = new List<StepAction.Step>
            {
                new StepAction.Step { Action = Checks("check1", false, first, null), FinishCheckPoints = new List<Checkpoint> { first } },
                new StepAction.Step { Action = Checks("check2", false, second), FinishCheckPoints = new List<Checkpoint> { first, second } },
            };
            steps.GetComponent<StepAction>().AllCompleteAction = Shows("end", end);
        });
        void Next()
        {
            Click(steps);
            // Six engine steps give the clicked step's action time to finish before the
            // assertions.
            EngineHost.Steps(6);
        }
        // Trace: the first click runs step one, which checks first; the second finds first
        // complete and runs step two; the third finds both done and runs AllCompleteAction, which
        // shows end.
        Next();
        Assert.Equal((true, false), (first.IsCheck(5), second.IsComplete));
        Next();
        Assert.True(second.IsCheck(5));
        Assert.False(end.activeSelf);
        Next();
        Assert.True(end.activeSelf);
        Run(uncheck);
        // Unchecking key 5 on both makes step one unfinished again, so the next click runs it and
        // completes only first.
        Assert.Equal((false, false), (first.IsComplete, second.IsComplete));
        Next();
        Assert.Equal((true, false), (first.IsComplete, second.IsComplete));
    }

    // J28: recorders restore saved activation with pair/adverse objects; actions, keys and the clears change it.
    [Fact]
    public void Saved_activation()
    {
        var lit = Cp("lit");
        ActivationRecorder door = null, box = null, lamp = null;
        GameObject pair = null, adverse = null;
        NodeController open = null, hideBox = null, clearSlot = null, clearAll = null;
        Action build = () =>
        {
            T Recorder<T>(string name, string root, IDRecorder id, bool byDefault) where T : ActivationRecorder
            {
                var r = new GameObject(name).AddComponent<T>();
                // Each recorder sits under one of the Gsm roots named by the caller; build runs
                // again on each LoadGameScene, so the variables always refer to the latest scene's
                // objects.
                r.transform.SetParent(Gsm.transform.Find(root));
                (r.ID, r.DefaultActivation, r.PairGos, r.AdverseGos) = (id, byDefault, new GameObject[0], new GameObject[0]);
                return r;
            }
            door = Recorder<ActivationRecorder>("door", "SceneRoot", Id("door"), false);
            door.PairGos = new[] { pair = Go("pair") };
            door.AdverseGos = new[] { adverse = Marker("adverse") };
            box = Recorder<ActivationRecorder>("box", "FeatureRoot", Id("box", 1), true);
            lamp = Recorder<ActivationRecorderWithCheckpoint>("lamp", "UIRoot", null, false);
            ((ActivationRecorderWithCheckpoint)lamp).checkpoint = lit;
            open = Node("open", typeof(ActivationAction));
            open.GetComponent<ActivationAction>().ActivateGos.Add(door.gameObject);
            hideBox = Node("hideBox", typeof(ActivationWithKeyAction));
            var keys = hideBox.GetComponent<ActivationWithKeyAction>();
            (keys.ActiveIds, keys.DeactiveIds) = (new List<IDRecorder>(), new List<IDRecorder> { box.ID });
            clearSlot = Node("clearSlot", typeof(ClearLevelSQLData));
            clearSlot.GetComponent<ClearLevelSQLData>().SaveSlotId = 1;
            clearAll = Node("clearAll", typeof(ClearAllSQLData));
        };
        (bool, bool, bool, bool, bool) State() =>
            (door.gameObject.activeSelf, pair.activeSelf, adverse.activeSelf, box.gameObject.activeSelf, lamp.gameObject.activeSelf);

        LoadGameScene(build);
        // Defaults: door off with pair following it and adverse opposite, box on, and lamp off
        // while lit has no key.
        Assert.Equal((false, false, true, true, false), State());
        Run(open);
        Run(hideBox);
        // ActivationAction turns door on, so pair turns on and adverse off; the key action turns
        // box off by its ID.
        Assert.Equal((true, true, false, false, false), State());

        lit.Check(1);
        LoadGameScene(build);
        // After the reload door and box keep their saved states, and lamp is on because lit now
        // has key 1.
        Assert.Equal((true, true, false, false, true), State());
        Run(clearSlot);
        // Clearing slot 1 resets only box, whose ID was made with 1; door's saved state stays.
        Assert.Equal((true, true, false, true, true), State());
        Run(clearAll);
        // Clearing all resets door with its pair and adverse, while lamp stays on since lit's key
        // is kept.
        Assert.Equal((false, false, true, true, true), State());
        open.GetComponent<ActivationAction>().IgnoreActivationRecorder = true;
        // With IgnoreActivationRecorder set, door is turned on without being saved, so
        // ReSetActivation puts back the saved off state.
        Run(open);
        Assert.True(door.gameObject.activeSelf);
        GameSceneManager.instance.ReSetActivation();
        Assert.False(door.gameObject.activeSelf);
    }
}
