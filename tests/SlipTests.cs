
public class SlipTests : GameSceneTest
{
    // J22: the look-ad button shows only when Tips/{level} exists; it opens the tip panel.
    [Fact]
    public void Look_ad_button_shows_only_for_a_level_with_tips()
    {
        Resources.Add("Tips/3", ScriptableObject.CreateInstance<TipInfo>());
        CQWinOrDiePanel panel = null;
        LoadGameScene(() =>
        {
            panel = Go("WinOrDiePanel").AddComponent<CQWinOrDiePanel>();
            (panel.LookADButton, panel.TipPanel) = (Go("LookAD", panel.transform), Go("TipPanel", panel.transform));
            panel.gameObject.SetActive(false);
        });
        Lm.nowlevel = 3;
        panel.gameObject.SetActive(true);
        Assert.Equal((true, false), (panel.LookADButton.activeSelf, panel.TipPanel.activeSelf));
        panel.OnLookADButtonClicked();
        Assert.True(panel.TipPanel.activeSelf);

        panel.gameObject.SetActive(false);
        Lm.nowlevel = 4;
        panel.gameObject.SetActive(true);
        Assert.Equal((false, false), (panel.LookADButton.activeSelf, panel.TipPanel.activeSelf));
    }

    // J14: CQPlayAudioClip plays its clip when its node runs.
    [Fact]
    public void Sound_node_plays_its_clip()
    {
        var clip = Clip("door");
        NodeController node = null;
        LoadGameScene(() => node = Node<CQPlayAudioClip>("Door", a => a.ac = clip));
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
        LoadGameScene(() =>
        {
            button = Make<UnLockAllLevel>("UnlockAll");
            button.SelectRoot = Go("SelectRoot");
            var group = Make<CQLevelUnLock>("Levels23to24", button.SelectRoot.transform);
            (group.start, group.end, group.endLevel, levels) = (23, 24, 25, group.transform);
            foreach (var level in new[] { "23", "24" })
            {
                var slot = Go(level, group.transform, typeof(Image));
                foreach (var part in new[] { "Number", "Lock", "AllStars", "New" }) Go(part, slot.transform);
            }
        });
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
        StartAds();
        LoadGameScene(() => node = Node<ADTestShower>("ShowAd"));
        Run(node);
        Assert.Contains("showInterAD", MainActivity.Current.Calls);
        Assert.False(node.IsActing);
    }
}
