
/// <summary>
/// Checks that item nodes share one held-item list and one focus. GetItemAction adds an item and,
/// given getItemImage, deactivates that picture, while DeleteItemAction removes items.
/// FocusItemCheck completes while its Item is in focus, or, with no Item, while any item is. The
/// nodes are built inside the scene load and then run in order, with IsComplete read after each
/// step.
/// </summary>
public class InventoryTests : GameSceneTest
{
    public class Item : ItemInfoBase { }

    // J34: GetItemAction keeps an item and hides its picture, FocusItemCheck on the last held item, DeleteItemAction drops.
    [Fact]
    public void Items_got_and_deleted_by_nodes_move_the_focus()
    {
        var key = ScriptableObject.CreateInstance<Item>();
        var map = ScriptableObject.CreateInstance<Item>();
        GameObject picture = null;
        NodeController getKey = null, getMap = null, dropKey = null, dropMap = null, keyInFocus = null, anyInFocus = null;
        LoadGameScene(() =>
        {
            picture = Go("KeyPicture");
            getKey = Node<GetItemAction>("GetKey", a => (a.item, a.getItemImage) = (key, picture.transform));
            getMap = Node<GetItemAction>("GetMap", a => a.item = map);
            dropKey = Node<DeleteItemAction>("DropKey", a => a.items = new ItemInfoBase[] { key });
            dropMap = Node<DeleteItemAction>("DropMap", a => a.items = new ItemInfoBase[] { map });
            keyInFocus = Node<FocusItemCheck>("KeyInFocus", c => c.Item = key);
            anyInFocus = Node<FocusItemCheck>("AnyInFocus");
        });
        Assert.False(anyInFocus.IsComplete);

        Run(getKey);
        Assert.False(picture.activeSelf);
        Assert.True(keyInFocus.IsComplete);

        // Getting the map moves focus off the key. Getting the key again and dropping it leaves
        // the map in focus, so AnyInFocus stays complete until DropMap.
        Run(getMap);
        Assert.False(keyInFocus.IsComplete);
        Run(getKey);
        Run(dropKey);
        Assert.False(keyInFocus.IsComplete);
        Assert.True(anyInFocus.IsComplete);

        Run(dropMap);
        Assert.False(anyInFocus.IsComplete);
    }
}
