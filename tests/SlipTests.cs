
/// <summary>
/// With a Tips/3 asset added, the win-or-die panel shows its look-ad button at level 3, and a click
/// opens the tip panel; at level 4, with no asset, both stay hidden. The panel is hidden after
/// setup and reshown after each level change, so every showing sees the level just set.
/// </summary>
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
}
