/*
 * Copies Inspector-assigned panels, the system camera, ad slot rects and the fail tip button into
 * static fields so other code can reach them without a reference. It then turns panel disables,
 * the setting panel's enables and tip clicks into static events through UniRx. Listeners should
 * wait for OnReferenceLinked before reading the statics, since those are filled only in Start.
 */
using System;
using UnityEngine;
using UniRx.Triggers;
using UnityEngine.UI;
using UniRx;

public class GameSceneReferenceHandler : MonoBehaviour
{
    /// <summary>
    /// Raised once at the end of Start's linking step, after every static reference and the panel
    /// subscriptions are set up.
    /// </summary>
    public static event Action OnReferenceLinked;
    public static event Action OnLevelSuccessPanelClose;
    public static event Action OnLevelFailPanelClose;
    public static event Action OnLevelFailTipButtonClick;
    public static event Action OnStartPanelClose;

    public static event Action OnSettingPanelEnable;
    public static event Action OnSettingPanelDisable;

    [SerializeField] private GameObject successPanel, failPanel;
    [SerializeField] private GameObject startPanel;
    [SerializeField] private GameObject settingPanel;
    [SerializeField] private Camera systemCam;
    [SerializeField] private RectTransform buad_feedOnFail;
    [SerializeField] private RectTransform buad_feedOnSuccess;
    [SerializeField] private RectTransform feedOnSetting;
    [SerializeField] private RectTransform banner;
    [SerializeField] private Button tipButtonOnLevelFail;
    [SerializeField] private Button customInterstitialPipi,customInterstitalCantin;
    [SerializeField] private Button customNativePipiOnSuccess,customNativeCantinOnSuccess,customNativePipiOnFail,customNativeCantinOnFail;
	
    public static GameObject LevelSuccessPanel;
    public static GameObject LevelFailPanel;
    private static Button TipButtonOnLevelFail;
    private static GameObject StartPanel;

    public static Camera SystemCam;
    public static RectTransform BUAd_FeedOnFail;
    public static RectTransform BUAd_FeedOnSuccess;
    public static RectTransform Banner;
    public static RectTransform FeedOnSetting;

    public Camera uiCamera;
    public GameObject testObj;


    void Start()
    {
		Instance = this;
        Debug.Log("GameSceneReferenceHandler.start...");
        LevelSuccessPanel = successPanel;
        LevelFailPanel = failPanel;
        SystemCam = systemCam;
        BUAd_FeedOnFail = buad_feedOnFail;
        BUAd_FeedOnSuccess = buad_feedOnSuccess;
        Banner = banner;
        TipButtonOnLevelFail = tipButtonOnLevelFail;
        StartPanel = startPanel;
        FeedOnSetting = feedOnSetting;
        // Must run after the assignments above, since it subscribes through the static fields.
        StartObservables();

        OnReferenceLinked?.Invoke();



        // TakeUntilDestroy ends each subscription when the observed panel is destroyed, so no
        // callbacks outlive it.
        settingPanel.OnEnableAsObservable().TakeUntilDestroy(settingPanel).Subscribe(_=> {
            OnSettingPanelEnable?.Invoke();
        });
        settingPanel.OnDisableAsObservable().TakeUntilDestroy(settingPanel).Subscribe(_ => {
            OnSettingPanelDisable?.Invoke();
        });

    }

    private static void StartObservables()
    {
        LevelSuccessPanel.OnDisableAsObservable().TakeUntilDestroy(LevelSuccessPanel).Subscribe((_) => {
            OnLevelSuccessPanelClose?.Invoke();
        });

        LevelFailPanel.OnDisableAsObservable().TakeUntilDestroy(LevelFailPanel).Subscribe((_) => {
            OnLevelFailPanelClose?.Invoke();
        });

        // This subscription is tied to the fail panel's lifetime rather than to the button's own.
        TipButtonOnLevelFail.OnClickAsObservable().TakeUntilDestroy(LevelFailPanel).Subscribe((_) => {
            OnLevelFailTipButtonClick?.Invoke();
        }); ;

        // Take(1) raises OnStartPanelClose only the first time the start panel is disabled.
        StartPanel.OnDisableAsObservable().Take(1).Subscribe((_) => {
            OnStartPanelClose?.Invoke();
        });


    }


    /// <summary>
    /// Set in Start; null until this component has started.
    /// </summary>
    public static GameSceneReferenceHandler Instance;


}
