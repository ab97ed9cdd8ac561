
/// <summary>
/// Drives the item bar through its pointer and trigger handlers. Clicking CQGetItem nodes fills bag
/// slots, dropping a slot's item on a CQUseItem target uses it, and dropping on a CQBagHeCheng zone
/// fills or empties the combine slot. Pickup builds a clickable node and Drop replays one drag.
/// Slot(0) is the combine slot and bag items start at Slot(1).
/// </summary>
public class ItemBarTests : GameSceneTest
{
    NodeController Pickup(string name, int item, bool super)
    {
        var node = Make<NodeController>(name);
        node.NodeHasClickEvent = true;
        node.gameObject.AddComponent<Image>();
        var get = node.gameObject.AddComponent<CQGetItem>();
        (get.itemIndex, get.thisIsSuperItem) = (item, super);
        return node;
    }

    /// <summary>Picks the slot's item by pointer and releases it in the target's trigger.</summary>
    void Drop(int slot, Component target)
    {
        Slot(slot).OnPointerDown(null);
        // The order follows a drag: press on the slot, enter the target's trigger with a pointer
        // collider, lift the mouse button, then raise pointer up while inside the trigger.
        target.SendMessage("OnTriggerEnter2D", Make<Collider2D>("Pointer"));
        Input.SetMouseButton(0, false);
        Slot(slot).OnPointerUp(null);
        EngineHost.Steps(5);
    }

    // J32: a click gets an item once (a super item each time) with popup, sound and found mark; a full bag takes none.
    [Fact]
    public void Items_are_got_once_unless_super_until_the_bag_is_full()
    {
        NodeController key = null, star = null;
        LoadGameScene(() => (key, star) = (Pickup("Key", 3, false), Pickup("Star", 7, true)));
        key.OnPointerClick(null);
        EngineHost.Steps(3);
        Assert.True(Slot(1).gameObject.activeSelf && Slot(1).GetComponent<Image>().sprite.name == "item3");
        Assert.True(Bag.getRoot.gameObject.activeSelf && Sound.GetComponents<AudioSource>()[1].isPlaying);
        Assert.True(CQ.LoadGameData("itemislock3") == 1 && !key.GetComponent<Image>().raycastTarget);

        key.OnPointerClick(null);
        // The key's second click adds nothing, while the star is added on each click until the bag
        // holds four. The fourth star and item 5 are refused, yet the popup shows item5.
        for (int i = 0; i < 4; i++) { star.OnPointerClick(null); EngineHost.Steps(3); }
        Bag.GetItem(5);
        Assert.Equal(new[] { 3, 7, 7, 7 }, Bag.items);
        Assert.Equal("item5", Bag.getRoot.GetChild(0).GetChild(1).GetComponent<Image>().sprite.name);
    }

    // J32: the selected item is used on release in the target's trigger on its page, counting down; forced use too.
    [Fact]
    public void Selected_item_is_used_in_the_trigger_on_release()
    {
        CQUseItem door = null;
        int knocks = 0, opened = 0;
        LoadGameScene(() =>
        {
            door = Make<NodeController>("Door").gameObject.AddComponent<CQUseItem>();
            (door.itemIndex, door.daishiyongcishu, door.checkPage, door.usePageIndex) = (3, 2, true, 1);
            door.SmallAfterFinish = Counter("Knock", () => knocks++);
            door.ActionAfterFinish = Counter("Open", () => opened++);
            door.ActionAfterFinish.ExecuteType = CommandHandler.ExecuteType.AddToQueue;
        });
        EngineHost.Steps(30);
        foreach (var item in new[] { 3, 4, 3 }) Bag.GetItem(item);

        // Slot 1 holds item 3, so the first use leaves 4 and 3. With daishiyongcishu at 2 only
        // SmallAfterFinish runs, and selectItem reads 999 afterwards.
        Drop(1, door);
        Assert.Equal(new[] { 4, 3 }, Bag.items);
        Assert.Equal((1, 0, 999), (knocks, opened, Bag.selectItem));
        Assert.True(Slot(1).GetComponent<Image>().enabled);
        Drop(1, door);
        // Slot 1 now holds item 4, which the door ignores. On page 0, item 3 is ignored too, since
        // the door has usePageIndex 1.
        MoveCon.MoveGame(0, 0);
        Drop(2, door);
        Assert.Equal(new[] { 4, 3 }, Bag.items);
        MoveCon.MoveGame(1, 0);
        // The forced use runs ActionAfterFinish, not SmallAfterFinish, and takes the last item 3.
        door.isQiangZhiUse = true;
        door.GetComponent<NodeController>().CheckCompletion();
        EngineHost.Steps(5);
        Assert.Equal((1, 1, false), (knocks, opened, Bag.IsHaveItem(3)));
    }

    // J33: an item goes into the empty combine slot, a recipe (hecheng2) combines, a dragged-out item comes back.
    [Fact]
    public void Items_go_into_the_combine_slot_combine_and_come_back()
    {
        CQBagHeCheng zone = null;
        LoadGameScene(() => { (zone = Make<CQBagHeCheng>("Zone")).isHCItem = true; Bag.hecheng2 = new[] { 3, 5, 8 }; });
        EngineHost.Steps(30);
        foreach (var item in new[] { 3, 6, 5 }) Bag.GetItem(item);
        void DropInZone(int slot, int hcItem, params int[] items)
        {
            Drop(slot, zone);
            Assert.Equal(hcItem, Bag.hcItem);
            Assert.Equal(items, Bag.items);
            Assert.Equal(hcItem != 999, Slot(0).gameObject.activeSelf);
        }

        // Trace with recipe 3+5 giving 8. Item 3 fills the empty slot, and item 6 is refused while
        // the slot is full. Item 5 combines, leaving 6 and 8. Item 6 then fills the slot, and
        // dropping slot 0 returns it to the bag's end.
        DropInZone(1, 3, 6, 5);
        DropInZone(1, 3, 6, 5);
        DropInZone(2, 999, 6, 8);
        Assert.Equal(1, CQ.LoadGameData("itemislock8"));
        DropInZone(1, 6, 8);
        DropInZone(0, 999, 8, 6);
    }
}
