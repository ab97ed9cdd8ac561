using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ObjectActionTests : EngineTest
{
    // J29: a node runs all its object actions at once and ends with the slowest (the timed show/hide in ms);
    // the second run takes the other branch of each switch (colour kept, animator resumed, shown again).
    [Fact]
    public void Node_runs_object_actions_and_ends_after_the_timed_ones()
    {
        RunProject();
        NodeController node = null;
        Animator ani = null; Image img = null; Text text = null; TMP_Text tmp = null; Transform target = null;
        GameObject shown = null, hidden = null;
        CQHideComponet hide = null; CQChageUiColor color = null; CQPlayStopAni pause = null;
        int invoked = 0;
        LoadScene(() =>
        {
            ani = GameScene.Make<Animator>("Ani"); img = GameScene.Make<Image>("Img"); target = GameScene.Make<Transform>("Target");
            text = GameScene.Make<Text>("Text"); text.text = "123"; tmp = GameScene.Make<TMP_Text>("Tmp"); tmp.text = "456";
            shown = new GameObject("Shown"); shown.SetActive(false); hidden = new GameObject("Hidden");
            node = GameScene.Counter("Node", () => invoked++);
            var go = node.gameObject;
            hide = go.AddComponent<CQHideComponet>(); hide.hideAni = new[] { ani };
            var pos = go.AddComponent<CQSetPos>(); pos.target = target; pos.pos = new Vector3(5, 6, 0);
            color = go.AddComponent<CQChageUiColor>(); color.image = img; color.toColor = new Color(1, 0, 0); color.on = true;
            var tri = go.AddComponent<CQplayTriAni>(); tri.ani = ani; tri.triname = "Open";
            pause = go.AddComponent<CQPlayStopAni>(); pause.ani = ani;
            var clear = go.AddComponent<ClearTextAction>(); clear.text = new List<Text> { text }; clear.tmpText = new List<TMP_Text> { tmp };
            var on = go.AddComponent<TempActiveAction>(); on.gos = new[] { shown }; on.InactiveDelay = 600;
            var off = go.AddComponent<TempDisableAction>(); off.gos = new[] { hidden }; off.InactiveDelay = 100;
        });
        EngineHost.Step();
        node.CheckCompletion();
        EngineHost.Steps(2);
        Assert.True(shown.activeSelf && !hidden.activeSelf && node.IsActing);
        Assert.False(ani.enabled);
        Assert.Equal(0f, ani.speed);
        Assert.Equal(new[] { "Open" }, ani.SetTriggers);
        Assert.True(img.color == color.toColor && img.raycastTarget);
        Assert.Equal(new Vector3(5, 6, 0), target.localPosition);
        Assert.Equal(("", "", 1), (text.text, tmp.text, invoked));
        Assert.True(EngineHost.StepUntil(() => hidden.activeSelf));
        Assert.Equal((true, true), (shown.activeSelf, node.IsActing));
        Assert.True(EngineHost.StepUntil(() => !node.IsActing));
        Assert.False(shown.activeSelf);

        img.color = Color.white;
        color.on = false; pause.on = true; hide.hideAni = null; hide.showAni = new[] { ani };
        node.CheckCompletion();
        Assert.True(EngineHost.StepUntil(() => invoked == 2 && !node.IsActing));
        Assert.True(img.color == Color.white && !img.raycastTarget);
        Assert.True(ani.enabled && ani.speed == 1);
        Assert.Empty(EngineHost.Exceptions);
    }

    // J29: DisableMenuClickEvent turns the SetBtn/TipBtn nodes off and on, CqConOff/CqConOn stop and allow
    // scene paging, and RemoveAdsAction hides its ad button at start once ads were removed.
    [Fact]
    public void Menu_clicks_scene_moving_and_removed_ads()
    {
        var g = new GameScene();
        NodeController lockNode = null, unlockNode = null, setBtn = null, tipBtn = null;
        GameObject adsButton = null;
        g.Extra = () =>
        {
            setBtn = GameScene.Make<NodeController>("SetBtn");
            tipBtn = GameScene.Make<NodeController>("TipBtn");
            lockNode = GameScene.Make<NodeController>("Lock");
            lockNode.gameObject.AddComponent<DisableMenuClickEvent>().EnableOrDisable = false;
            lockNode.gameObject.AddComponent<CqConOff>();
            unlockNode = GameScene.Make<NodeController>("Unlock");
            unlockNode.gameObject.AddComponent<DisableMenuClickEvent>().EnableOrDisable = true;
            unlockNode.gameObject.AddComponent<CqConOn>();
            adsButton = new GameObject("NoAds");
            GameScene.Make<RemoveAdsAction>("RemoveAds").AdsTrControl = adsButton.transform;
        };
        RunProject();
        EngineHost.Step();
        g.RemoveAds.Check(1);
        LoadScene(g.Build, g.Installer);
        EngineHost.Steps(30);
        Assert.False(adsButton.activeSelf);

        lockNode.CheckCompletion();
        EngineHost.Steps(3);
        Assert.False(setBtn.enabled || tipBtn.enabled || g.Bag.ismove);
        g.MoveCon.MoveBtn(1);
        Assert.Equal(1, g.MoveCon.nowMoveIndex);

        unlockNode.CheckCompletion();
        EngineHost.Steps(3);
        Assert.True(setBtn.enabled && tipBtn.enabled && g.Bag.ismove);
        g.MoveCon.MoveBtn(1);
        Assert.Equal(2, g.MoveCon.nowMoveIndex);
        Assert.Empty(EngineHost.Exceptions);
    }
}
