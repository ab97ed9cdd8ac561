// Tap bar, clock and counter scripts in a loaded scene, stepped on the frame loop; the counters run on
// their own OnEnable, so the tests switch their objects off and on as the level's actions do.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MiniGameTests : EngineTest
{
    static GameObject Go(string name, bool active = true)
    {
        var g = new GameObject(name);
        g.SetActive(active);
        return g;
    }

    static void Reenable(Component c)
    {
        c.gameObject.SetActive(false);
        c.gameObject.SetActive(true);
    }

    // J41: a tap fills 0.2 and locks taps for the 0.5 s animation while the bar drains; a full bar
    // without the target drains back over 5 s; with the target shown the bar is reset once, and
    // filling it then ends the game.
    [Fact]
    public void Tap_bar_locks_drains_and_ends_once_the_target_shows()
    {
        YwqzGame game = null;
        LoadScene(() =>
        {
            game = Go("Ywqz").AddComponent<YwqzGame>();
            game.sl = Go("Bar").AddComponent<Slider>();
            game.target = Go("Target", false);
            game.g1 = Go("Idle");
            (game.g2, game.g3, game.g4, game.g5, game.nextgo) = (Go("Tap", false), Go("Tired", false), Go("Ready", false), Go("Done", false), Go("Next", false));
        });
        EngineHost.Step();
        game.ClickBtn();
        game.ClickBtn();
        Assert.Equal(0.2f, game.sl.value, 3);
        Assert.True(game.g2.activeSelf && !game.g1.activeSelf);
        EngineHost.Steps(31);
        Assert.True(game.iscan && game.g1.activeSelf && !game.g2.activeSelf);

        int taps = 1;
        for (; !game.g3.activeSelf && taps < 20; taps++) { game.ClickBtn(); EngineHost.Steps(31); }
        Assert.Equal(7, taps);
        Assert.False(game.iscan);
        EngineHost.Steps(5 * 60);
        Assert.True(game.iscan && game.g1.activeSelf && !game.g3.activeSelf);
        Assert.Equal(0f, game.jdv);

        game.target.SetActive(true);
        game.ClickBtn();
        EngineHost.Step();
        Assert.Equal(0f, game.jdv);
        Assert.True(game.g4.activeSelf && !game.g2.activeSelf);
        for (taps = 0; !game.isOver && taps < 20; taps++) { game.ClickBtn(); EngineHost.Steps(31); }
        Assert.Equal(7, taps);
        Assert.True(game.g5.activeSelf && game.nextgo.activeSelf);
        game.ClickBtn();
        EngineHost.Steps(60);
        Assert.Equal(1f, game.sl.value);
        Assert.Empty(EngineHost.Exceptions);
    }

    // J42: every enable turns the hand 100 degrees; the eighth turns the scene to night and later
    // enables do nothing; ChangeToNight swaps to the night sprites when it is shown.
    [Fact]
    public void Clock_turns_to_night_on_the_eighth_enable()
    {
        ZhiZhenRotation clock = null;
        ChangeToNight night = null;
        var sprites = Enumerable.Range(0, 8).Select(i => new Sprite { name = "night" + i }).ToArray();
        LoadScene(() =>
        {
            clock = Go("Clock").AddComponent<ZhiZhenRotation>();
            clock.ZhiZhen = Go("Hand").AddComponent<RectTransform>();
            (clock.TianKong, clock.Yun1, clock.Yun2, clock.YuanJing) = (Go("Sky").AddComponent<Image>(), Go("Cloud1").AddComponent<Image>(), Go("Cloud2").AddComponent<Image>(), Go("Far").AddComponent<Image>());
            (clock.WanShang_TianKong, clock.WanShang_Yun1, clock.WanShang_Yun2, clock.WanShang_YuanJing) = (sprites[0], sprites[1], sprites[2], sprites[3]);
            (clock.MuQin, clock.ClickMom, clock.ClickDoorLose, clock.Chairs, clock.Armrest) = (Go("Mom"), Go("ClickMom"), Go("ClickDoor"), Go("Chairs"), Go("Armrest"));
            (clock.DianMen, clock.DengLong, clock.Mengban) = (Go("Door", false), Go("Lantern", false), Go("Mask", false));

            night = Go("Night", false).AddComponent<ChangeToNight>();
            (night.beiJing, night.yuanJing, night.yun1, night.yun2) = (clock.TianKong, clock.YuanJing, clock.Yun1, clock.Yun2);
            (night.beijing_yejian, night.yuanJing_yejian, night.yun1_yejian, night.yun2_yejian) = (sprites[4], sprites[5], sprites[6], sprites[7]);
            night.mengBan = Go("NightMask", false);
        });
        for (int i = 1; i < 7; i++) Reenable(clock);
        Assert.Equal(340f, clock.ZhiZhen.localEulerAngles.z % 360f);
        Assert.True(clock.MuQin.activeSelf && !clock.Mengban.activeSelf && clock.TianKong.sprite == null);

        Reenable(clock);
        Assert.Equal(80f, clock.ZhiZhen.localEulerAngles.z % 360f);
        Assert.Equal(sprites.Take(4), new[] { clock.TianKong, clock.Yun1, clock.Yun2, clock.YuanJing }.Select(i => i.sprite));
        Assert.True(clock.Mengban.activeSelf && clock.DianMen.activeSelf && clock.DengLong.activeSelf);
        Assert.False(clock.MuQin.activeSelf || clock.ClickMom.activeSelf || clock.ClickDoorLose.activeSelf || clock.Chairs.activeSelf || clock.Armrest.activeSelf);
        Reenable(clock);
        Assert.Equal(80f, clock.ZhiZhen.localEulerAngles.z % 360f);

        night.gameObject.SetActive(true);
        Assert.Equal(new[] { sprites[4], sprites[5], sprites[6], sprites[7] }, new[] { clock.TianKong, clock.YuanJing, clock.Yun1, clock.Yun2 }.Select(i => i.sprite));
        Assert.True(night.mengBan.activeSelf);
    }

    // J43: the tail grows 50 down on each of the first four enables and the fifth shows its click;
    // the bar fills 0.1 an enable and shows afterthing at exactly full; the counter reads n/6 and
    // its sixth enable completes endThing's action; the random activator picks one in three.
    [Fact]
    public void Counters_act_on_their_last_enable()
    {
        HouziZhangWeiBa tail = null;
        JinDuTiao bar = null;
        TongJiShuZhi counter = null;
        CQRandomActiveGo random = null;
        GameObject reward = null;
        LoadScene(() =>
        {
            tail = Go("Monkey").AddComponent<HouziZhangWeiBa>();
            tail.WeiBa = Go("Tail").AddComponent<RectTransform>();
            tail.DianjiWeiBa = Go("ClickTail", false);
            bar = Go("Progress").AddComponent<JinDuTiao>();
            bar.jd = Go("Fill").AddComponent<Image>();
            bar.jd.fillAmount = 0;
            bar.afterthing = Go("Full", false);
            counter = Go("Count").AddComponent<TongJiShuZhi>();
            counter.tt = Go("Label").AddComponent<Text>();
            counter.afterthing = Go("After", false);
            counter.endThing = Go("End", false);
            counter.endThing.AddComponent<ActivationAction>().ActivateGos.Add(reward = Go("Reward", false));
            random = Go("Random", false).AddComponent<CQRandomActiveGo>();
            random.gos = new[] { Go("A", false), Go("B", false), Go("C", false) };
        });
        for (int i = 1; i < 4; i++) Reenable(tail);
        Assert.Equal(-200f, tail.WeiBa.anchoredPosition.y);
        Assert.False(tail.DianjiWeiBa.activeSelf);
        Reenable(tail);
        Assert.True(tail.DianjiWeiBa.activeSelf && tail.WeiBa.anchoredPosition.y == -200);

        for (int i = 1; i < 9; i++) Reenable(bar);
        Assert.False(bar.afterthing.activeSelf);
        Reenable(bar);
        Assert.True(bar.afterthing.activeSelf);

        for (int i = 1; i < 5; i++) Reenable(counter);
        Assert.Equal("5/6", counter.tt.text);
        Assert.False(counter.endThing.activeSelf);
        Reenable(counter);
        Assert.Equal("6/6", counter.tt.text);
        Assert.True(counter.afterthing.activeSelf && counter.endThing.activeSelf && reward.activeSelf);

        var picked = new int[3];
        for (int i = 0; i < 600; i++)
        {
            random.gameObject.SetActive(true);
            random.gameObject.SetActive(false);
            for (int k = 0; k < 3; k++)
                if (random.gos[k].activeSelf) { picked[k]++; random.gos[k].SetActive(false); }
        }
        Assert.All(picked, n => Assert.InRange(n, 30, 120));
        Assert.InRange(picked.Sum(), 140, 260);
    }
}
