
/// <summary>
/// Drives the tip panel first for a level with no tip asset and then after Tips/2 is added,
/// checking which parts show. The tip and then the strategy must each be bought with one reward
/// video, and only when a video is ready. Closing must show an interstitial for the tipless level
/// but none once both are bought.
/// </summary>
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
            var mgr = Make<GameSceneMgr>("GameSceneMgr");
            (mgr.startObj, mgr.alertObj) = (Go("Start"), alert = Go("Alert"));
            tips = Marker("TipPanel").AddComponent<CQTipPanelManager>();
            // Children are named for the paths looked up below, such as tip/Lock,
            // strategy/Button/Label and Frame/tipImage, so renaming one breaks those finds.
            var root = (tips.root = Go("Root", tips.transform)).transform;
            Make<Text>("Text", Go("tip", root).transform);
            Go("Lock", root.Find("tip"));
            Go("Frame", root);
            var strategy = Go("strategy", root).transform;
            Go("Icon", strategy);
            var button = Go("Button", strategy).transform;
            Go("Lock", button);
            Make<Text>("Label", button).gameObject.AddComponent<MultiLanguageTextController>();
            Go("TipNotFound", tips.transform);
            Marker("PromptPanel").transform.SetParent(tips.transform);
            tips.StrategyPanel = Go("Strategy", tips.transform);
            Make<Text>("tipText", tips.StrategyPanel.transform);
            Make<Image>("tipImage", Make<Transform>("Frame", tips.StrategyPanel.transform));
        });
        AddLevel(2, l => { });
        // Level 2 has no Tips/2 asset yet, so the first opening must show TipNotFound.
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
        // The first tip entry becomes the tip text and the second the strategy text, with the
        // sprite in the strategy image.
        Resources.Add("Tips/2", Asset<TipInfo>(t => { t.tips.Add(Words("Look up")); t.tips.Add(Words("Step one")); t.sprites = sprite; }));
        alert.SetActive(true);
        tips.gameObject.SetActive(true);
        Assert.False(alert.activeSelf);
        Assert.True(root.gameObject.activeSelf && TipLock().activeSelf);
        Assert.Equal("Look up", root.Find("tip/Text").GetComponent<Text>().text);
        Assert.Equal("Get guide", Label());
        // Asking for the strategy while the tip lock shows opens the prompt instead of a video.
        tips.OnTipOrStrategyButtonClicked("Strategy");
        Assert.True(tips.transform.Find("PromptPanel").gameObject.activeSelf);

        MainActivity.Current.RewardVideoReady = false;
        tips.OnTipOrStrategyButtonClicked("Tip");
        Assert.True(alert.activeSelf);
        MainActivity.Current.RewardVideoReady = true;
        tips.OnTipOrStrategyButtonClicked("Tip");
        // One step later the tip is unlocked and saved under a key built with the level number 2.
        EngineHost.Step();
        Assert.False(TipLock().activeSelf);
        Assert.Equal(1, CQ.LoadGameData("Level2TipUnlock"));
        tips.OnTipOrStrategyButtonClicked("Strategy");
        // The strategy panel stays hidden until the step after the reward video.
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
        // Only the two ready-video purchases called showRewardVideo; the prompt and the not-ready
        // attempt made no call.
        Assert.Equal(2, calls.Count(c => c == "showRewardVideo"));
    }
}
