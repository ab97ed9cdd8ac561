/*
 * Drives the game's screens from one MonoBehaviour kept in a static instance: it switches the
 * select, game and win-or-die panels, builds scenes and close-ups under their roots through the
 * Zenject container, and runs black-screen fades. Win and Die set isOver, which ShowSelectPanel
 * and ResBtn read, with isStart, to choose between the fullscreen and the interstitial ad.
 * ShowScene raises onEnterLevel once a level is built.
 */
using System;
using DG.Tweening;
using System.Linq;
using System.Threading.Tasks;
using Unity.Linq;
using UniRx;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class GameSceneManager : MonoBehaviour
{
    public static GameSceneManager instance;


    public static readonly Subject<Unit> onRetrunToSelectionPanel = new Subject<Unit>();

    public static readonly Subject<Unit> onEnterLevel = new Subject<Unit>();

    [SerializeField] private GameObject SceneRoot, FeatureRoot, UIRoot;

    private Image img;
    public GameObject selectPanel, gamePanel, winOrDieRoot;

    private static Checkpoint AdRemove;
    /// <summary>
    /// False until Awake has copied removeAds, and while that checkpoint is unassigned or
    /// incomplete.
    /// </summary>
    public static bool IsAdRemoved => AdRemove != null && AdRemove.IsComplete;

    public Transform pinJia, BackHome;

    public Checkpoint PJ, removeAds;
    public Text AdsCheapText;
    public MultiLanguageText Level, AdsCheapMulti;

    public static event System.Action onAdRemoved;
    [Inject] private DiContainer _container;

    [Inject] private LevelManager lm;
    [Inject] private GameLanguageManager glm;
    public Color dimianColor;
    public Color qiangbiColor;

    public Color[] color1;
    public Color[] color2;

    private int showFullscreenVideoCount;
    private bool isStart;

    private bool isOver;

    public bool islayanjing;

    public ItemPanelManager ipm;

    private void Awake()
    {
        instance = this;
        AdRemove = removeAds;
        img = GetComponent<Image>();
        ReSetActivation();
        BackHome.gameObject.SetActive(true);
    }

    private void Start()
    {
        ShowSelectPanel();
        // Set after the first ShowSelectPanel, so the opening call shows no ad.
        isStart = true;
    }

    public void showPJ()
    {
        if(PJ.IsComplete)
            return;
        pinJia.gameObject.SetActive(true);
        
    }

    public void showRemoveAdsCheap()
    {
        if (removeAds.IsComplete)
            return;
    }

    public void ReSetActivation()
    {
        // Descendants leave out the roots themselves, and Union drops duplicates, so each recorder
        // under the three roots is checked once.
        foreach (var recoder in SceneRoot.Descendants().Union(FeatureRoot.Descendants().Union(UIRoot.Descendants()))
            .Where(n => n.GetComponent<ActivationRecorder>()).Select(n => n.GetComponent<ActivationRecorder>()))
        {
            recoder.CheckActivation();
        }
    }

    public async Task ShowBlackScreen(IObservable<Unit> ActionWhenBlack, IObservable<Unit> ActionWhenFinish,
        float FadeTime)
    {
        // The image blocks raycasts for the whole sequence: fade in, wait, await ActionWhenBlack,
        // fade out, wait, await ActionWhenFinish; FadeTime 0.25 gives waits of 250 ms each, and a
        // null action is skipped.
        img.raycastTarget = true;
        img.DOFade(1, FadeTime).SetEase(Ease.OutQuad);
        await Task.Delay(Mathf.CeilToInt(FadeTime * 1000));
        if (ActionWhenBlack != null)
            await ActionWhenBlack.ToUniTask();
        img.DOFade(0, FadeTime).SetEase(Ease.InQuad);
        await Task.Delay(Mathf.CeilToInt(FadeTime * 1000));
        if (ActionWhenFinish != null)
            await ActionWhenFinish.ToUniTask();
        img.raycastTarget = false;
    }

    private GameObject currentFeature;

    public async Task ShowFeature(GameObject Feature)
    {
        // A close-up is built under FeatureRoot and injected, as scenes are under SceneRoot.
        currentFeature = _container.InstantiatePrefab(Feature, FeatureRoot.transform);
    }

    public async Task CloseCurrentFeature()
    {
        // Only the last close-up from ShowFeature is tracked; one already destroyed tests false
        // and is skipped.
        if (currentFeature)
            Destroy(currentFeature);
    }

    public async Task ShowScene(SceneInfoBase scene)
    {
        // Old scene and close-up objects go before the new scene is built under SceneRoot.
        ClearRoots();
        var g = _container.InstantiatePrefab(scene.SceneGo, SceneRoot.transform);
        _container.Inject(g);
        onEnterLevel.OnNext(Unit.Default);
    }

    public void ShowSelectPanel()
    {

        selectPanel.SetActive(true);
        gamePanel.SetActive(false);
        
        winOrDieRoot.SetActive(false);
        if (isStart)
        {

            // Win or Die set isOver, which selects the fullscreen ad; otherwise the interstitial
            // is shown.
            if (isOver)
            {
                AdvertismentManager.Instance.showFullScreenAD();
             
            }
            else
            AdvertismentManager.Instance.showInterAD();

            
        }

    }

    public void ShowGamePanel()
    {
        isOver = false;
        // The label is the localized Level text followed by lm.nowlevel, written to the first
        // child of LevelText.
        gamePanel.transform.Find("LevelText").GetChild(0).GetComponent<Text>().text = Level.Text + lm.nowlevel;
        gamePanel.SetActive(true);
        gamePanel.transform.GetChild(0).gameObject.SetActive(true);
        gamePanel.transform.GetChild(2).gameObject.SetActive(false);
        winOrDieRoot.SetActive(false);
        selectPanel.SetActive(false);
    }

    public void ExitGame()
    {
        Application.Quit();
    }

    public void Win(int sp)
    {
        isOver = true;
        AdvertismentManager.Instance.OnLevelSuccess.OnNext(Unit.Default);
        {
            ClearRoots();

            // The same buttons and level text are hidden on both Win and Die.
            gamePanel.transform.Find("SetBtn").gameObject.SetActive(false);

            gamePanel.transform.Find("TipBtn").gameObject.SetActive(false);
            gamePanel.transform.Find("LevelText").gameObject.SetActive(false);
            winOrDieRoot.transform.Find("Win").gameObject.SetActive(true);
            winOrDieRoot.transform.Find("Die").gameObject.SetActive(false);
            winOrDieRoot.SetActive(true);
        }
    }

    public void Die(int sp)
    {
        isOver = true;
        AdvertismentManager.Instance.OnLevelFail.OnNext(Unit.Default);
        {
            ClearRoots();
            // Alpha is reset to 0 so the Die panel fades in over one second on every death.
            winOrDieRoot.transform.Find("Die").GetComponent<CanvasGroup>().alpha = 0;
            winOrDieRoot.transform.Find("Die").GetComponent<CanvasGroup>().DOFade(1, 1);


            gamePanel.transform.Find("SetBtn").gameObject.SetActive(false);

            gamePanel.transform.Find("TipBtn").gameObject.SetActive(false);
            gamePanel.transform.Find("LevelText").gameObject.SetActive(false);
            winOrDieRoot.transform.Find("Win").gameObject.SetActive(false);
            winOrDieRoot.transform.Find("Die").gameObject.SetActive(true);
            winOrDieRoot.SetActive(true);
        }
    }

    public void NextBtn()
    {
        lm.NextLevel();
        ShowGamePanel();
        isOver = false;
    }

    public void ResBtn()
    {
        // Same ad choice as ShowSelectPanel: fullscreen after a finished level, interstitial
        // otherwise.
        if (isOver)
        {
            AdvertismentManager.Instance.showFullScreenAD();

        }
        else
        AdvertismentManager.Instance.showInterAD();

        // Turning child 0 off and on again re-runs its OnDisable and OnEnable callbacks.
        gamePanel.transform.GetChild(0).gameObject.SetActive(false);
        gamePanel.transform.GetChild(0).gameObject.SetActive(true);
        
        isOver = false;
        // isOver is cleared before the level reloads, so the next return to the select panel shows
        // the interstitial unless the level ends again.
        lm.LoadLevel(lm.nowlevel);
    }

    public void HideSetTipBtn()
    {
        gamePanel.SetActive(false);
    }

    public void OpenWebLink(string url)
    {
        Application.OpenURL(url);
    }

    private void ClearRoots()
    {
        // UIRoot is not cleared, so its panels stay across level changes.
        SceneRoot.Children().Destroy(false);
        FeatureRoot.Children().Destroy(false);


    }
}
