using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TipPanelTests : GameSceneTest
{
    // J23: TipNotFound; tip and strategy under their locks, bought with reward videos, else prompt or alert; closing ads.
    [Fact]
    public void Tip_and_strategy_are_bought_with_reward_videos()
    {
        CQTipPanelManager tips = null;
        GameObject alert = null;
        StartAds();
        LoadGameScene(() =>
        {
            var mgr = Go("GameSceneMgr", null).AddComponent<GameSceneMgr>();
            mgr.startObj = Go("Start", null);
            mgr.alertObj = alert = Go("Alert", null);
            var panel = Go("TipPanel", null);
            panel.SetActive(false);
            tips = panel.AddComponent<CQTipPanelManager>();
            tips.root = Go("Root", panel.transform);
            var tip = Go("tip", tips.root.transform);
            Go("Text", tip.transform, typeof(Text));
            Go("Lock", tip.transform);
            Go("Frame", tips.root.transform);
            var strategy = Go("strategy", tips.root.transform);
            Go("Icon", strategy.transform);
            var button = Go("Button", strategy.transform);
            Go("Lock", button.transform);
            Go("Label", button.transform, typeof(Text)).AddComponent<MultiLanguageTextController>();
            Go("TipNotFound", panel.transform);
            Go("PromptPanel", panel.transform).SetActive(false);
            tips.StrategyPanel = Go("Strategy", panel.transform);
            Go("tipText", tips.StrategyPanel.transform, typeof(Text));
            Go("tipImage", Go("Frame", tips.StrategyPanel.transform).transform, typeof(Image));
        });
        AddLevel(2, l => { });
        Lm.LoadLevel(2);
        var calls = MainActivity.Current.Calls;
        var root = tips.root.transform;
        GameObject TipLock() => root.Find("tip/Lock").gameObject;
        string Label() => root.Find("strategy/Button/Label").GetComponent<Text>().text;
        int interstitials() => calls.Count(c => c == "showInterAD");

        tips.gameObject.SetActive(true);
        Assert.True(tips.transform.Find("TipNotFound").gameObject.activeSelf);
        Assert.False(root.gameObject.activeSelf);
        int before = interstitials();
        tips.closeTips();
        Assert.Equal(before + 1, interstitials());

        var sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        Resources.Add("Tips/2", Asset<TipInfo>(t => { t.tips.Add(Words("Look up")); t.tips.Add(Words("Step one")); t.sprites = sprite; }));
        alert.SetActive(true);
        tips.gameObject.SetActive(true);
        Assert.False(alert.activeSelf);
        Assert.True(root.gameObject.activeSelf && TipLock().activeSelf);
        Assert.Equal("Look up", root.Find("tip/Text").GetComponent<Text>().text);
        Assert.Equal("Get guide", Label());
        tips.OnTipOrStrategyButtonClicked("Strategy");
        Assert.True(tips.transform.Find("PromptPanel").gameObject.activeSelf);

        MainActivity.Current.RewardVideoReady = false;
        tips.OnTipOrStrategyButtonClicked("Tip");
        Assert.True(alert.activeSelf);
        MainActivity.Current.RewardVideoReady = true;
        tips.OnTipOrStrategyButtonClicked("Tip");
        EngineHost.Step();
        Assert.False(TipLock().activeSelf);
        Assert.Equal(1, CQ.LoadGameData("Level2TipUnlock"));
        tips.OnTipOrStrategyButtonClicked("Strategy");
        Assert.False(tips.StrategyPanel.activeSelf);
        EngineHost.Step();
        Assert.True(tips.StrategyPanel.activeSelf);
        Assert.Equal("Step one", tips.StrategyPanel.transform.Find("tipText").GetComponent<Text>().text);
        Assert.Same(sprite, tips.StrategyPanel.transform.Find("Frame/tipImage").GetComponent<Image>().sprite);
        before = interstitials();
        tips.closeTips();

        tips.gameObject.SetActive(true);
        Assert.Equal("View guide", Label());
        Assert.False(TipLock().activeSelf || root.Find("strategy/Button/Lock").gameObject.activeSelf);
        tips.closeTips();
        Assert.Equal(before, interstitials());
        Assert.Equal(2, calls.Count(c => c == "showRewardVideo"));
    }
}
