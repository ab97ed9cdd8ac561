/*
 * Runs the per-level tip and strategy panel, with unlock state kept in saved keys built from
 * _lm.nowlevel. Each enable dismisses the alert, then InitTip sets the tip lock overlay, the
 * strategy button text and a strategy marker from those keys. It also loads TipInfo from Resources
 * "Tips/{level}", or shows TipNotFound when there is none. The Tip button unlocks the tip through
 * a rewarded-ad callback. Strategy opens at once if already unlocked, asks for the tip first while
 * the tip is locked, and otherwise also goes through an ad. closeTips shows an interstitial ad
 * only while isWatchTips is false.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class CQTipPanelManager : MonoBehaviour
{
    [Inject]
    private LevelManager _lm;



    [Inject]
    private GameLanguageManager _glm;

    public GameObject root;
    public GameObject StrategyPanel;
    TipInfo TipInfo;

    /// <summary>
    /// Becomes true when the tip is already unlocked at InitTip or the Tip button is pressed.
    /// </summary>
    bool isWatchTips;
    void OnEnable()
    {
       GameSceneMgr.instance.dismissAlert();
       InitTip();
       
    }

    void InitTip()
    {    
        isWatchTips = false;
        //检查提示解锁记录
         if (CQ.checkKeyExist("Level"+_lm.nowlevel+"TipUnlock"))
        {
            // Child 1 of "tip" is the lock overlay; it hides only for a saved value of exactly 1,
            // and any other stored value keeps it shown.
            root.transform.Find("tip").GetChild(1).gameObject.SetActive(CQ.LoadGameData("Level" + _lm.nowlevel + "TipUnlock") == 1 ? false : true);
        }
        else
        {
            root.transform.Find("tip").GetChild(1).gameObject.SetActive(true);
        }
        // Taken from the overlay, so a tip unlocked in an earlier session already counts as
        // watched.
        isWatchTips = !root.transform.Find("tip").GetChild(1).gameObject.activeSelf;

        //检查攻略文本的状态
        if (CQ.checkKeyExist("Level" + _lm.nowlevel + "StrategyUnlock"))
        {
            // A saved 1 selects the 查看攻略 text asset; anything else, like the missing-key branch
            // below, selects 获得攻略.
            root.transform.Find("strategy").GetChild(1).GetChild(1).gameObject.GetComponent<MultiLanguageTextController>().SetText(CQ.LoadGameData("Level" + _lm.nowlevel + "StrategyUnlock") == 1 ? Resources.Load<MultiLanguageText>("Materials/MultiMat/查看攻略") : Resources.Load<MultiLanguageText>("Materials/MultiMat/获得攻略"));
        }
        else
        {
            
            root.transform.Find("strategy").GetChild(1).GetChild(1).gameObject.GetComponent<MultiLanguageTextController>().SetText(Resources.Load<MultiLanguageText>("Materials/MultiMat/获得攻略"));
        }
        
        root.SetActive(true);

        transform.Find("TipNotFound").gameObject.SetActive(false);
        StrategyPanel.SetActive(false);
        // Later reads use this TipInfo: entry 0 is the tip, and GetStrategy reads entry index+1.
        TipInfo = Resources.Load<TipInfo>("Tips/" + _lm.nowlevel);


        if (TipInfo)
        {
            root.SetActive(true);
            root.transform.Find("tip").GetChild(0).GetComponent<Text>().text = TipsInCurrentLanguage(TipInfo,_glm,0);
            transform.Find("TipNotFound").gameObject.SetActive(false);
        }

        else
        {
            root.gameObject.SetActive(false);
            transform.Find("TipNotFound").gameObject.SetActive(true);
        }

        // With default 0 when the key is missing, the object at root child 2/1/0 hides only after
        // the strategy has been unlocked.
        if (CQ.LoadGameData("Level"+_lm.nowlevel+"StrategyUnlock",0) == 1)
        {
            root.transform.GetChild(2).GetChild(1).GetChild(0).gameObject.SetActive(false);
        }
        else
        {
            root.transform.GetChild(2).GetChild(1).GetChild(0).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Returns tips[index].Text as it is; for example, GetStrategy(0) asks for index 1.
    /// </summary>
    public static string TipsInCurrentLanguage(TipInfo TipInfo,GameLanguageManager _glm,int index)
    {
        return TipInfo.tips[index].Text;
    }

    public void GetTip()
    {
        root.transform.Find("tip").GetChild(1).gameObject.SetActive(false);
        // Saving 1 makes later InitTip calls keep the overlay hidden and count the tip as watched.
        CQ.SaveGameDic("Level" + _lm.nowlevel + "TipUnlock",1);
    }

    public void closeTips()
    {
        Debug.Log("closeTips.isWatchTips = " + isWatchTips.ToString());
        // The panel deactivates itself after this, and reopening it runs OnEnable and InitTip
        // again.
        if (isWatchTips == false) AdvertismentManager.Instance.showInterAD();
        gameObject.SetActive(false);
    }

    public void GetStrategy(int index)
    {
        // Uses the TipInfo loaded by the most recent InitTip.
        StrategyPanel.transform.GetChild(1).Find("tipImage").GetComponent<Image>().sprite = TipInfo.sprites;
        StrategyPanel.transform.Find("tipText").GetComponent<Text>().text =TipsInCurrentLanguage(TipInfo,_glm,index+1);
        StrategyPanel.SetActive(true);
        CQ.SaveGameDic("Level" + _lm.nowlevel + "StrategyUnlock",1);
    }

    public void OnTipOrStrategyButtonClicked(string str)
    {
        switch (str)
        {
            case "Tip":
                // Set before the readiness check, so it stays true even when only the alert is
                // shown.
                isWatchTips = true;
                if (AdvertismentManager.Instance.isRewardVideoReady())
                {
                    // GetTip is pushed to OnGettingTip; whether and when it runs is decided by
                    // AdvertismentManager.
                    AdvertismentManager.Instance.OnGettingTip.OnNext(GetTip);
                }
                else
                {
                    GameSceneMgr.instance.showAlert();
                }
                break;
            case "Strategy":
                if (CQ.checkKeyExist("Level" + _lm.nowlevel + "StrategyUnlock") && CQ.LoadGameData("Level" + _lm.nowlevel + "StrategyUnlock") == 1)
                {
                    GetStrategy(0);
                }
                else if (root.transform.Find("tip").GetChild(1).gameObject.activeSelf)
                {
                    transform.Find("PromptPanel").gameObject.SetActive(true);
                }
                else 
                {
                    if (AdvertismentManager.Instance.isRewardVideoReady())
                    {
                        AdvertismentManager.Instance.OnGettingTip.OnNext(() => { GetStrategy(0); });
                    }
                    else
                    {
                        GameSceneMgr.instance.showAlert();
                    }
                }
                break;
        }
    }
}
