/*
 * Stacks many object actions on one node, runs it with CheckCompletion instead of a click and
 * asserts on the engine objects they touch. The first test runs the same node twice, flipping the
 * flags that pick each action's branch in between. The second checks that lock and unlock nodes
 * toggle menu buttons and paging, and that the remove-ads action hides its button.
 */
using TMPro;

public class ObjectActionTests : GameSceneTest
{
    // J29: a node's object actions (ADTestShower's interstitial too) run at once, the node ends after the slowest; a second
    // run takes the other branches.
    [Fact]
    public void Node_runs_object_actions_and_ends_after_the_timed_ones()
    {
        NodeController node = null;
        Animator ani = null; Image img = null; Text text = null; TMP_Text tmp = null; Transform target = null;
        GameObject shown = null, hidden = null;
        CQHideComponet hide = null; CQChageUiColor color = null; CQPlayStopAni pause = null;
        // Raised by the Counter callback, so it counts how often the node itself has run.
        int invoked = 0;
        // A fresh MainActivity records calls, which is how the interstitial request from
        // ADTestShower is checked after the run.
        MainActivity.Current = new MainActivity();
        StartAds();
        LoadGameScene(() =>
        {
            (ani, img, target, text, tmp) = (Make<Animator>("A"), Make<Image>("I"), Make<Transform>("T"), Make<Text>("X"), Make<TMP_Text>("P"));
            text.text = tmp.text = "123";
            (shown, hidden) = (Marker("Shown"), Go("Hidden"));
            var go = (node = Counter("Node", () => invoked++)).gameObject;
            (hide = go.AddComponent<CQHideComponet>()).hideAni = new[] { ani };
            var pos = go.AddComponent<CQSetPos>(); (pos.target, pos.pos) = (target, new Vector3(5, 6, 0));
            color = go.AddComponent<CQChageUiColor>(); (color.image, color.toColor, color.on) = (img, new Color(1, 0, 0), true);
            var tri = go.AddComponent<CQplayTriAni>(); (tri.ani, tri.triname) = (ani, "Open");
            (pause = go.AddComponent<CQPlayStopAni>()).ani = ani;
            var clear = go.AddComponent<ClearTextAction>(); (clear.text, clear.tmpText) = (new List<Text> { text }, new List<TMP_Text> { tmp });
            // shown is turned on for 300 and hidden off for 100; the longer delay is why the
            // stopwatch must read at least about 295 ms when acting ends.
            var on = go.AddComponent<TempActiveAction>(); (on.gos, on.InactiveDelay) = (new[] { shown }, 300);
            var off = go.AddComponent<TempDisableAction>(); (off.gos, off.InactiveDelay) = (new[] { hidden }, 100);
            go.AddComponent<ADTestShower>();
        });
        var clock = System.Diagnostics.Stopwatch.StartNew();
        node.CheckCompletion();
        EngineHost.Steps(2);
        Assert.True(shown.activeSelf && !hidden.activeSelf && node.IsActing);
        Assert.True(!ani.enabled && ani.speed == 0 && ani.SetTriggers[0] == "Open");
        Assert.True(img.color == color.toColor && img.raycastTarget);
        Assert.Equal((5f, "", "", 1), (target.localPosition.x, text.text, tmp.text, invoked));
        // Acting ends only after the slowest timed action, and by then both temporary states are
        // reversed.
        Assert.True(EngineHost.StepUntil(() => !node.IsActing));
        Assert.InRange(clock.ElapsedMilliseconds, 295, 3000);
        Assert.True(hidden.activeSelf && !shown.activeSelf);
        Assert.Contains("showInterAD", MainActivity.Current.Calls);

        img.color = Color.white;
        (color.on, pause.on, hide.hideAni, hide.showAni) = (false, true, null, new[] { ani });
        node.CheckCompletion();
        Assert.True(EngineHost.StepUntil(() => invoked == 2 && !node.IsActing));
        // The color is left as set, raycastTarget turns off and the animator is enabled again at
        // speed 1.
        Assert.True(img.color == Color.white && !img.raycastTarget && ani.enabled && ani.speed == 1);
    }

    // J29: DisableMenuClickEvent, CqConOff/On stop and allow clicks and paging; RemoveAdsAction hides its button.
    [Fact]
    public void Menu_clicks_scene_moving_and_removed_ads()
    {
        NodeController lockNode = null, unlockNode = null, setBtn = null, tipBtn = null;
        GameObject ads = null;
        StartProject();
        // Checked before the scene loads, so RemoveAdsAction is expected to hide NoAds.
        RemoveAds.Check(1);
        LoadGameScene(() =>
        {
            (setBtn, tipBtn) = (Make<NodeController>("SetBtn"), Make<NodeController>("TipBtn"));
            lockNode = Node("Lock", typeof(DisableMenuClickEvent), typeof(CqConOff));
            unlockNode = Node("Unlock", typeof(DisableMenuClickEvent), typeof(CqConOn));
            unlockNode.GetComponent<DisableMenuClickEvent>().EnableOrDisable = true;
            Make<RemoveAdsAction>("RemoveAds").AdsTrControl = (ads = Go("NoAds")).transform;
        });
        EngineHost.Steps(30);
        Assert.False(ads.activeSelf);

        Run(lockNode);
        // With the lock node run, this move is expected not to leave page 1, and the menu buttons
        // and Bag.ismove stay off.
        MoveCon.MoveBtn(1);
        Assert.False(setBtn.enabled || tipBtn.enabled || Bag.ismove || MoveCon.nowMoveIndex != 1);
        Run(unlockNode);
        // After unlocking, the same move reaches page 2.
        MoveCon.MoveBtn(1);
        Assert.True(setBtn.enabled && tipBtn.enabled && Bag.ismove && MoveCon.nowMoveIndex == 2);
    }
}
