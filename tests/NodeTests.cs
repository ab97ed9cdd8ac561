/*
 * Drives node controllers in a loaded game scene and asserts on the active state of marker objects
 * passed to helpers such as Shows. Each test builds its objects in the LoadGameScene callback,
 * then advances frames with EngineHost.Steps or StepUntil before asserting. The first two tests
 * cover the action graph and click gating. The third reads IsComplete directly with no scene, and
 * the fourth records button clicks into a ClickOrderCheck.
 */
using System;
using TMPro;

public class NodeTests : GameSceneTest
{
    // J24: actions after StartDelay with parallel nodes, then complete (or incomplete) children; CheckOnStart/OnEnable; ExecuteType.
    [Fact]
    public void Node_graph_runs_actions_then_children()
    {
        // Each marker shows one effect: a the delayed main action, p the parallel node, c and i
        // the complete and incomplete children, s and e the start and enable checks, b the busy
        // node; gate is what the main node's ActivationCheck wants active.
        GameObject a = Marker("a"), p = Marker("p"), c = Marker("c"), i = Marker("i"), gate = Marker("gate"),
            s = Marker("s"), e = Marker("e"), b = Marker("b");
        // Declared outside the lambda so the assertions can reach nodes made inside the scene-load
        // callback.
        NodeController node = null, onEnable = null, busy = null;
        LoadGameScene(() =>
        {
            // The third argument delays the main action, which is why a is awaited with StepUntil
            // after p is already seen.
            node = Shows("node", a, 0.5f);
            node.NodeHasClickEvent = true;
            // Until gate is switched on this check fails, so a click on node takes the incomplete
            // branch.
            node.gameObject.AddComponent<ActivationCheck>().ActiveGo = new List<GameObject> { gate };
            node.GetComponent<ActivationCheck>().InactiveGo = new List<GameObject>();
            // ActingOnComplete ties the parallel node to the complete branch, so p stays off after
            // the first, incomplete click.
            node.ParallelActingNodes.Add(new NodeController.ParallelNode { Controller = Shows("par", p), ActingOnComplete = true });
            node.CompleteChildNodes.Add(Shows("child", c));
            node.IncompleteChildNodes.Add(Shows("other", i));
            // Runs at scene start with no click; s is expected on after the first steps.
            Shows("start", s).CheckOnStart = true;
            onEnable = Shows("enable", e);
            onEnable.CheckOnEnable = true;
            // Deactivated before the first frames, so its CheckOnEnable run happens only when it
            // is re-enabled below.
            onEnable.gameObject.SetActive(false);
            busy = Shows("busy", b);
            busy.NodeHasClickEvent = true;
            busy.ExecuteType = CommandHandler.ExecuteType.DontExecuteWhenActionExist;
        });
        EngineHost.Steps(5);
        Assert.True(s.activeSelf);
        Assert.False(e.activeSelf);
        onEnable.gameObject.SetActive(true);
        EngineHost.Steps(5);
        Assert.True(e.activeSelf);

        // gate is still off: only i turns on, and neither the delayed action, the parallel node
        // nor the complete child runs.
        Click(node);
        EngineHost.Steps(5);
        Assert.Equal((true, false, false, false), (i.activeSelf, a.activeSelf, p.activeSelf, c.activeSelf));

        // Makes the ActivationCheck pass, so the next click takes the complete branch.
        gate.SetActive(true);
        Click(node);
        // Clicked while node is still acting; with DontExecuteWhenActionExist this click is
        // expected to do nothing, leaving b off.
        Click(busy);
        EngineHost.Steps(5);
        // The parallel node runs at once while the main node is still acting through its delay.
        Assert.True(p.activeSelf && node.IsActing);
        Assert.True(EngineHost.StepUntil(() => a.activeSelf, 2));
        // Complete children wait for the main node to finish, so c is still off right after a
        // appears.
        Assert.False(c.activeSelf);
        EngineHost.Steps(5);
        Assert.True(c.activeSelf);
        Assert.False(node.IsActing || b.activeSelf);
    }

    // J24: a click counts only with a click event, not while the bag is operated, on its page, with bag room for CQGetItem.
    [Fact]
    public void Clicks_are_gated_by_bag_and_page()
    {
        // m is the page-bound node's effect and g the CQGetItem node's; both must stay off until
        // the final click.
        GameObject m = Marker("m"), g = Marker("g");
        NodeController node = null, item = null;
        LoadGameScene(() =>
        {
            node = Shows("node", m);
            // With checkPage on, clicks count only once the page index reaches usePageIndex 2.
            node.checkPage = true;
            node.usePageIndex = 2;
            (item = Shows("item", g)).gameObject.AddComponent<CQGetItem>();
            item.NodeHasClickEvent = true;
        });
        // Ignored: NodeHasClickEvent is still false.
        Click(node);
        node.NodeHasClickEvent = true;
        // Ignored: the page index is not yet 2.
        Click(node);
        Bag.gmc.nowMoveIndex = 2;
        Bag.isCon = true;
        // Page is 2 now, but Bag.isCon is set, so this click is ignored too.
        Click(node);
        Bag.items.AddRange(new[] { 1, 2, 3, 4 });
        Bag.isCon = false;
        // With these four bag entries the CQGetItem node's click is expected to do nothing, so g
        // stays off.
        Click(item);
        EngineHost.Steps(5);
        Assert.False(m.activeSelf || g.activeSelf);
        // Click event on, page 2 and Bag.isCon cleared: only now does m turn on.
        Click(node);
        EngineHost.Steps(5);
        Assert.True(m.activeSelf);
    }

    // J25: each completion check as its node sees it; a node wants all its checks or any, none is complete.
    [Fact]
    public void Completion_checks()
    {
        StartProject();
        // open is given 2 and only counts as done after both Check(1) and Check(2).
        Checkpoint done = Cp("done"), open = Cp("open", 2);
        done.Check(1);
        // on is active but sits under parent, which starts inactive; act still counts as complete,
        // so on's own active flag is what is read.
        GameObject parent = Marker("parent"), on = Go("on"), off = Marker("off");
        on.transform.SetParent(parent.transform);
        var act = Node<ActivationCheck>("act", k => { k.ActiveGo = new List<GameObject> { on }; k.InactiveGo = new List<GameObject> { off }; });
        Assert.True(act.IsComplete);
        // Expected to be complete exactly when act is not.
        var exclude = Node<ExcludeConditionCheck>("exclude", k => k.Controllers = new List<NodeController> { act });
        Assert.False(exclude.IsComplete);
        // Activating off breaks act's InactiveGo rule, which flips both results.
        off.SetActive(true);
        Assert.False(act.IsComplete);
        Assert.True(exclude.IsComplete);

        var all = Node<CheckpointCheck>("all", k => k.checkpoints = new List<Checkpoint> { done, open });
        // With 检测未完成 set, any reads true while open is unfinished and false once both checkpoints
        // are done, the opposite of all.
        var any = Node<CheckpointCheck>("any", k => { k.checkpoints = new List<Checkpoint> { done, open }; k.检测未完成 = true; });
        Assert.Equal((false, true), (all.IsComplete, any.IsComplete));
        open.Check(1);
        open.Check(2);
        Assert.Equal((true, false), (all.IsComplete, any.IsComplete));

        // By default one passing check suffices: the CheckpointCheck on done passes while the
        // ActivationCheck fails because parent is inactive.
        var two = Node("two", typeof(ActivationCheck), typeof(CheckpointCheck));
        two.GetComponent<ActivationCheck>().ActiveGo = new List<GameObject> { off, parent };
        two.GetComponent<CheckpointCheck>().checkpoints = new List<Checkpoint> { done };
        Assert.True(two.IsComplete);
        // Now every check must pass, so the failing ActivationCheck makes the node incomplete.
        two.NeedAllComplete = true;
        Assert.False(two.IsComplete);
        Assert.True(Node("none").IsComplete);

        var text = Node<TextCheck>("text", k => (k.tmpText = Make<TMP_Text>("tmp")).text = k.CorrectText = "1234");
        Assert.True(text.IsComplete);
        // The new Text does not hold CorrectText, and the check now fails even though tmpText
        // still matches.
        text.GetComponent<TextCheck>().text = Make<Text>("text");
        Assert.False(text.IsComplete);

        var image = Node<SpriteCheck>("sprite", k => (k.spriteRenderer = Make<SpriteRenderer>("renderer")).sprite = k.CorrectSprite = new Sprite());
        Assert.True(image.IsComplete);
        image.GetComponent<SpriteCheck>().image = Make<Image>("image");
        Assert.False(image.IsComplete);

        Transform target = Make<Transform>("target"), cross = Make<Transform>("cross");
        (target.localPosition, cross.localPosition) = (new Vector3(10, 10), new Vector3(13.5f, 6.5f));
        var aim = Node<miaoZhunCheck>("aim", k => (k.targetItem, k.crosshair, k.x, k.y) = (target, cross, 4, 4));
        Assert.True(aim.IsComplete);
        // A gap of exactly 4 on x is expected to fail, so the bound is exclusive.
        cross.localPosition = new Vector3(14, 10);
        Assert.False(aim.IsComplete);
    }

    // J26: clicks recorded in a MaxCount window, checked whole, as a prefix and by include/exclude; Clear empties them.
    [Fact]
    public void Click_order()
    {
        var buttons = new List<NodeController>();
        NodeController clear = null;
        ClickOrderCheck order = null;
        FollowClickOrderCheck follow = null;
        IncludeExcludeClickOrderCheck some = null, every = null;
        LoadGameScene(() =>
        {
            order = Make<ClickOrderCheck>("order");
            foreach (var name in new[] { "A", "B", "C" })
                buttons.Add(Node<AddClickOrderAction>(name, a => a.clickOrderCheck = order));
            buttons.ForEach(b => b.NodeHasClickEvent = true);
            clear = Node<ClearClickOrderAction>("clear", a => a.clickOrderCheck = order);
            // MaxCount 2 keeps only the last two clicks, which are compared against A then B.
            order.CorrectOrder = new List<GameObject> { buttons[0].gameObject, buttons[1].gameObject };
            order.MaxCount = 2;
            follow = Make<FollowClickOrderCheck>("follow");
            follow.clickOrderCheck = order;
            IncludeExcludeClickOrderCheck Includes(bool all)
            {
                var k = Make<IncludeExcludeClickOrderCheck>("includes");
                (k.clickOrderCheck, k.NeedIncludeAll) = (order, all);
                k.IncludeGos = new List<GameObject> { buttons[0].gameObject, buttons[1].gameObject };
                k.ExcludeGos = new List<GameObject> { buttons[2].gameObject };
                return k;
            }
            (some, every) = (Includes(false), Includes(true));
        });
        // Steps after each click so every press is recorded before the next.
        void Press(params int[] which)
        {
            foreach (var w in which)
            {
                Click(buttons[w]);
                EngineHost.Steps(3);
            }
        }
        (bool, bool, bool, bool) State() => (order.Check(), follow.Check(), some.Check(), every.Check());

        // Record B: not the order and not a prefix of it, but it holds B and no C, so only some
        // passes.
        Press(1);
        Assert.Equal((false, false, true, false), State());
        // B, A, B trimmed by MaxCount to A, B, which passes all four checks.
        Press(0, 1);
        Assert.Equal(new[] { "A", "B" }, order.CurrentOrder);
        Assert.Equal((true, true, true, true), State());
        // The window becomes B, C: not a prefix, and C is excluded.
        Press(2);
        Assert.Equal((false, false, false, false), State());
        // The empty record passes follow and some, though it holds neither A nor B.
        Run(clear);
        Assert.Equal((false, true, true, false), State());
        // A is a prefix of A, B, so the results match the cleared state.
        Press(0);
        Assert.Equal((false, true, true, false), State());
    }
}
