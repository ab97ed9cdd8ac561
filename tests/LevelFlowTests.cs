
/// <summary>
/// Drives levels through the game's panels and ads. Level prefabs registered with AddLevel are
/// loaded by number under SceneRoot, and the game buttons restart, advance, win and return to the
/// select panel. Each test steps the engine after a load before reading SceneRoot, and checks the
/// ad calls recorded on MainActivity.Current. The tests cover the restart, next and win path, the
/// select page opened by ShowSceneAction, and the level banner with the PinJia rating prompt.
/// </summary>
public class LevelFlowTests : GameSceneTest
{
    // J15: levels load under SceneRoot with "label + level"; restart, next to 30, level nodes, ForceWinScript; ads by round.
    [Fact]
    public void Levels_load_under_the_scene_root_and_the_ads_follow_the_round()
    {
        StartAds();
        LoadGameScene();
        // calls is read again after later steps, and it holds no showInterAD at start.
        var calls = MainActivity.Current.Calls;
        Assert.True(Select.activeSelf);
        Assert.False(Game.activeSelf);
        Assert.DoesNotContain("showInterAD", calls);

        AddLevel(29, l => { Node<CQHideSrtTipBtn>("Hide", null, l); Node<CQBackMenu>("Back", null, l); });
        AddLevel(30, l => Go("Force", l, typeof(ForceWinScript)));
        Lm.LoadLevel(29);
        EngineHost.Step();
        var level = SceneRoot.transform.GetChild(0);
        Assert.Equal("Level29(Clone)", level.name);
        Assert.Equal("Level 29", Game.transform.Find("LevelText").GetChild(0).GetComponent<Text>().text);
        Assert.False(Select.activeSelf);

        // Restart replaces the level with a new clone and records showInterAD.
        Gsm.ResBtn();
        EngineHost.Step();
        Assert.Equal("showInterAD", calls.Last());
        Assert.Equal(1, SceneRoot.transform.childCount);
        Assert.NotSame(level, SceneRoot.transform.GetChild(0));
        level = SceneRoot.transform.GetChild(0);
        Run(level, "Hide");
        Assert.False(Game.activeSelf);
        // Back returns to the select panel and records a second showInterAD.
        Run(level, "Back");
        Assert.True(Select.activeSelf);
        Assert.Equal(2, calls.Count(c => c == "showInterAD"));

        // From level 29, two NextBtn calls end at 30, so the level number does not pass 30.
        Gsm.NextBtn();
        Gsm.NextBtn();
        EngineHost.Step();
        Assert.Equal(30, Lm.nowlevel);
        level = SceneRoot.transform.GetChild(0);
        // Winning empties SceneRoot, shows the Win panel and hides TipBtn. nowlockLevel reads 25
        // afterwards.
        level.Find("Force").GetComponent<ForceWinScript>().WinGame();
        EngineHost.Step();
        Assert.Equal(0, SceneRoot.transform.childCount);
        Assert.True(WinOrDie.activeSelf && WinOrDie.transform.Find("Win").gameObject.activeSelf);
        Assert.False(Game.transform.Find("TipBtn").gameObject.activeSelf);
        Assert.Equal(25, CQ.LoadGameData("nowlockLevel"));
        // Going to the select panel after a win records the full-screen video ad last.
        Gsm.ShowSelectPanel();
        Assert.Equal("showFullScreenVedioAd", calls.Last());
    }

    // J17: ShowSceneAction fills the select page (stars, title); its LoadLevelSceneAction (J15) enters the level.
    [Fact]
    public void Show_scene_fills_the_select_page_and_its_button_enters_the_level()
    {
        GameObject page = null;
        StartAds();
        LoadGameScene(() =>
        {
            // The level button sits under Buttons/Row. The page has star groups of two, three and
            // four stars, and each star has an inactive Lit child.
            Node<ShowSceneAction>("Level8", a => a.Level = 8, Go("Row", Go("Buttons", Select.transform).transform).transform);
            page = Go("Page", Select.transform);
            page.SetActive(false);
            page.AddComponent<SelectPageManager>().Level = Resources.Load<MultiLanguageText>("Materials/MultiMat/Others/第几关");
            for (int n = 2; n <= 4; n++)
            {
                var stars = Go("Stars" + n, page.transform);
                for (int i = 0; i < n; i++) Go("Lit", Go("Star", stars.transform).transform).SetActive(false);
            }
            Node<LoadLevelSceneAction>("Load", null, page.transform);
            Go("Prev", page.transform);
            Go("Next", page.transform);
            Go("Title", page.transform, typeof(Text));
            Go("Locked", page.transform);
        });
        AddLevel(8, l => { });
        // With starislock21 saved, level 8 shows the four-star group with only its second star
        // lit.
        CQ.SaveGameDic("starislock21", 1);

        Run(Select.transform, "Buttons/Row/Level8");
        Assert.True(page.activeSelf);
        Assert.False(page.transform.Find("Stars3").gameObject.activeSelf);
        var stars = page.transform.Find("Stars4");
        Assert.True(stars.gameObject.activeSelf);
        Assert.Equal(new[] { false, true, false, false }, stars.Cast<Transform>().Select(s => s.GetChild(0).gameObject.activeSelf));
        Assert.Equal("Level 8", page.transform.Find("Title").GetComponent<Text>().text);

        Run(page.transform, "Load");
        Assert.Equal(8, Lm.nowlevel);
        Assert.Equal("Level8(Clone)", SceneRoot.transform.GetChild(0).name);
        Assert.False(page.activeSelf);
        // Entering writes LevelNewCheck8 as 0, and the default 1 passed to the read shows the
        // stored value is returned.
        Assert.True(CQ.checkKeyExist("LevelNewCheck8"));
        Assert.Equal(0, CQ.LoadGameData("LevelNewCheck8", 1));
    }

    // J21: the level banner shows the number; leaving level 5 (won, or for another level from the select
    // panel) asks for a rating unless that is done; leaving level 4 for level 5 does not.
    [Fact]
    public void Level_banner_shows_the_number_and_leaving_level_5_asks_for_a_rating()
    {
        StartAds();
        LoadGameScene();
        // Adds the LevelImage/BackImage/Text path the managers fill, plus a second Text at the
        // level root that ends up inactive.
        void Banner(Transform l) { Go("Text", Go("BackImage", Go("LevelImage", l).transform).transform, typeof(Text)); Go("Text", l); }
        foreach (var i in new[] { 4, 5 }) AddLevel(i, l => { l.gameObject.AddComponent<InitLevelDataManager>(); Banner(l); });
        AddLevel(1, l => { l.gameObject.AddComponent<InitTeachLevelDataManager>(); Banner(l); });
        string Shown() => SceneRoot.transform.GetChild(0).Find("LevelImage/BackImage/Text").GetComponent<Text>().text;

        Lm.LoadLevel(5);
        EngineHost.Step();
        Assert.Equal("Level 5", Shown());
        Assert.False(SceneRoot.transform.GetChild(0).Find("Text").gameObject.activeSelf);
        Gsm.Win(0);
        EngineHost.Step();
        Assert.True(PinJia.activeSelf);

        // Leaving level 4 for 5 shows no rating, but leaving 5 for 4 through the select panel
        // does.
        PinJia.SetActive(false);
        Lm.LoadLevel(4);
        EngineHost.Step();
        Gsm.ShowSelectPanel();
        Lm.LoadLevel(5);
        EngineHost.Step();
        Assert.False(PinJia.activeSelf);
        Gsm.ShowSelectPanel();
        Lm.LoadLevel(4);
        EngineHost.Step();
        Assert.True(PinJia.activeSelf);

        PinJia.SetActive(false);
        // After Gsm.PJ.Check(0), a win on level 5 leaves PinJia hidden.
        Gsm.PJ.Check(0);
        Lm.LoadLevel(5);
        EngineHost.Step();
        Gsm.Win(0);
        EngineHost.Step();
        Assert.False(PinJia.activeSelf);

        // Level 1 uses InitTeachLevelDataManager and fills the same banner path.
        Lm.LoadLevel(1);
        EngineHost.Step();
        Assert.Equal("Level 1", Shown());
    }
}
