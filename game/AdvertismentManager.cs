/*
 * Bridges Unity game events to an Android activity that shows ads, and keeps per-brand ad weights.
 * Awake sets the singleton, starts loading weights on a background task, fetches the activity
 * object, and indexes every static method and property that carries the ad attributes. AdInit
 * handlers run at once and fullscreen and reward video handlers run at the end of Awake. Banner
 * and feed handlers wait until the scene references are linked. Weights come from the server, else
 * from the copy cached in PlayerPrefs, else from empty tables, and per-brand counters kept
 * alongside them adjust each brand's score.
 */
using Newtonsoft.Json;
using MyServerClient;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using UniRx;
using UnityEngine;
using UnityEngine.Events;

public class AdvertismentManager : MonoBehaviour {
    public static AdvertismentManager Instance;

    /// <summary>
    /// Activity object read from the static activity field of the Android main activity class.
    /// Every native call goes through it, so those methods need Awake to have run first.
    /// </summary>
    private AndroidJavaObject jo;

    public event Action<string> OnFullscreenVideoShow;

    public event Action<string> OnRewardVideoShow;

    /// <summary>
    /// Callback for the current reward video. A later showRewardVideo replaces it, and it is not
    /// cleared after running, so each callOnRewardAction call runs it again.
    /// </summary>
    private Action onRewardAction = null;

    private enum AdType {
        Banner, Feed,
        FullscreenVideo, Interstitial, RewardVideo
    }

    Dictionary<AdMethodAttribute, MethodInfo> adMethodsDic;

    Dictionary<AdPropertyAttribute, PropertyInfo> adPropertiesDic;

    /// <summary>
    /// Holds each brand's base weight per ad type. A background task sets it, so it stays null
    /// until the server reply or the local fallback arrives.
    /// </summary>
    private Dictionary<AdType, Dictionary<string, float>> idealProbDic;

    /// <summary>
    /// Counts, per ad type, how many picks each brand has sat out since it was last chosen. It is
    /// built from idealProbDic with every count at 0, so both tables share the same keys.
    /// </summary>
    private Dictionary<AdType, Dictionary<string, int>> adCounterDic;

    private void Awake() {
        Instance = this;
        DontDestroyOnLoad(this.gameObject);
        Task.Run(InitProb);
        var activityClass = new AndroidJavaClass("com.qk.game.MainActivity");
        jo = activityClass.GetStatic<AndroidJavaObject>("activity");

        // Every attribute on a method becomes a key, so one method may serve several ad kinds.
        // Keys compare by attribute value, so two methods with the same type, brand and index
        // throw on build.
        adMethodsDic = AppDomain.CurrentDomain.GetAssemblies()
            .SelectMany(n => n.GetTypes()).Where(n => n.IsClass)
            .SelectMany(n => n.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .SelectMany(n => n.GetCustomAttributes(typeof(AdMethodAttribute), false), (n, a) => new { n, a })
            .ToDictionary(p => p.a as AdMethodAttribute, p => p.n);
        adPropertiesDic = AppDomain.CurrentDomain.GetAssemblies()
            .SelectMany(n => n.GetTypes()).Where(n => n.IsClass)
            .SelectMany(n => n.GetProperties(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .SelectMany(n => n.GetCustomAttributes(typeof(AdPropertyAttribute), false), (n, a) => new { n, a })
            .ToDictionary(p => p.a as AdPropertyAttribute, p => p.n);

        // AdInit handlers are invoked with no target and no arguments, so each must be static and
        // parameterless.
        foreach (var item in this.adMethodsDic.Where(n => n.Key.Type == AdMethodAttribute.MethodType.AdInit)) {
            item.Value.Invoke(null, null);
        }
        GameSceneManager.onAdRemoved += () => {
            hideBanner();
        };
        OnGettingTip.Subscribe(a => showRewardVideo(a));

        // Banner and feed handlers need scene objects, so they are initialised only after the
        // references are linked, on a background task. Each handler must take the arguments below
        // in this order.
        GameSceneReferenceHandler.OnReferenceLinked += () => {
            Task.Run(() => {
                foreach (var m in this.adMethodsDic
                    .Where(n => n.Key.Type == AdMethodAttribute.MethodType.BannerInit)
                    .Select(n => n.Value))
                    m.Invoke(null, new object[] {
                        GameSceneReferenceHandler.Banner, GameSceneReferenceHandler.SystemCam
                    });
                foreach (var m in this.adMethodsDic
                    .Where(n => n.Key.Type == AdMethodAttribute.MethodType.FeedInit)
                    .Select(n => n.Value))
                    m.Invoke(null, new object[] {
                        GameSceneReferenceHandler.BUAd_FeedOnSuccess,
                        GameSceneReferenceHandler.BUAd_FeedOnFail,
                        GameSceneReferenceHandler.FeedOnSetting,
                        GameSceneReferenceHandler.SystemCam
                    });
            });

            GameSceneReferenceHandler.OnSettingPanelEnable += () => {
            };
            GameSceneReferenceHandler.OnSettingPanelDisable += () => {
            };
            GameSceneReferenceHandler.OnLevelFailTipButtonClick += () => {
            };
            OnLevelSuccess.Subscribe(_ => {
            });
            GameSceneReferenceHandler.OnLevelSuccessPanelClose += () => {
            };
            OnLevelFail.Subscribe(_ => {
            });
            GameSceneReferenceHandler.OnLevelFailPanelClose += () => {
            };
            // The banner appears only after the start panel closes, since its position is taken
            // from a scene object.
            GameSceneReferenceHandler.OnStartPanelClose += () => {
                Debug.Log($"GameSceneReferenceHandler.OnStartPanelClose");
                showBanner();
            };
        };

        // Fullscreen and reward video handlers run last in Awake, and they too must be static and
        // parameterless.
        foreach (var item in adMethodsDic.Where(n => n.Key.Type == AdMethodAttribute.MethodType.FullscreenVideoInit || n.Key.Type == AdMethodAttribute.MethodType.RewardVideoInit)) {
            item.Value.Invoke(null, null);
        }
    }

    private void InitProb() {
        // Asks the server for the weight table; the other two callbacks both fall back to the
        // cached table.
        ClientController.SendRequest(new MySocketRequest {
            REQUEST_ID = 8,
            REQUEST_CONTENT = JsonConvert.SerializeObject(new MessageRequestFormat {
                REQUEST_ID = 0,
                REQUEST_CONTENT = "HSQLB_ADPROB_IOS"
            })
        }, InitLocalProb, (resp) => {
            // RESPONSE_ID 1 marks a usable reply. A reply that deserializes to null makes
            // ToDictionary throw, and the catch turns that into the local fallback as well.
            if (resp.RESPONSE_ID == 1) {
                try {
                    idealProbDic = JsonConvert.DeserializeObject<Dictionary<AdType, Dictionary<string, float>>>(resp.RESPONSE_CONTENT);
                    adCounterDic = idealProbDic.ToDictionary(n => n.Key, n => n.Value.ToDictionary(x => x.Key, x => 0));
                    // Caching the raw JSON lets a later run without a server answer reuse these
                    // weights.
                    PlayerPrefs.SetString("AdProb", resp.RESPONSE_CONTENT);
                    Task.Run(CrossPromotionHander.Initialize);
                }
                catch {
                    InitLocalProb();
                }
            }
            else {
                InitLocalProb();
            }
        }, InitLocalProb);
    }

    private void InitLocalProb() {
        // With nothing cached, the four types get empty brand tables, so GetAdOrder returns
        // float.MinValue for every brand of those types. Interstitial gets no table at all.
        var localProb = PlayerPrefs.GetString("AdProb", string.Empty);
        if (string.IsNullOrEmpty(localProb)) {
            idealProbDic = new Dictionary<AdType, Dictionary<string, float>>();
            idealProbDic.Add(AdType.FullscreenVideo, new Dictionary<string, float>());
            idealProbDic.Add(AdType.RewardVideo, new Dictionary<string, float>());
            idealProbDic.Add(AdType.Banner, new Dictionary<string, float>());
            idealProbDic.Add(AdType.Feed, new Dictionary<string, float>());
        }
        else {
            idealProbDic = JsonConvert.DeserializeObject<Dictionary<AdType, Dictionary<string, float>>>(localProb);
        }
        adCounterDic = idealProbDic.ToDictionary(n => n.Key, n => n.Value.ToDictionary(x => x.Key, x => 0));
        Task.Run(CrossPromotionHander.Initialize);
    }

    public void showInterAD() {
        Debug.Log("Adver.showInterAD");
        jo.Call("showInterAD");
    }

    /// <summary>
    /// The action is stored before the native call, so it is already in place for
    /// callOnRewardAction.
    /// </summary>
    private void showRewardVideo(Action action) {
        Debug.Log($"showRewardVideo...");
        onRewardAction = action;
        jo.Call("showRewardVideo");
    }

    public void exitGame() {
        jo.Call("exitGame");
    }

    public bool isRewardVideoReady() {
        return jo.Call<bool>("isRewardVideoReady");
    }

    public void callOnRewardAction() {
        onRewardAction?.Invoke();
    }

    public void showFullScreenAD() {
        jo.Call("showFullScreenVedioAd");
    }

    public void showNative() {
        jo.Call("showNativeAd");
    }

    public void hiddenNative() {
        jo.Call<bool>("hiddenNativeAd");
    }

    private void showBanner() {
        var vpPos = Camera.main.WorldToScreenPoint(GameSceneReferenceHandler.Instance.testObj.transform.position);
        // Height fraction of the anchor's screen point, measured from the bottom; 540 on a
        // 1920-pixel screen gives 0.28125, sent with a decimal point whatever the locale.
        var ratio = vpPos.y / Screen.height;
        Debug.Log($"Adver.showBanner.worldPos.x = {vpPos.x}");
        Debug.Log($"Adver.showBanner.worldPos.y = {vpPos.y}");
        Debug.Log($"Adver.showBanner.Screen.width = {Screen.width}");
        Debug.Log($"Adver.showBanner.Screen.height = {Screen.height}");
        Debug.Log($"Adver.showBanner.ssss = {ratio}");
        Debug.Log($"GameSceneReferenceHandler.Banner.rect.yMin = {GameSceneReferenceHandler.Banner.rect.yMin}");
        jo.Call("showBanner", ratio.ToString(System.Globalization.CultureInfo.InvariantCulture));
    }

    private void hideBanner() {
        Debug.Log("Adver.hideBanner");
        jo.Call("hideBanner");
    }

    /// <summary>
    /// Scores one brand: its weight plus weight times 0.1 times its counter to the power 1.5,
    /// scaled by a random value in [0,1]. With weight 0.5 and counter 4, 4^1.5 = 8, so 0.5 +
    /// 0.5·8·0.1 = 0.9 and the score falls between 0 and 0.9. An unknown type or brand returns
    /// float.MinValue, which is below any finite score.
    /// </summary>
    private float GetAdOrder(AdType type, string brand) {
        if (idealProbDic.ContainsKey(type) && idealProbDic[type].ContainsKey(brand)) {
            var ideals = idealProbDic[type].ToDictionary(n => n.Key, n => n.Value + (n.Value * Mathf.Pow(adCounterDic[type][n.Key], 1.5f) * 0.1f));
            var p = ideals[brand] * UnityEngine.Random.value;
            Debug.Log($"\n====================" + brand + ":" + ideals[brand] + "=>" + p);
            return p;
        }
        return float.MinValue;
    }

    /// <summary>
    /// Marks a brand as just chosen: its counter resets to 0 and every other counter of that type
    /// rises by 1, so {A:2, B:0} becomes {A:3, B:0} after choosing B. The ToList snapshot keeps the
    /// loop from writing to the dictionary it is enumerating.
    /// </summary>
    private void UpdateAdOrder(AdType type, string brand) {
        if (adCounterDic.ContainsKey(type) && adCounterDic[type].ContainsKey(brand)) {
            adCounterDic[type][brand] = 0;
            adCounterDic[type].Where(n => n.Key != brand).Select(n => n.Key).ToList().ForEach(n => adCounterDic[type][n]++);
        }
    }

    public readonly Subject<Unit> OnRestartLevel = new Subject<Unit>();

    /// <summary>
    /// Each Action pushed here shows a reward video and becomes the reward callback.
    /// </summary>
    public readonly Subject<Action> OnGettingTip = new Subject<Action>();

    public readonly Subject<Unit> OnLevelSuccess = new Subject<Unit>();

    public readonly Subject<Unit> OnLevelFail = new Subject<Unit>();

}
