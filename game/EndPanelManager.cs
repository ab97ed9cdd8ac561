/*
 * Endings gallery. Awake spawns one item under root per CollectionList entry, each named by its
 * entry index, and each enable refreshes them from the saved "endislock" and "newendislock" keys.
 * Those keys go through CQ.instance.GetEndIndexSpriteIndex. Click opens an entry: an unlocked one
 * shows its image, text and name and clears its new badge. A locked one shows its tip, which an ad
 * can unlock per entry. NowIndex links Click, the arrow buttons and UnlockTip.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class EndPanelManager : MonoBehaviour
{
    public int maxcount = 3;
    public CollectionListInfo ts;
    public GameObject item;
    public Transform root;
    public Transform showRoot;
    public Transform tipRoot;
    public CQCheckNewItem cni;

    public MultiLanguageText tip;
    public MultiLanguageText locked;

    [Inject]
    private DiContainer _container;
    /// <summary>
    /// Entry index last opened by Click.
    /// </summary>
    int NowIndex;
    private void Awake()
    {
        Init();
    }

    void OnEnable()
    {
        CheckUpdate();
    }
    void Init()
    {
        for (int i = 0; i < ts.CollectionList.Count; i++)
        {
          
            // Made through the Zenject container so injections on the item are filled; the name is
            // the index Click parses.
            var IT = _container.InstantiatePrefab(item, root);
            IT.name = i.ToString();
            IT.SetActive(true);
        }
    }

    void CheckUpdate()
    {
        // Root child 0 is not a spawned item, so child i holds entry i-1; for example, entry 0
        // sits in child 1.
        for (int i = 1; i <= ts.CollectionList.Count; i++)
        {
            
            if (CQ.checkKeyExist("endislock" + CQ.instance.GetEndIndexSpriteIndex(i-1)))
            {
                root.GetChild(i).gameObject.GetComponent<Image>().raycastTarget = true;
                root.GetChild(i).GetChild(0).gameObject.SetActive(true);
                root.GetChild(i).GetChild(1).gameObject.SetActive(true);
                root.GetChild(i).GetChild(1).GetChild(0).GetComponent<Image>().sprite = CQ.instance.ends[CQ.instance.GetEndIndexSpriteIndex(i - 1)];
                // Child 2, the new badge, shows until a "newendislock" key exists, which Click
                // saves on opening the entry.
                if (!CQ.checkKeyExist("newendislock" + CQ.instance.GetEndIndexSpriteIndex(i - 1)))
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
                // Locked items stay clickable so Click can show their tip view.
                root.GetChild(i).gameObject.GetComponent<Image>().raycastTarget = true;
                root.GetChild(i).GetChild(0).gameObject.SetActive(false);
                root.GetChild(i).GetChild(1).gameObject.SetActive(false);
                root.GetChild(i).GetChild(2).gameObject.SetActive(false);
            }
        }
    }

    public void Click(Transform tr)
    {
        int index = int.Parse(tr.name);

        // Children 3 and 4 of both panels: the first entry hides 4 and the last hides 3; with 5
        // entries, root has 6 children, so the last index is 4.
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


        if (CQ.checkKeyExist("endislock" + CQ.instance.GetEndIndexSpriteIndex(index).ToString()))
        {
            showRoot.GetChild(0).GetChild(0).GetComponent<Image>().sprite = CQ.instance.ends[CQ.instance.GetEndIndexSpriteIndex(index)];
            showRoot.GetChild(0).GetChild(1).GetComponent<Text>().text = ts.CollectionList[index].Describe.Text;
            showRoot.GetChild(0).GetChild(5).GetChild(0).GetComponent<Text>().text = ts.CollectionList[index].CollectionName.Text;
            showRoot.gameObject.SetActive(true);
            CQ.SaveGameDic("newendislock" + CQ.instance.GetEndIndexSpriteIndex(index).ToString(), 1);

            // index+1 skips root child 0 to reach this entry's item and clear its badge.
            root.GetChild(index+1).GetChild(2).gameObject.SetActive(false);
        }
        else
        {
            // The tip key uses the list index itself, while the ending keys use the mapped sprite
            // index.
            if (CQ.checkKeyExist("endTipIsUnlock" + index)&&CQ.LoadGameData("endTipIsUnlock" + index) == 1)
            {
                tipRoot.GetChild(0).GetChild(5).gameObject.SetActive(false);
                tipRoot.GetChild(0).GetChild(1).GetComponent<Text>().text = tip.Text + ":\n" + ts.CollectionList[index].Tip.Text;
            }
            else
            {
                tipRoot.GetChild(0).GetChild(5).gameObject.SetActive(true);
                        tipRoot.GetChild(0).GetChild(1).GetComponent<Text>().text = locked.Text;

                

            }

           tipRoot.gameObject.SetActive(true);


        }


        cni.CheckNew();

        NowIndex = index;

    }
    public void LeftOrRightArrow(int direction)
    {
        showRoot.gameObject.SetActive(false);
        tipRoot.gameObject.SetActive(false);
        // The next item is found by name; for example, NowIndex 3 with direction -1 opens "2".
        Click(root.Find((NowIndex + direction).ToString()));
    }


    public void OnLoockADbuttonClicked()
    {

        if (AdvertismentManager.Instance.isRewardVideoReady())
        {
            // UnlockTip is pushed as the callback and reads NowIndex when it runs.
            AdvertismentManager.Instance.OnGettingTip.OnNext(UnlockTip);
        }
        else
        {
            GameSceneMgr.instance.showAlert();
        }

    }

    void UnlockTip()
    {
        CQ.SaveGameDic("endTipIsUnlock" + NowIndex, 1);
        // Shows the text field and hides child 5, the locked state, as Click does for an unlocked
        // tip.
        tipRoot.GetChild(0).GetChild(1).gameObject.SetActive(true);
        tipRoot.GetChild(0).GetChild(5).gameObject.SetActive(false);
        tipRoot.GetChild(0).GetChild(1).GetComponent<Text>().text = tip.Text + ":\n" + ts.CollectionList[NowIndex].Tip.Text;
    }
}
