
/// <summary>
/// Drives scene scripts that keep state across taps or enables: YwqzGame's tap bar,
/// ZhiZhenRotation's clock with ChangeToNight, and the counters HouziZhangWeiBa, JinDuTiao,
/// TongJiShuZhi and CQRandomActiveGo. Reenable deactivates and reactivates a component's object,
/// adding one OnDisable/OnEnable pair. The scene load counts as the first enable, so the loops stop
/// one short of the acting count. Time runs at 60 steps a second, as 5 * 60 for 5 s shows.
/// </summary>
public class MiniGameTests : GameSceneTest
{
    static void Reenable(Component c)
    {
        c.gameObject.SetActive(false);
        c.gameObject.SetActive(true);
    }

    // J41: a tap fills 0.2 and locks for 0.5 s; a full bar drains over 5 s until the target shows, then it ends the game.
    [Fact]
    public void Tap_bar_locks_drains_and_ends_once_the_target_shows()
    {
        YwqzGame game = null;
        LoadScene(() =>
        {
            game = Make<YwqzGame>("Ywqz");
            (game.sl, game.target, game.g1) = (Make<Slider>("Bar"), Marker("Target"), Go("Idle"));
            (game.g2, game.g3, game.g4, game.g5, game.nextgo) = (Marker("Tap"), Marker("Tired"), Marker("Ready"), Marker("Done"), Marker("Next"));
        });
        EngineHost.Step();
        // The second tap falls within the 0.5 s lock, so only one 0.2 fill counts.
        game.ClickBtn();
        game.ClickBtn();
        Assert.Equal(0.2f, game.sl.value, 3);
        Assert.True(game.g2.activeSelf && !game.g1.activeSelf);
        // 31 steps outlast the lock, and the idle picture returns.
        EngineHost.Steps(31);
        Assert.True(game.iscan && game.g1.activeSelf && !game.g2.activeSelf);

        int taps = 1;
        // taps starts at 1 for the fill above and counts until g3 shows. Seven taps reach it, and
        // the bar locks.
        for (; !game.g3.activeSelf && taps < 20; taps++) { game.ClickBtn(); EngineHost.Steps(31); }
        Assert.Equal(7, taps);
        Assert.False(game.iscan);
        // Five seconds of steps drain jdv to 0 and unlock the bar.
        EngineHost.Steps(5 * 60);
        Assert.True(game.iscan && game.g1.activeSelf && !game.g3.activeSelf);
        Assert.Equal(0f, game.jdv);

        // With target shown, a tap leaves jdv at 0 and shows g4 instead of g2. Seven taps then end
        // the game with g5 and nextgo shown.
        game.target.SetActive(true);
        game.ClickBtn();
        EngineHost.Step();
        Assert.Equal(0f, game.jdv);
        Assert.True(game.g4.activeSelf && !game.g2.activeSelf);
        for (taps = 0; !game.isOver && taps < 20; taps++) { game.ClickBtn(); EngineHost.Steps(31); }
        Assert.Equal(7, taps);
        Assert.True(game.g5.activeSelf && game.nextgo.activeSelf);
        // Once over, a further tap and a second of steps leave the bar full.
        game.ClickBtn();
        EngineHost.Steps(60);
        Assert.Equal(1f, game.sl.value);
    }

    // J42: each enable turns the hand 100 degrees; the eighth turns the scene to night, then ChangeToNight's sprites.
    [Fact]
    public void Clock_turns_to_night_on_the_eighth_enable()
    {
        ZhiZhenRotation clock = null;
        ChangeToNight night = null;
        var sprites = Enumerable.Range(0, 8).Select(i => new Sprite { name = "night" + i }).ToArray();
        LoadScene(() =>
        {
            clock = Make<ZhiZhenRotation>("Clock");
            clock.ZhiZhen = Make<RectTransform>("Hand");
            (clock.TianKong, clock.Yun1, clock.Yun2, clock.YuanJing) = (Make<Image>("Sky"), Make<Image>("Cloud1"), Make<Image>("Cloud2"), Make<Image>("Far"));
            (clock.WanShang_TianKong, clock.WanShang_Yun1, clock.WanShang_Yun2, clock.WanShang_YuanJing) = (sprites[0], sprites[1], sprites[2], sprites[3]);
            (clock.MuQin, clock.ClickMom, clock.ClickDoorLose, clock.Chairs, clock.Armrest) = (Go("Mom"), Go("ClickMom"), Go("ClickDoor"), Go("Chairs"), Go("Armrest"));
            (clock.DianMen, clock.DengLong, clock.Mengban) = (Marker("Door"), Marker("Lantern"), Marker("Mask"));
            night = Marker("Night").AddComponent<ChangeToNight>();
            (night.beiJing, night.yuanJing, night.yun1, night.yun2) = (clock.TianKong, clock.YuanJing, clock.Yun1, clock.Yun2);
            (night.beijing_yejian, night.yuanJing_yejian, night.yun1_yejian, night.yun2_yejian) = (sprites[4], sprites[5], sprites[6], sprites[7]);
            night.mengBan = Marker("NightMask");
        });
        // Six reenables after the load make seven enables, still before night.
        for (int i = 1; i < 7; i++) Reenable(clock);
        Assert.True(clock.MuQin.activeSelf && !clock.Mengban.activeSelf && clock.TianKong.sprite == null);
        Reenable(clock);
        // Eight turns of 100 degrees give 800, and 800 % 360 is 80.
        Assert.Equal(80f, clock.ZhiZhen.localEulerAngles.z % 360f);
        Assert.Equal(sprites.Take(4), new[] { clock.TianKong, clock.Yun1, clock.Yun2, clock.YuanJing }.Select(i => i.sprite));
        Assert.True(clock.Mengban.activeSelf && clock.DianMen.activeSelf && clock.DengLong.activeSelf);
        Assert.False(clock.MuQin.activeSelf || clock.ClickMom.activeSelf || clock.ClickDoorLose.activeSelf || clock.Chairs.activeSelf || clock.Armrest.activeSelf);
        // A ninth enable leaves the hand at 80, so it no longer turns after night.
        Reenable(clock);
        Assert.Equal(80f, clock.ZhiZhen.localEulerAngles.z % 360f);

        // Enabling ChangeToNight puts its own four sprites on the same images and shows mengBan.
        night.gameObject.SetActive(true);
        Assert.Equal(sprites.Skip(4), new[] { clock.TianKong, clock.YuanJing, clock.Yun1, clock.Yun2 }.Select(i => i.sprite));
        Assert.True(night.mengBan.activeSelf);
    }

    // J43: tail, progress bar and counter act on their last enable; the random activator picks one in three.
    [Fact]
    public void Counters_act_on_their_last_enable()
    {
        HouziZhangWeiBa tail = null;
        JinDuTiao bar = null;
        TongJiShuZhi counter = null;
        CQRandomActiveGo random = null;
        GameObject reward = Marker("Reward");
        LoadScene(() =>
        {
            (tail = Make<HouziZhangWeiBa>("Monkey")).WeiBa = Make<RectTransform>("Tail");
            tail.DianjiWeiBa = Marker("ClickTail");
            (bar = Make<JinDuTiao>("Progress")).jd = Make<Image>("Fill");
            (bar.jd.fillAmount, bar.afterthing) = (0, Marker("Full"));
            (counter = Make<TongJiShuZhi>("Count")).tt = Make<Text>("Label");
            (counter.afterthing, counter.endThing) = (Marker("After"), Marker("End"));
            counter.endThing.AddComponent<ActivationAction>().ActivateGos.Add(reward);
            random = Marker("Random").AddComponent<CQRandomActiveGo>();
            random.gos = new[] { Marker("A"), Marker("B"), Marker("C") };
        });
        // The load plus three reenables makes four enables: the tail sits at y -200 and
        // DianjiWeiBa is hidden. The fifth shows it, and the tail stays put.
        for (int i = 1; i < 4; i++) Reenable(tail);
        Assert.Equal(-200f, tail.WeiBa.anchoredPosition.y);
        Assert.False(tail.DianjiWeiBa.activeSelf);
        Reenable(tail);
        Assert.True(tail.DianjiWeiBa.activeSelf && tail.WeiBa.anchoredPosition.y == -200);

        // The bar acts on its tenth enable. The counter acts on its sixth, reading 6/6, and
        // endThing's ActivationAction shows reward.
        for (int i = 1; i < 9; i++) Reenable(bar);
        Assert.False(bar.afterthing.activeSelf);
        Reenable(bar);
        Assert.True(bar.afterthing.activeSelf);

        for (int i = 1; i < 5; i++) Reenable(counter);
        Assert.False(counter.endThing.activeSelf);
        Reenable(counter);
        Assert.Equal("6/6", counter.tt.text);
        Assert.True(counter.afterthing.activeSelf && counter.endThing.activeSelf && reward.activeSelf);

        // Each round counts and hides whatever was activated. The ranges expect about 200
        // activations in 600 enables, near 67 per object, with room for chance.
        var picked = new int[3];
        for (int i = 0; i < 600; i++)
        {
            Reenable(random);
            for (int k = 0; k < 3; k++)
                if (random.gos[k].activeSelf) { picked[k]++; random.gos[k].SetActive(false); }
        }
        Assert.All(picked, n => Assert.InRange(n, 30, 120));
        Assert.InRange(picked.Sum(), 140, 260);
    }
}
