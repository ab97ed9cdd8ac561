/*
 * Tests the ad layer and GameSceneReferenceHandler against a small scene that LoadReferenceScene
 * builds with panels, a fail-tip button, a system camera, a banner anchor and a GameSceneMgr. The
 * first test starts the ads, checks that each Ads call is recorded on MainActivity.Current in
 * order, and checks that a queued tip reward runs one engine step later. The second test
 * subscribes to the handler's static events before the scene loads. It then toggles the panels and
 * clicks the tip button, and asserts the exact order of the events raised.
 */
using System;

public class AdTests : GameSceneTest
{
    GameSceneReferenceHandler refs;
    GameObject startPanel, successPanel, failPanel, settingPanel;
    Button failTip;
    GameSceneMgr mgr;
    /// <summary>
    /// Static because the tagged Init is static; tests compare against a value read first, since
    /// earlier runs may already have raised it.
    /// </summary>
    static int inits;

    /// <summary>
    /// Two attributes on one method, so one StartAds call should run it twice, which gives before +
    /// 2 below.
    /// </summary>
    [AdMethod(AdMethodAttribute.MethodType.AdInit, "Test"), AdMethod(AdMethodAttribute.MethodType.RewardVideoInit, "Test")]
    static void Init() => inits++;

    void LoadReferenceScene() => LoadScene(() =>
    {
        var cam = Make<Camera>("SystemCam");
        cam.gameObject.tag = "MainCamera";
        refs = Go("References").AddComponent<GameSceneReferenceHandler>();
        Set(refs, "startPanel", startPanel = Go("StartPanel"));
        Set(refs, "successPanel", successPanel = Go("SuccessPanel"));
        Set(refs, "failPanel", failPanel = Go("FailPanel"));
        Set(refs, "settingPanel", settingPanel = Go("SettingPanel"));
        Set(refs, "tipButtonOnLevelFail", failTip = Make<Button>("TipBtn", failPanel.transform));
        Set(refs, "systemCam", cam);
        Set(refs, "banner", Make<RectTransform>("Banner"));
        refs.testObj = Go("BannerAnchor");
        refs.testObj.transform.position = new Vector3(0, -2.1875f, 0);
        (mgr = Make<GameSceneMgr>("GameSceneMgr")).startObj = Marker("Start");
        mgr.alertObj = Go("Alert");
    });

    // J11: a method runs for each ad kind it is tagged for; ad calls reach the activity; a tip's reward video runs the
    // reward; banner on the start panel's first close, its height with a point in any locale; GameSceneMgr.
    [Fact]
    public void Ads_reach_the_activity_and_the_reward_comes_back()
    {
        var before = inits;
        StartAds();
        Assert.Equal(before + 2, inits);
        var activity = MainActivity.Current;
        Ads.showInterAD();
        Ads.showFullScreenAD();
        Ads.showNative();
        Ads.hiddenNative();
        // With the flag off, isRewardVideoReady returns false and is still logged as the fifth
        // activity call.
        activity.RewardVideoReady = false;
        Assert.False(Ads.isRewardVideoReady());
        Assert.Equal(new[] { "showInterAD", "showFullScreenVedioAd", "showNativeAd", "hiddenNativeAd", "isRewardVideoReady" }, activity.Calls);
        activity.RewardVideoReady = true;
        int rewards = 0;
        // The reward is not run inside OnNext; rewards stays 0 until one EngineHost.Step has
        // passed.
        Ads.OnGettingTip.OnNext(() => rewards++);
        Assert.Equal(0, rewards);
        EngineHost.Step();
        Assert.Equal(1, rewards);

        LoadReferenceScene();
        EngineHost.Step();
        Assert.True(mgr.startObj.activeSelf);
        // German formatting uses a comma as the decimal separator, so the expected "0.28125"
        // checks that the banner height is written with a point whatever the culture.
        System.Globalization.CultureInfo.CurrentCulture = new("de-DE");
        // The start panel is closed twice, yet only one showBanner is expected, because the banner
        // is shown on the first close only.
        startPanel.SetActive(false);
        startPanel.SetActive(true);
        startPanel.SetActive(false);
        Assert.Equal(new[] { "showBanner 0.28125" }, activity.Calls.Where(c => c.StartsWith("showBanner")));
        mgr.exitGame();
        Assert.Equal("exitGame", activity.Calls.Last());
        Assert.True(EngineHost.IsQuitting);
    }

    // J12: Start fills the statics and raises OnReferenceLinked; the panels and the fail tip button raise their events.
    [Fact]
    public void References_are_linked_and_the_panels_raise_their_events()
    {
        var raised = new List<string>();
        // Subscribed before LoadReferenceScene so that OnReferenceLinked, raised from Start during
        // the first step, is recorded.
        GameSceneReferenceHandler.OnReferenceLinked += () => raised.Add("linked");
        GameSceneReferenceHandler.OnLevelSuccessPanelClose += () => raised.Add("success");
        GameSceneReferenceHandler.OnLevelFailPanelClose += () => raised.Add("fail");
        GameSceneReferenceHandler.OnLevelFailTipButtonClick += () => raised.Add("tip");
        GameSceneReferenceHandler.OnStartPanelClose += () => raised.Add("start");
        GameSceneReferenceHandler.OnSettingPanelEnable += () => raised.Add("settingOn");
        GameSceneReferenceHandler.OnSettingPanelDisable += () => raised.Add("settingOff");
        LoadReferenceScene();
        EngineHost.Step();
        Assert.Same(refs, GameSceneReferenceHandler.Instance);
        Assert.Same(successPanel, GameSceneReferenceHandler.LevelSuccessPanel);
        Assert.Same(GameObject.Find("SystemCam").GetComponent<Camera>(), GameSceneReferenceHandler.SystemCam);

        successPanel.SetActive(false);
        failTip.onClick.Invoke();
        failPanel.SetActive(false);
        settingPanel.SetActive(false);
        settingPanel.SetActive(true);
        startPanel.SetActive(false);
        startPanel.SetActive(true);
        startPanel.SetActive(false);
        // "start" appears once although the start panel was closed twice; the other events follow
        // the order of the toggles and the click above.
        Assert.Equal(new[] { "linked", "success", "tip", "fail", "settingOff", "settingOn", "start" }, raised);
    }
}
