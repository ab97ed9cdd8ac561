// Scripts that follow another object or fix up UI state, in a loaded scene stepped on the frame loop.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FollowerTests : EngineTest
{
    // The object at the given child indexes below root, with blank siblings before it as the scene has.
    static GameObject At(GameObject root, params int[] path)
    {
        var t = root.transform;
        foreach (var i in path)
        {
            while (t.childCount <= i) new GameObject("_").transform.SetParent(t, false);
            t = t.GetChild(i);
        }
        return t.gameObject;
    }

    // J44: the base shows its sprite 0.1 s after enable and follows its target's x scale with an
    // offset of 1.56 per unit of scale; huangdi is held at zero; MoveGameY mirrors its value; the
    // Image and Text fixes apply on Start; GengGaiUI points the level's toggle at the scene target
    // and shows the toggle again when it goes while level 24 is not cleared.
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
            var target = new GameObject("Body").transform;
            target.localScale = new Vector3(2, 1, 1);
            follower = new GameObject("Base", typeof(SpriteRenderer)).AddComponent<Xiajierxiedde>();
            follower.target = target;
            follower.transform.localPosition = new Vector3(0, -1, 4);
            huangdi = new GameObject("Emperor").AddComponent<RectTransform>();
            new GameObject("Pin").AddComponent<SetHuangDiPosition>().huangdi = huangdi;
            image = new GameObject("Button", typeof(Image)).GetComponent<Image>();
            image.gameObject.AddComponent<SetAlphaHitTestMinimumThreshold>().AlphaHitTestMinimumThreshold = 0.5f;
            text = new GameObject("Label", typeof(Text)).GetComponent<Text>();
            text.gameObject.AddComponent<TextSetHHHHH>();

            toggle = At(new GameObject("UICanvas"), 1, 1, 4, 7);
            toggle.AddComponent<ActivationAction>();
            toggle.SetActive(false);
            sceneTarget = At(new GameObject("SceneCanvas"), 1, 0, 1, 1, 0);
            fix = new GameObject("Fix");
            fix.SetActive(false);
            fix.AddComponent<GengGaiUI>();
        });
        Assert.False(follower.GetComponent<SpriteRenderer>().enabled);
        huangdi.anchoredPosition = new Vector2(30, -40);
        EngineHost.Steps(2);
        Assert.Equal(new Vector3(3.12f, -1, 4), follower.transform.localPosition);
        Assert.Equal(new Vector3(2, 1, 1), follower.transform.localScale);
        Assert.Equal(Vector2.zero, huangdi.anchoredPosition);
        Assert.Equal(0.5f, image.alphaHitTestMinimumThreshold);
        Assert.Equal(("Arial", 50), (text.font.name, text.fontSize));
        Assert.False(follower.GetComponent<SpriteRenderer>().enabled);
        EngineHost.Steps(5);
        Assert.True(follower.GetComponent<SpriteRenderer>().enabled);

        var mover = new GameObject("Mover").AddComponent<moveGameY>();
        mover.ui = huangdi.transform;
        huangdi.localPosition = new Vector3(7, 3, 2);
        mover.MoveGameY(10);
        Assert.Equal(new Vector3(7, -10, 0), huangdi.localPosition);

        CQ.SaveGameDic("level24Cleared", 0);
        fix.SetActive(true);
        var action = toggle.GetComponent<ActivationAction>();
        Assert.True(toggle.activeSelf);
        Assert.Equal(new[] { sceneTarget }, action.ActivateGos);
        Assert.Equal(new[] { toggle, sceneTarget }, action.DeactivateGos);
        action.OnComplete();
        Assert.False(toggle.activeSelf);
        Object.Destroy(fix);
        EngineHost.Step();
        Assert.True(toggle.activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }
}
