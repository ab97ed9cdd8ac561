// Single components mended in place: the win/die panel's look-ad button, the sound node, the unlock-all
// button and the interstitial node.
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static FlowActionTests;

public class SlipTests : EngineTest
{
    static GameObject Child(string name, GameObject parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    // J22: the win or death panel shows the look-ad button only when Tips/{level} exists; the button
    // opens the tip panel.
    [Fact]
    public void Look_ad_button_shows_only_for_a_level_with_tips()
    {
        Resources.Add("Tips/3", ScriptableObject.CreateInstance<TipInfo>());
        CQWinOrDiePanel panel = null;
        LoadGameScene(() =>
        {
            panel = new GameObject("WinOrDiePanel").AddComponent<CQWinOrDiePanel>();
            (panel.LookADButton, panel.TipPanel) = (Child("LookAD", panel.gameObject), Child("TipPanel", panel.gameObject));
            panel.gameObject.SetActive(false);
        });
        var lm = Object.FindObjectOfType<Zenject.SceneContext>().Container.Resolve<LevelManager>();
        lm.nowlevel = 3;
        panel.gameObject.SetActive(true);
        Assert.Equal((true, false), (panel.LookADButton.activeSelf, panel.TipPanel.activeSelf));
        panel.OnLookADButtonClicked();
        Assert.True(panel.TipPanel.activeSelf);

        panel.gameObject.SetActive(false);
        lm.nowlevel = 4;
        panel.gameObject.SetActive(true);
        Assert.Equal((false, false), (panel.LookADButton.activeSelf, panel.TipPanel.activeSelf));
    }

    // J14: CQPlayAudioClip plays its clip when its node runs.
    [Fact]
    public void Sound_node_plays_its_clip()
    {
        var clip = AudioClip.Create("door", 44100, 1, 44100, false);
        NodeController node = null;
        RunProject();
        LoadScene(() => node = Node<CQPlayAudioClip>("Door", a => a.ac = clip));
        EngineHost.Step();
        Run(node);
        var source = node.GetComponent<AudioSource>();
        Assert.Same(clip, source.clip);
        Assert.True(source.isPlaying);
    }

    // J18: the unlock-all button saves level 24 as cleared through CQ and redraws the select page.
    [Fact]
    public void Unlock_all_button_opens_the_levels_through_the_save_dictionary()
    {
        UnLockAllLevel button = null;
        Transform levels = null;
        RunProject();
        LoadScene(() =>
        {
            var cq = new GameObject("CQ").AddComponent<CQ>();
            cq.itemts = cq.endts = new TextAsset("0");
            button = new GameObject("UnlockAll").AddComponent<UnLockAllLevel>();
            button.SelectRoot = new GameObject("SelectRoot");
            var group = Child("Levels23to24", button.SelectRoot).AddComponent<CQLevelUnLock>();
            (group.start, group.end, group.endLevel, levels) = (23, 24, 25, group.transform);
            foreach (var level in new[] { "23", "24" })
            {
                var slot = Child(level, group.gameObject);
                slot.AddComponent<Image>();
                foreach (var part in new[] { "Number", "Lock", "AllStars", "New" }) Child(part, slot);
            }
        });
        EngineHost.Step();
        Assert.True(levels.GetChild(1).GetChild(1).gameObject.activeSelf);

        button.OnLockAllLevel();
        Assert.Equal(24, CQ.LoadGameData("nowlockLevel"));
        foreach (Transform level in levels)
        {
            Assert.True(level.GetComponent<Image>().raycastTarget);
            Assert.False(level.GetChild(1).gameObject.activeSelf);
        }
    }

    // J29: ADTestShower shows an interstitial through AdvertismentManager, then finishes.
    [Fact]
    public void Interstitial_node_shows_the_interstitial()
    {
        MainActivity.Current = new MainActivity();
        NodeController node = null;
        RunProject();
        LoadScene(() =>
        {
            new GameObject("Advertisment").AddComponent<AdvertismentManager>();
            node = Node<ADTestShower>("ShowAd", a => { });
        });
        EngineHost.Step();
        Run(node);
        Assert.Contains("showInterAD", MainActivity.Current.Calls);
        Assert.False(node.IsActing);
    }
}
