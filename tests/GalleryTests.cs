// The item and ending galleries, built as the scene holds them: the slot template is the grid's first
// child, the detail and hint cards hold their arrows at children 3 and 4 and the look-ad button at 5.

public class GalleryTests : GameSceneTest
{
    /// <summary>
    /// Builds the named panel with a single card whose children are Image(0), Text(1), Close(2),
    /// Right(3), Left(4) and LookAD(5), and LookAD holds its own Text. It returns the panel, so
    /// Face reaches the card as child 0.
    /// </summary>
    static Transform Card(string name, Transform panel)
    {
        var card = Go("Card", Go(name, panel).transform).transform;
        Go("Image", card, typeof(Image));
        Go("Text", card, typeof(Text));
        foreach (var part in new[] { "Close", "Right", "Left", "LookAD" }) Go(part, card);
        Go("Text", card.Find("LookAD"), typeof(Text));
        return card.parent;
    }

    /// <summary>ItemPanelManager or EndPanelManager with three entries, left inactive until opened.</summary>
    static T Gallery<T>(string name, CQCheckNewItem cni) where T : Component
    {
        var go = new GameObject(name);
        go.SetActive(false);
        // dynamic lets one builder fill fields with the same names on both manager types; a field
        // one type lacks would fail only at runtime.
        dynamic panel = go.AddComponent<T>();
        panel.ts = ScriptableObject.CreateInstance<CollectionListInfo>();
        // The entries' texts are "Name0".."Name2", "About0".."About2" and "Hint0".."Hint2", which
        // the card assertions below read back.
        for (int i = 0; i < 3; i++) panel.ts.CollectionList.Add(new CollectionInfo(Words("Name" + i), Words("About" + i), Words("Hint" + i)));
        panel.root = Go("Grid", go.transform).transform;
        // The inactive slot template has children Frame(0), Picture(1) and New(2), and Picture
        // holds an Image child.
        var slot = Go("Slot", panel.root, typeof(Image));
        foreach (var part in new[] { "Frame", "Picture", "New" }) Go(part, slot.transform, typeof(Image));
        Go("Image", slot.transform.Find("Picture"), typeof(Image));
        slot.SetActive(false);
        panel.item = slot;
        panel.showRoot = Card("Show", go.transform);
        panel.tipRoot = Card("Tip", go.transform);
        panel.cni = cni;
        panel.tip = Words("Hint");
        panel.locked = Words("Locked");
        return (T)panel;
    }

    static Transform Face(Transform root) => root.GetChild(0);

    // J35: nodes unlock by index; slots locked, unlocked, new; details or hint (bought by video); arrows; CQCheckNewItem.
    [Fact]
    public void Galleries_open_what_the_nodes_unlocked()
    {
        MainActivity.Current = new MainActivity();
        var sprites = new[] { new Sprite { name = "s0" }, new Sprite { name = "s1" }, new Sprite { name = "s2" } };
        CQCheckNewItem cni = null;
        ItemPanelManager items = null;
        EndPanelManager ends = null;
        NodeController unlockItem = null, unlockEnd = null;
        StartAds();
        LoadGameScene(() =>
        {
            var cq = Object.FindObjectOfType<CQ>();
            (cq.items, cq.ends, cq.itemts, cq.endts) = (sprites, sprites, new TextAsset("2\n0\n1"), new TextAsset("1\n2\n0"));
            cni = Go("NewMark").AddComponent<CQCheckNewItem>();
            (cni.saveKey1, cni.saveKey2, cni.saveKey3, cni.saveKey4, cni.count) = ("itemislock", "newItemislock", "endislock", "newendislock", 2);
            cni.lockGo = Go("Dot", cni.transform);
            items = Gallery<ItemPanelManager>("Items", cni);
            ends = Gallery<EndPanelManager>("Ends", cni);
            unlockItem = Node<CQONItemTuJian>("UnlockItem", a => a.itemIndex = 2);
            unlockEnd = Node<UnlockEndAction>("UnlockEnd", a => a.tujianIndex = 1);
        });
        // The new-item dot starts hidden, before either unlock node has run.
        Assert.False(cni.lockGo.activeSelf);
        Run(unlockItem);
        Run(unlockEnd);

        items.gameObject.SetActive(true);
        var first = items.root.Find("0");
        // A freshly unlocked slot shows both its picture and its New mark, while slot "1" stays
        // locked.
        Assert.Equal((true, true), (first.GetChild(1).gameObject.activeSelf, first.GetChild(2).gameObject.activeSelf));
        Assert.Same(sprites[2], first.GetChild(1).GetComponent<Image>().sprite);
        Assert.False(items.root.Find("1").GetChild(1).gameObject.activeSelf);

        items.Click(first);
        var show = Face(items.showRoot);
        Assert.True(items.showRoot.gameObject.activeSelf);
        Assert.Same(sprites[2], show.GetChild(0).GetComponent<Image>().sprite);
        // The detail card's Text shows entry 0's description, and the Text inside LookAD (child 5)
        // shows its name.
        Assert.Equal(("About0", "Name0"), (show.GetChild(1).GetComponent<Text>().text, show.GetChild(5).GetChild(0).GetComponent<Text>().text));
        // On the first entry, Right (child 3) shows and Left (child 4) is hidden.
        Assert.Equal((true, false), (show.GetChild(3).gameObject.activeSelf, show.GetChild(4).gameObject.activeSelf));
        Assert.False(first.GetChild(2).gameObject.activeSelf);
        Assert.True(cni.lockGo.activeSelf);

        // Moving right reaches locked entry 1, so the hint card replaces the detail card, showing
        // "Locked" and the look-ad button.
        items.LeftOrRightArrow(1);
        var hint = Face(items.tipRoot);
        Assert.Equal((false, true), (items.showRoot.gameObject.activeSelf, items.tipRoot.gameObject.activeSelf));
        Assert.Equal(("Locked", true), (hint.GetChild(1).GetComponent<Text>().text, hint.GetChild(5).gameObject.activeSelf));
        items.OnLookADButtonClicked();
        EngineHost.Step();
        // After the video, the hint text combines the tip word and entry 1's hint, and the look-ad
        // button hides.
        Assert.Equal(("Hint:\nHint1", false), (hint.GetChild(1).GetComponent<Text>().text, hint.GetChild(5).gameObject.activeSelf));

        items.LeftOrRightArrow(1);
        // Entry 2 is the last and is locked: its text reverts to "Locked", Right hides and Left
        // shows.
        Assert.Equal(("Locked", false, true), (hint.GetChild(1).GetComponent<Text>().text, hint.GetChild(3).gameObject.activeSelf, hint.GetChild(4).gameObject.activeSelf));

        ends.gameObject.SetActive(true);
        Assert.False(ends.root.Find("1").GetChild(1).gameObject.activeSelf);
        ends.Click(ends.root.Find("0"));
        Assert.Same(sprites[1], Face(ends.showRoot).GetChild(0).GetComponent<Image>().sprite);
        // After the new ending is opened, the dot is hidden again.
        Assert.False(cni.lockGo.activeSelf);
    }
}
