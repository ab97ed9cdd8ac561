
/// <summary>
/// Checks components that copy or reset transforms and patch UI: a sprite follower that takes its
/// target's scale, a pin that forces an anchored position to zero, a y-mover, Start-time image and
/// text fixes, and GengGaiUI, which rewires an ActivationAction by a save flag. The scene is built
/// with placeholder children at the exact index paths that GengGaiUI expects. Frames are then
/// stepped and each result is checked in order.
/// </summary>
public class FollowerTests : GameSceneTest
{
    /// <summary>
    /// Walks the index path and adds "_" placeholder children wherever an index doesn't exist yet.
    /// For example, path 1, 1, 4, 7 ends with 8 children at the last level, and the object at index
    /// 7 is returned.
    /// </summary>
    static GameObject At(GameObject root, params int[] path)
    {
        var t = root.transform;
        foreach (var i in path)
        {
            while (t.childCount <= i) Go("_", t);
            t = t.GetChild(i);
        }
        return t.gameObject;
    }

    // J44: the base follows its target's scale; huangdi held at zero; MoveGameY; UI fixes on Start; GengGaiUI's toggle.
    [Fact]
    public void Followers_track_their_targets_and_UI_fixes_apply()
    {
        Xiajierxiedde follower = null;
        RectTransform huangdi = null;
        Image image = null;
        Text text = null;
        GameObject toggle = null, sceneTarget = null, fix = null;
        LoadScene(() =>
        {
            var target = Go("Body").transform;
            target.localScale = new Vector3(2, 1, 1);
            follower = Go("Base", null, typeof(SpriteRenderer)).AddComponent<Xiajierxiedde>();
            follower.target = target;
            follower.transform.localPosition = new Vector3(0, -1, 4);
            huangdi = Make<RectTransform>("Emperor");
            Make<SetHuangDiPosition>("Pin").huangdi = huangdi;
            image = Make<Image>("Button");
            image.gameObject.AddComponent<SetAlphaHitTestMinimumThreshold>().AlphaHitTestMinimumThreshold = 0.5f;
            text = Make<Text>("Label");
            text.gameObject.AddComponent<TextSetHHHHH>();

            toggle = At(Go("UICanvas"), 1, 1, 4, 7);
            toggle.AddComponent<ActivationAction>();
            toggle.SetActive(false);
            sceneTarget = At(Go("SceneCanvas"), 1, 0, 1, 1, 0);
            (fix = Marker("Fix")).AddComponent<GengGaiUI>();
        });
        var shown = follower.GetComponent<SpriteRenderer>();
        // The follower's renderer starts disabled and is still off after two frames; it is enabled
        // only after five more.
        Assert.False(shown.enabled);
        huangdi.anchoredPosition = new Vector2(30, -40);
        EngineHost.Steps(2);
        // The follower keeps its y and z of -1 and 4 and takes its target's scale of (2, 1, 1).
        Assert.Equal(new Vector3(3.12f, -1, 4), follower.transform.localPosition);
        Assert.Equal(new Vector3(2, 1, 1), follower.transform.localScale);
        // The pin puts the anchored position back to zero within two frames, even after it was
        // moved to (30, -40).
        Assert.Equal(Vector2.zero, huangdi.anchoredPosition);
        Assert.Equal(0.5f, image.alphaHitTestMinimumThreshold);
        // The text fix switches the label to the built-in Arial font at size 50.
        Assert.Equal((Resources.GetBuiltinResource<Font>("Arial.ttf"), "Arial", 50), (text.font, text.font.name, text.fontSize));
        Assert.False(shown.enabled);
        EngineHost.Steps(5);
        Assert.True(shown.enabled);

        var mover = Make<moveGameY>("Mover");
        mover.ui = huangdi.transform;
        huangdi.localPosition = new Vector3(7, 3, 2);
        mover.MoveGameY(10);
        // MoveGameY(10) sets y to -10, zeroes z and keeps x at 7.
        Assert.Equal(new Vector3(7, -10, 0), huangdi.localPosition);

        // The flag is saved before fix is activated, so GengGaiUI sees it when fix becomes active.
        CQ.SaveGameDic("level24Cleared", 0);
        fix.SetActive(true);
        var action = toggle.GetComponent<ActivationAction>();
        Assert.True(toggle.activeSelf);
        Assert.Equal(new[] { sceneTarget }, action.ActivateGos);
        // The toggle now deactivates itself along with the scene target, so OnComplete hides it.
        Assert.Equal(new[] { toggle, sceneTarget }, action.DeactivateGos);
        action.OnComplete();
        Assert.False(toggle.activeSelf);
        Object.Destroy(fix);
        EngineHost.Step();
        // Once fix is destroyed, the toggle is shown again within one frame.
        Assert.True(toggle.activeSelf);
    }
}
