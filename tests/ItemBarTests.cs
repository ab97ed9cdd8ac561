using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameScene;

public class ItemBarTests : EngineTest
{
    readonly GameScene g = new GameScene();

    NodeController Pickup(string name, int item, bool super)
    {
        var node = Make<NodeController>(name);
        node.NodeHasClickEvent = true;
        node.gameObject.AddComponent<Image>();
        var get = node.gameObject.AddComponent<CQGetItem>();
        (get.itemIndex, get.thisIsSuperItem) = (item, super);
        return node;
    }

    // J32: a click gets an item once (a super item each time) into the next slot, with popup, pickup sound and
    // found mark; a full bag takes no click, and BagCon.GetItem then only shows the popup.
    [Fact]
    public void Items_are_got_once_unless_super_until_the_bag_is_full()
    {
        NodeController key = null, star = null;
        g.Extra = () => (key, star) = (Pickup("Key", 3, false), Pickup("Star", 7, true));
        RunProject();
        LoadScene(g.Build, g.Installer);
        EngineHost.Step();
        key.OnPointerClick(null);
        EngineHost.Steps(3);
        Assert.True(g.Slot(1).gameObject.activeSelf && g.Slot(1).GetComponent<Image>().sprite.name == "item3");
        Assert.True(g.Bag.getRoot.gameObject.activeSelf && g.Sound.GetComponents<AudioSource>()[1].isPlaying);
        Assert.True(CQ.LoadGameData("itemislock3") == 1 && !key.GetComponent<Image>().raycastTarget);

        key.OnPointerClick(null);
        for (int i = 0; i < 4; i++) { star.OnPointerClick(null); EngineHost.Steps(3); }
        Assert.Equal(new[] { 3, 7, 7, 7 }, g.Bag.items);
        Assert.False(g.Slot(0).gameObject.activeSelf);
        g.Bag.GetItem(5);
        Assert.Equal(4, g.Bag.items.Count);
        Assert.Equal("item5", g.Bag.getRoot.GetChild(0).GetChild(1).GetComponent<Image>().sprite.name);
        Assert.Empty(EngineHost.Exceptions);
    }

    // J32: the item picked by pointer is used when released in the target's trigger on its page; uses count
    // down (SmallAfterFinish, then ActionAfterFinish); a wrong item or page does nothing; forced use (run by
    // the target's node, nothing selected) removes the target's own item.
    [Fact]
    public void Selected_item_is_used_in_the_trigger_on_release()
    {
        CQUseItem door = null;
        int knocks = 0, opened = 0;
        g.Extra = () =>
        {
            door = Make<NodeController>("Door").gameObject.AddComponent<CQUseItem>();
            (door.itemIndex, door.daishiyongcishu, door.checkPage, door.usePageIndex) = (3, 2, true, 1);
            door.SmallAfterFinish = Counter("Knock", () => knocks++);
            door.ActionAfterFinish = Counter("Open", () => opened++);
            door.ActionAfterFinish.ExecuteType = CommandHandler.ExecuteType.AddToQueue;
        };
        RunProject();
        LoadScene(g.Build, g.Installer);
        EngineHost.Steps(30);
        foreach (var item in new[] { 3, 4, 3 }) g.Bag.GetItem(item);
        var pointer = Make<Collider2D>("Pointer");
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
        g.MoveCon.MoveGame(0, 0);
        Drop(2);
        Assert.Equal(new[] { 4, 3 }, g.Bag.items);
        g.MoveCon.MoveGame(1, 0);
        door.isQiangZhiUse = true;
        door.GetComponent<NodeController>().CheckCompletion();
        EngineHost.Steps(5);
        Assert.Equal((1, 1, false), (knocks, opened, g.Bag.IsHaveItem(3)));
        Assert.Empty(EngineHost.Exceptions);
    }
}

public class CombineTests : EngineTest
{
    // J33: a bag item dropped on the empty combine slot moves into it; one that completes a recipe (here
    // hecheng2) turns both into the result, marked found; one that does not stays; an item dragged out of
    // the combine slot goes back into the bag.
    [Fact]
    public void Items_go_into_the_combine_slot_combine_and_come_back()
    {
        var g = new GameScene();
        CQBagHeCheng zone = null;
        g.Extra = () => { (zone = Make<CQBagHeCheng>("Zone")).isHCItem = true; g.Bag.hecheng2 = new[] { 3, 5, 8 }; };
        RunProject();
        LoadScene(g.Build, g.Installer);
        EngineHost.Steps(30);
        foreach (var item in new[] { 3, 6, 5 }) g.Bag.GetItem(item);
        var pointer = Make<Collider2D>("Pointer");
        void Drop(int slot, int hcItem, params int[] items)
        {
            g.Slot(slot).OnPointerDown(null);
            zone.SendMessage("OnTriggerEnter2D", pointer);
            Input.SetMouseButton(0, false);
            g.Slot(slot).OnPointerUp(null);
            EngineHost.Steps(5);
            Assert.Equal(hcItem, g.Bag.hcItem);
            Assert.Equal(items, g.Bag.items);
            Assert.Equal(hcItem != 999, g.Slot(0).gameObject.activeSelf);
        }

        Drop(1, 3, 6, 5);
        Drop(1, 3, 6, 5);
        Drop(2, 999, 6, 8);
        Assert.Equal(1, CQ.LoadGameData("itemislock8"));
        Drop(1, 6, 8);
        Drop(0, 999, 8, 6);
        Assert.Empty(EngineHost.Exceptions);
    }
}
