// Progress: the level buttons (J18), winning (J19) and failing (J20) a level of the game scene.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ProgressTests : LevelSceneTest
{
    // A level's item bar as the level prefab holds it: BagCon beside its page mover.
    static void Bag(Transform l)
    {
        var move = Go("MoveCon", l).AddComponent<GameMoveCon>();
        move.gameRoot = Go("Pages", l).transform;
        move.leftBtn = Go("Left", l);
        move.rightBtn = Go("Right", l);
        move.nc = new NodeController[3];
        var bag = Go("Bag", l).AddComponent<BagCon>();
        bag.bagRoot = Go("Items", bag.transform).transform;
        foreach (var n in new[] { "i1", "i2", "i3", "i4", "i5" }) Go(n, bag.bagRoot);
        bag.moveConRoot = move.gameObject;
        bag.Bag = bag.gameObject;
    }

    Transform Play(int level)
    {
        Lm.LoadLevel(level);
        EngineHost.Step();
        return SceneRoot.transform.GetChild(0);
    }

    bool Playing(int clip) => Sound.GetComponents<AudioSource>().Any(s => s.isPlaying && s.clip == Sound.acs[clip]);

    // J18: CQLevelUnLock on enable: a first run saves progress 0; levels up to the progress are open (all stars, or the
    // new mark first), the next one open, later ones grey and locked; the end level opens only as the next one, with
    // level 25's image; progress 25 opens every level.
    [Fact]
    public void Level_buttons_show_locked_open_cleared_and_new()
    {
        new GameObject("CQ").AddComponent<CQ>();
        var image25 = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        CQLevelUnLock Group(int start, int end)
        {
            var g = new GameObject("Levels" + start);
            g.SetActive(false);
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
        Assert.True(CQ.checkKeyExist("nowlockLevel"));
        Assert.True(Button(first, 0).raycastTarget && !Mark(first, 0, 1));
        Assert.False(Button(first, 1).raycastTarget);
        Assert.True(Mark(first, 1, 1));

        CQ.SaveGameDic("nowlockLevel", 2);
        foreach (var star in new[] { 0, 1, 2, 3 }) CQ.SaveGameDic("starislock" + star, 1);
        CQ.SaveGameDic("LevelNewCheck2", 1);
        CQ.SaveGameDic("LevelNewCheck3", 1);
        first.gameObject.SetActive(false);
        first.gameObject.SetActive(true);
        Assert.Equal(new[] { true, false, false, false }, Enumerable.Range(0, 4).Select(i => Mark(first, i, 2)));
        Assert.Equal(new[] { false, true, true, false }, Enumerable.Range(0, 4).Select(i => Mark(first, i, 3)));
        Assert.True(Button(first, 2).raycastTarget);
        Assert.Equal(new Color(0.7f, 0.7f, 0.7f, 1), Button(first, 3).color);

        CQ.SaveGameDic("nowlockLevel", 24);
        last.gameObject.SetActive(true);
        Assert.True(Button(last, 4).raycastTarget);
        Assert.Same(image25, Button(last, 4).sprite);

        CQ.SaveGameDic("nowlockLevel", 25);
        first.gameObject.SetActive(false);
        first.gameObject.SetActive(true);
        Assert.True(Enumerable.Range(0, 4).All(i => Button(first, i).raycastTarget && Mark(first, i, 2) && !Mark(first, i, 3)));
        Assert.Empty(EngineHost.Exceptions);
    }

    // J19: CQWin plays the win sound, saves ending and star, hides the bar and shows the win screen; the first clear
    // from a fresh save opens 2-4, a later first clear the next level (marked new), a replay nothing; at 23, level 25
    // waits for all stars; while CQDuSeDieOrWin holds, the win waits and comes once released.
    [Fact]
    public void Win_saves_the_star_and_the_first_clear_unlocks()
    {
        LoadGameScene();
        foreach (var n in new[] { 1, 5, 23, 24 })
            AddLevel(n, l =>
            {
                Bag(l);
                var win = Node<CQWin>("Win", l);
                win.tujianIndex = 7;
                win.starIndex = n;
                Node<CQDuSeDieOrWin>("Hold", l).isOn = true;
                Node<CQDuSeDieOrWin>("Free", l);
            });

        var level = Play(1);
        var bar = level.Find("Bag").gameObject;
        Run(level, "Win");
        Assert.True(Playing(2));
        Assert.False(bar.activeSelf);
        Assert.True(WinOrDie.transform.Find("Win").gameObject.activeSelf);
        Assert.Equal(1, CQ.LoadGameData("endislock7"));
        Assert.Equal(1, CQ.LoadGameData("starislock1"));
        Assert.Equal(3, CQ.LoadGameData("nowlockLevel"));
        Assert.True(new[] { 2, 3, 4 }.All(n => CQ.LoadGameData("LevelNewCheck" + n) == 1));
        Run(Play(1), "Win");
        Assert.Equal(3, CQ.LoadGameData("nowlockLevel"));

        CQ.SaveGameDic("nowlockLevel", 5);
        Run(Play(5), "Win");
        Assert.Equal(6, CQ.LoadGameData("nowlockLevel"));
        Assert.Equal(1, CQ.LoadGameData("LevelNewCheck7"));

        CQ.SaveGameDic("nowlockLevel", 23);
        Run(Play(23), "Win");
        Assert.Equal(23, CQ.LoadGameData("nowlockLevel"));
        for (int i = 0; i <= 66; i++) CQ.SaveGameDic("starislock" + i, 1);
        level = Play(24);
        Run(level, "Hold");
        Run(level, "Win");
        Assert.False(WinOrDie.activeSelf);
        Run(level, "Free");
        Assert.True(WinOrDie.activeSelf);
        Assert.Equal(24, CQ.LoadGameData("nowlockLevel"));
        Assert.Equal(1, CQ.LoadGameData("LevelNewCheck25"));
        Assert.Empty(EngineHost.Exceptions);
    }

    // J20: CQDie plays the fail sound, saves ending and star, marks level 25 new, hides the bar and fades the die
    // screen in; at 23 with all stars it opens 24; CQduseNode holds the node after it while CQDuSeDieOrWin holds.
    [Fact]
    public void Die_saves_the_star_and_waits_behind_a_hold()
    {
        LoadGameScene();
        AddLevel(9, l =>
        {
            Bag(l);
            var die = Node<CQDie>("Die", l);
            die.tujianIndex = 3;
            die.starIndex = 66;
            Node<CQDuSeDieOrWin>("Hold", l).isOn = true;
            Node<CQDuSeDieOrWin>("Free", l);
            Node<CQduseNode>("Gate", l).ActionAfterFinish = die.GetComponent<NodeController>();
        });
        CQ.SaveGameDic("nowlockLevel", 23);
        for (int i = 0; i < 66; i++) CQ.SaveGameDic("starislock" + i, 1);

        var level = Play(9);
        var bar = level.Find("Bag").gameObject;
        Run(level, "Hold");
        Run(level, "Gate");
        Assert.False(WinOrDie.activeSelf);
        Run(level, "Free");
        EngineHost.Steps(3);
        Assert.True(Playing(3));
        Assert.False(bar.activeSelf);
        Assert.True(WinOrDie.transform.Find("Die").gameObject.activeSelf);
        Assert.False(WinOrDie.transform.Find("Win").gameObject.activeSelf);
        Assert.Equal(1, CQ.LoadGameData("endislock3"));
        Assert.Equal(24, CQ.LoadGameData("nowlockLevel"));
        Assert.Equal(1, CQ.LoadGameData("LevelNewCheck25"));
        var fade = WinOrDie.transform.Find("Die").GetComponent<CanvasGroup>();
        Assert.True(fade.alpha < 0.5f);
        EngineHost.Steps(70);
        Assert.Equal(1, fade.alpha, 3);
        Assert.Empty(EngineHost.Exceptions);
    }
}
