/*
 * Fills a grid with one slot per collection entry, refreshes each slot's locked, unlocked and new
 * state whenever the object is enabled, and opens the detail or hint panel when a slot is tapped.
 * Slots are named by their entry index, so Click parses the tapped slot's name and the arrow
 * handler finds neighbours by name. NowIndex holds the entry last opened, and both the arrow step
 * and the ad-driven tip unlock read it, so Click must run before either. All progress is read from
 * and saved to keys built from a prefix plus an index.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using static CQ;

public class ItemPanelManager : MonoBehaviour
{
    public CollectionListInfo ts;
    public GameObject item;
    public Transform root;
    public Transform showRoot;
    public Transform tipRoot;
    public static ItemPanelManager instance;
    public CQCheckNewItem cni;

    public MultiLanguageText tip, locked;

    public int maxcount = 3;
    /// <summary>
    /// Entry index of the slot last passed to Click, read later by LeftOrRightArrow and unlockTip.
    /// </summary>
    private int NowIndex;
    [Inject] private GameLanguageManager _glm;

    [Inject] private DiContainer _container;

    private void Awake()
    {
        instance = this;
        Init();
    }

    private void OnEnable()
    {
        CheckUpdate();
    }

    private void OnDisable()
    {
        AdvertismentManager.Instance.showInterAD();
    }

    /// <summary>
    /// Creates each slot through the container so its injected fields are filled, naming it by its
    /// zero-based entry index; Click and LeftOrRightArrow depend on these names.
    /// </summary>
    private void Init()
    {
        //实例化
        for (int i = 0; i < ts.CollectionList.Count; i++)
        {
            var obj = _container.InstantiatePrefab(item, root);
            obj.name = i.ToString();
            obj.SetActive(true);
        }
    }

    /// <summary>
    /// 校验解锁违禁品
    /// </summary>
    private void CheckUpdate()
    {
        // Runs from 1 to the entry count because grid child i holds entry i - 1: with 5 entries it
        // touches children 1 to 5 and entries 0 to 4.
        for (int i = 1; i <= ts.CollectionList.Count; i++)
        {
            if(CQ.checkKeyExist("itemislock" + CQ.instance.GetItemIndexSpriteIndex(i -1)))
            {
                if (i >= root.childCount)
                    Debug.LogError(i);
                root.GetChild(i).GetComponent<Image>().raycastTarget = true;
                root.GetChild(i).GetChild(0).gameObject.SetActive(true);
                root.GetChild(i).GetChild(1).gameObject.SetActive(true);
                root.GetChild(i).GetChild(1).GetComponent<Image>().sprite = CQ.instance.items[CQ.instance.GetItemIndexSpriteIndex(i-1)];
                // The new badge on child 2 stays up until Click saves this entry's newItemislock
                // key.
                if (!CQ.checkKeyExist("newItemislock" + CQ.instance.GetItemIndexSpriteIndex(i-1)))
                {
                    root.GetChild(i).GetChild(2).gameObject.SetActive(true);
                }
                else
                {
                    root.GetChild(i).GetChild(2).gameObject.SetActive(false);
                }
            }
            else
            {
                // Locked slots still take raycasts, so tapping them opens the hint panel.
                root.GetChild(i).GetComponent<Image>().raycastTarget = true;
                root.GetChild(i).GetChild(0).gameObject.SetActive(false);
                root.GetChild(i).GetChild(1).gameObject.SetActive(false);
                root.GetChild(i).GetChild(2).gameObject.SetActive(false);
            }
        }
    }

    public  void Click(Transform tr)
    {
        int index = int.Parse(tr.name);
        NowIndex = index;
        // Child 4 is hidden on the first entry and child 3 on the last, so no arrow step leads
        // outside the list.
        if (index == 0)
        {
            showRoot.GetChild(0).GetChild(3).gameObject.SetActive(true);
            tipRoot.GetChild(0).GetChild(3).gameObject.SetActive(true);

            showRoot.GetChild(0).GetChild(4).gameObject.SetActive(false);
            tipRoot.GetChild(0).GetChild(4).gameObject.SetActive(false);
        }
        else if (index == root.childCount - 2)
        {
            showRoot.GetChild(0).GetChild(3).gameObject.SetActive(false);
            tipRoot.GetChild(0).GetChild(3).gameObject.SetActive(false);

            showRoot.GetChild(0).GetChild(4).gameObject.SetActive(true);
            tipRoot.GetChild(0).GetChild(4).gameObject.SetActive(true);
        }
        else
        {
            showRoot.GetChild(0).GetChild(3).gameObject.SetActive(true);
            tipRoot.GetChild(0).GetChild(3).gameObject.SetActive(true);

            showRoot.GetChild(0).GetChild(4).gameObject.SetActive(true);
            tipRoot.GetChild(0).GetChild(4).gameObject.SetActive(true);
        }

        if (CQ.LoadGameData("itemislock"+CQ.instance.GetItemIndexSpriteIndex(index), 0) == 1)
        {
            showRoot.GetChild(0).GetChild(0).GetComponent<Image>().sprite = CQ.instance.items[CQ.instance.GetItemIndexSpriteIndex(index)] ;
            showRoot.GetChild(0).GetChild(1).GetComponent<Text>().text = ts.CollectionList[index].Describe.Text;
            showRoot.GetChild(0).GetChild(5).GetChild(0).GetComponent<Text>().text = ts.CollectionList[index].CollectionName.Text ;

            // Marks the entry as seen and hides its badge at child index + 1, the same offset
            // CheckUpdate uses.
            CQ.SaveGameDic("newItemislock"+CQ.instance.GetItemIndexSpriteIndex(index).ToString(), 1);
            root.GetChild(index + 1).GetChild(2).gameObject.SetActive(false);

            showRoot.gameObject.SetActive(true);
        }
        else
        {
            // The tip shows only when its key exists and holds 1; otherwise the locked text is
            // shown along with child 5, which unlockTip hides once the tip is unlocked.
            if (CQ.checkKeyExist("itemTipIsUnlock" + index) && CQ.LoadGameData("itemTipIsUnlock" + index) == 1)
            {
                tipRoot.GetChild(0).GetChild(1).GetComponent<Text>().text = tip.Text + ":\n" + ts.CollectionList[index].Tip.Text;

                tipRoot.GetChild(0).GetChild(5).gameObject.SetActive(false);
            }
            else
            {
                tipRoot.GetChild(0).GetChild(1).GetComponent<Text>().text = locked.Text;

                tipRoot.GetChild(0).GetChild(5).gameObject.SetActive(true);
            }

            tipRoot.gameObject.SetActive(true);
        }
        cni.CheckNew();
    }

    //点击左或右箭头调用的接口
    public void LeftOrRightArrow(int direction)
    {
        // Both panels close first because Click opens only the one that fits the new entry's
        // state; Find looks the slot up by name, so from entry 4 a direction of 1 finds "5".
        showRoot.gameObject.SetActive(false);
        tipRoot.gameObject.SetActive(false);
        Click(root.transform.Find((NowIndex + direction).ToString()));
    }

     public void OnLookADButtonClicked()
    {
        if (AdvertismentManager.Instance.isRewardVideoReady())
        {
            // The callback is handed to the OnGettingTip stream instead of running here, and it
            // reads NowIndex only when it runs.
            AdvertismentManager.Instance.OnGettingTip.OnNext(unlockTip);
        }else{
            GameSceneMgr.instance.showAlert();
        }
    }

    /// <summary>
    /// Saves the unlock for whichever entry is open at that moment, then shows its tip in the same
    /// format Click uses.
    /// </summary>
    private void unlockTip(){
        Debug.Log("here");
            CQ.SaveGameDic("itemTipIsUnlock"+NowIndex,1);
            Debug.Log("here1");
            tipRoot.GetChild(0).GetChild(1).gameObject.SetActive(true);
             Debug.Log("here2");
            tipRoot.GetChild(0).GetChild(5).gameObject.SetActive(false);
            tipRoot.GetChild(0).GetChild(1).GetComponent<Text>().text = tip.Text+":\n" + ts.CollectionList[NowIndex].Tip.Text;
    }
}
