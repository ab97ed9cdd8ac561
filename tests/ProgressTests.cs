
/// <summary>
/// Tests level progress: the level buttons' locked, open, cleared and new marks, and what CQWin and
/// CQDie save and show. Play loads a level and returns the level root's first child, where Run
/// finds named nodes, and Playing checks whether any AudioSource is playing a given clip of
/// Sound.acs. Progress is set up and read back through CQ.SaveGameDic and CQ.LoadGameData with the
/// keys nowlockLevel, starislockN, endislockN and LevelNewCheckN.
/// </summary>
public class ProgressTests : GameSceneTest
{
    /// <summary>
    /// One step after loading so the level instance exists before its first child is taken.
    /// </summary>
    Transform Play(int level)
    {
        Lm.LoadLevel(level);
        EngineHost.Step();
        return SceneRoot.transform.GetChild(0);
    }

    bool Playing(int clip) => Sound.GetComponents<AudioSource>().Any(s => s.isPlaying && s.clip == Sound.acs[clip]);

    // J18: CQLevelUnLock on enable: locked, open, cleared (all stars), new; unlock-all opens 25 with its image.
    [Fact]
    public void Level_buttons_show_locked_open_cleared_and_new()
    {
        Go("CQ").AddComponent<CQ>();
        var image25 = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        // One button per level in start..end, each with four mark children; mark 1 tracks locked,
        // mark 2 cleared and mark 3 new.
        CQLevelUnLock Group(int start, int end)
        {
            var g = Marker("Levels" + start);
            for (int i = start; i <= end; i++)
            {
                var button = Go("Level" + i, g.transform, typeof(Image));
                for (int c = 0; c < 4; c++) Go("Mark" + c, button.transform);
            }
            var u = g.AddComponent<CQLevelUnLock>();
            u.start = start; u.end = end; u.endLevel = 25; u.Level25UnlockImage = image25;
            return u;
        }
        bool Mark(CQLevelUnLock g, int i, int c) => g.transform.GetChild(i).GetChild(c).gameObject.activeSelf;
        Image Button(CQLevelUnLock g, int i) => g.transform.GetChild(i).GetComponent<Image>();
        var first = Group(1, 4);
        var last = Group(21, 25);

        first.gameObject.SetActive(true);
        // Enabling with no save creates the nowlockLevel key; level 1 is then open and level 2
        // locked.
        Assert.True(CQ.checkKeyExist("nowlockLevel"));
        Assert.True(Button(first, 0).raycastTarget && !Mark(first, 0, 1));
        Assert.False(Button(first, 1).raycastTarget);
        Assert.True(Mark(first, 1, 1));

        // nowlockLevel 2, stars 0-3, and new flags for levels 2 and 3.
        CQ.SaveGameDic("nowlockLevel", 2);
        foreach (var star in new[] { 0, 1, 2, 3 }) CQ.SaveGameDic("starislock" + star, 1);
        CQ.SaveGameDic("LevelNewCheck2", 1);
        CQ.SaveGameDic("LevelNewCheck3", 1);
        first.gameObject.SetActive(false);
        first.gameObject.SetActive(true);
        // Only level 1 shows mark 2, and levels 2 and 3 show mark 3 from their flags.
        Assert.Equal(new[] { true, false, false, false }, Enumerable.Range(0, 4).Select(i => Mark(first, i, 2)));
        Assert.Equal(new[] { false, true, true, false }, Enumerable.Range(0, 4).Select(i => Mark(first, i, 3)));
        Assert.True(Button(first, 2).raycastTarget);
        // Level 3 is clickable, while level 4 stays tinted grey at 0.7.
        Assert.Equal(new Color(0.7f, 0.7f, 0.7f, 1), Button(first, 3).color);

        var unlockAll = Go("UnlockAll").AddComponent<UnLockAllLevel>();
        unlockAll.SelectRoot = last.gameObject;
        // Opens every button under SelectRoot, and level 25 gets Level25UnlockImage.
        unlockAll.OnLockAllLevel();
        Assert.True(Button(last, 3).raycastTarget && !Mark(last, 3, 1) && Button(last, 4).raycastTarget);
        Assert.Same(image25, Button(last, 4).sprite);

        // At nowlockLevel 25 all four show mark 2 and none mark 3, though levels 2 and 3 keep
        // their new flags.
        CQ.SaveGameDic("nowlockLevel", 25);
        first.gameObject.SetActive(false);
        first.gameObject.SetActive(true);
        Assert.True(Enumerable.Range(0, 4).All(i => Button(first, i).raycastTarget && Mark(first, i, 2) && !Mark(first, i, 3)));
    }

    // J19: CQWin: sound, ending and star saved, win screen; first clear unlocks (0 -> 3, +1, 24 only with all stars); held.
    [Fact]
    public void Win_saves_the_star_and_the_first_clear_unlocks()
    {
        StartAds();
        LoadGameScene();
        foreach (var n in new[] { 1, 5, 23, 24 })
            AddLevel(n, l =>
            {
                // Ending index 7 and star index equal to the level number.
                Node<CQWin>("Win", w => (w.tujianIndex, w.starIndex) = (7, n), l);
                Node<CQDuSeDieOrWin>("Hold", h => h.isOn = true, l);
                Node<CQDuSeDieOrWin>("Free", null, l);
            });

        // First win: nowlockLevel goes from 0 to 3 and levels 2-4 are flagged new.
        var level = Play(1);
        Run(level, "Win");
        Assert.True(Playing(2));
        Assert.False(Bag.gameObject.activeSelf);
        Assert.True(WinOrDie.transform.Find("Win").gameObject.activeSelf);
        Assert.Equal(1, CQ.LoadGameData("endislock7"));
        Assert.Equal(1, CQ.LoadGameData("starislock1"));
        Assert.Equal(3, CQ.LoadGameData("nowlockLevel"));
        Assert.True(new[] { 2, 3, 4 }.All(n => CQ.LoadGameData("LevelNewCheck" + n) == 1));
        // A repeat win on level 1 leaves nowlockLevel at 3.
        Run(Play(1), "Win");
        Assert.Equal(3, CQ.LoadGameData("nowlockLevel"));

        CQ.SaveGameDic("nowlockLevel", 5);
        // From 5 the win adds one and flags level 7 new.
        Run(Play(5), "Win");
        Assert.Equal(6, CQ.LoadGameData("nowlockLevel"));
        Assert.Equal(1, CQ.LoadGameData("LevelNewCheck7"));

        CQ.SaveGameDic("nowlockLevel", 23);
        // At 23 without every star the win unlocks nothing.
        Run(Play(23), "Win");
        Assert.Equal(23, CQ.LoadGameData("nowlockLevel"));
        for (int i = 0; i <= 66; i++) CQ.SaveGameDic("starislock" + i, 1);
        level = Play(24);
        // The hold keeps the win screen hidden until Free runs.
        Run(level, "Hold");
        Run(level, "Win");
        Assert.False(WinOrDie.activeSelf);
        Run(level, "Free");
        Assert.True(WinOrDie.activeSelf);
        Assert.Equal(24, CQ.LoadGameData("nowlockLevel"));
        Assert.Equal(1, CQ.LoadGameData("LevelNewCheck25"));
    }

    // J20: CQDie: sound, ending saved, die screen fades in; at 23 with all stars 24 opens; CQduseNode waits behind a hold.
    [Fact]
    public void Die_saves_the_star_and_waits_behind_a_hold()
    {
        StartAds();
        LoadGameScene();
        AddLevel(9, l =>
        {
            // Star index 66 is left unset below, so this node's own star completes the set.
            var die = Node<CQDie>("Die", d => (d.tujianIndex, d.starIndex) = (3, 66), l);
            Node<CQDuSeDieOrWin>("Hold", h => h.isOn = true, l);
            Node<CQDuSeDieOrWin>("Free", null, l);
            Node<CQduseNode>("Gate", g => g.ActionAfterFinish = die, l);
        });
        CQ.SaveGameDic("nowlockLevel", 23);
        for (int i = 0; i < 66; i++) CQ.SaveGameDic("starislock" + i, 1);

        var level = Play(9);
        Run(level, "Hold");
        // The gate's ActionAfterFinish is die, but with the hold on no screen appears yet.
        Run(level, "Gate");
        Assert.False(WinOrDie.activeSelf);
        Run(level, "Free");
        EngineHost.Steps(3);
        Assert.True(Playing(3));
        Assert.False(Bag.gameObject.activeSelf);
        Assert.True(WinOrDie.transform.Find("Die").gameObject.activeSelf);
        Assert.False(WinOrDie.transform.Find("Win").gameObject.activeSelf);
        Assert.Equal(1, CQ.LoadGameData("endislock3"));
        Assert.Equal(24, CQ.LoadGameData("nowlockLevel"));
        Assert.Equal(1, CQ.LoadGameData("LevelNewCheck25"));
        var fade = WinOrDie.transform.Find("Die").GetComponent<CanvasGroup>();
        // The die screen starts mostly transparent and reaches alpha 1 within 70 steps.
        Assert.True(fade.alpha < 0.5f);
        EngineHost.Steps(70);
        Assert.Equal(1, fade.alpha, 3);
    }
}
