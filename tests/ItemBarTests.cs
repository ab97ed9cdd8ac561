using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ItemBarTests : EngineTest
{
    readonly GameScene g = new GameScene();

    NodeController Pickup(string name, int item, bool super)
    {
        var node = GameScene.Make<NodeController>(name);
        node.NodeHasClickEvent = true;
        node.gameObject.AddComponent<Image>();
        var get = node.gameObject.AddComponent<CQGetItem>();
        get.itemIndex = item;
        get.thisIsSuperItem = super;
        return node;
    }

    // J32: a click gets an item once (a super item every time) into the next slot, with the popup, the
    // pickup sound and the found mark; a full bag takes no click, and BagCon.GetItem then only shows the popup.
    [Fact]
    public void Items_are_got_once_unless_super_until_the_bag_is_full()
    {
        NodeController key = null, star = null;
        g.Extra = () => { key = Pickup("Key", 3, false); star = Pickup("Star", 7, true); };
        RunProject();
        LoadScene(g.Build, g.Installer);
        EngineHost.Step();
        key.OnPointerClick(null);
        EngineHost.Steps(3);
        Assert.Equal(new[] { 3 }, g.Bag.items);
        Assert.True(g.Slot(1).gameObject.activeSelf && g.Slot(1).itemid == 3);
        Assert.Equal("item3", g.Slot(1).GetComponent<Image>().sprite.name);
        Assert.True(g.Bag.getRoot.gameObject.activeSelf);
        Assert.True(g.Sound.GetComponents<AudioSource>()[1].isPlaying);
        Assert.Equal(1, CQ.LoadGameData("itemislock3"));
        Assert.False(key.GetComponent<Image>().raycastTarget);

        key.OnPointerClick(null);
        for (int i = 0; i < 4; i++) { star.OnPointerClick(null); EngineHost.Steps(3); }
        Assert.Equal(new[] { 3, 7, 7, 7 }, g.Bag.items);
        Assert.False(g.Slot(0).gameObject.activeSelf);
        g.Bag.GetItem(5);
        Assert.Equal(4, g.Bag.items.Count);
        Assert.Equal("item5", g.Bag.getRoot.GetChild(0).GetChild(1).GetComponent<Image>().sprite.name);
        Assert.Empty(EngineHost.Exceptions);
    }

    // J32: the item picked by pointer is used when released inside the target's trigger on its page; each use
    // counts down (SmallAfterFinish, then ActionAfterFinish); a wrong item or page does nothing; forced use
    // (run by the target's node, nothing selected) removes the target's own item.
    [Fact]
    public void Selected_item_is_used_in_the_trigger_on_release()
    {
        CQUseItem door = null;
        int knocks = 0, opened = 0;
        g.Extra = () =>
        {
            door = GameScene.Make<NodeController>("Door").gameObject.AddComponent<CQUseItem>();
            door.itemIndex = 3; door.daishiyongcishu = 2; door.checkPage = true; door.usePageIndex = 1;
            door.SmallAfterFinish = GameScene.Counter("Knock", () => knocks++);
            door.ActionAfterFinish = GameScene.Counter("Open", () => opened++);
            door.ActionAfterFinish.ExecuteType = CommandHandler.ExecuteType.AddToQueue;
        };
        RunProject();
        LoadScene(g.Build, g.Installer);
        EngineHost.Steps(30);
        foreach (var item in new[] { 3, 4, 3 }) g.Bag.GetItem(item);
        var pointer = GameScene.Make<Collider2D>("Pointer");
        void Drop(int slot)
        {
            g.Slot(slot).OnPointerDown(null);
            door.SendMessage("OnTriggerEnter2D", pointer);
            Input.SetMouseButton(0, false);
            g.Slot(slot).OnPointerUp(null);
            EngineHost.Steps(5);
        }

        Drop(1);
        Assert.Equal(new[] { 4, 3 }, g.Bag.items);
        Assert.Equal((1, 0, 999), (knocks, opened, g.Bag.selectItem));
        Assert.True(g.Slot(1).GetComponent<Image>().enabled);
        Drop(1);
        Assert.Equal(new[] { 4, 3 }, g.Bag.items);
        g.MoveCon.MoveGame(0, 0);
        Drop(2);
        Assert.Equal(new[] { 4, 3 }, g.Bag.items);
        g.MoveCon.MoveGame(1, 0);
        door.isQiangZhiUse = true;
        door.GetComponent<NodeController>().CheckCompletion();
        EngineHost.Steps(5);
        Assert.Equal(new[] { 4 }, g.Bag.items);
        Assert.Equal((1, 1), (knocks, opened));
        Assert.False(g.Bag.IsHaveItem(3));
        Assert.Empty(EngineHost.Exceptions);
    }
}

public class CombineTests : EngineTest
{
    // J33: a carried item dropped on the empty combine slot moves into it; a second item that completes a
    // recipe (here hecheng2) turns both into the result, marked found; one that does not stays in the bag;
    // dragging out of the combine slot puts its item back in the bag.
    [Fact]
    public void Items_go_into_the_combine_slot_combine_and_come_back()
    {
        var g = new GameScene();
        CQBagHeCheng zone = null;
        g.Extra = () =>
        {
            zone = GameScene.Make<CQBagHeCheng>("CombineZone");
            zone.isHCItem = true;
            g.Bag.hecheng2 = new[] { 3, 5, 8 };
        };
        RunProject();
        LoadScene(g.Build, g.Installer);
        EngineHost.Steps(30);
        foreach (var item in new[] { 3, 6, 5 }) g.Bag.GetItem(item);
        var pointer = GameScene.Make<Collider2D>("Pointer");
        void Drop(int slot)
        {
            g.Slot(slot).OnPointerDown(null);
            zone.SendMessage("OnTriggerEnter2D", pointer);
            Input.SetMouseButton(0, false);
            g.Slot(slot).OnPointerUp(null);
            EngineHost.Steps(5);
        }

        Drop(1);
        Assert.Equal(3, g.Bag.hcItem);
        Assert.Equal(new[] { 6, 5 }, g.Bag.items);
        Assert.True(g.Slot(0).gameObject.activeSelf && g.Slot(0).itemid == 3);
        Drop(1);
        Assert.Equal(3, g.Bag.hcItem);
        Assert.Equal(new[] { 6, 5 }, g.Bag.items);
        Drop(2);
        Assert.Equal(999, g.Bag.hcItem);
        Assert.Equal(new[] { 6, 8 }, g.Bag.items);
        Assert.False(g.Slot(0).gameObject.activeSelf);
        Assert.Equal(1, CQ.LoadGameData("itemislock8"));

        Drop(1);
        Drop(0);
        Assert.Equal(999, g.Bag.hcItem);
        Assert.Equal(new[] { 8, 6 }, g.Bag.items);
        Assert.Empty(EngineHost.Exceptions);
    }
}
