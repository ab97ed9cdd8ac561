/*
 * Keeps the player's bag: a list of item ids shown in four ordinary slots plus one synthesis slot,
 * all children of bagRoot, with 999 meaning "no item" in hcItem and selectItem. Start builds a
 * top-sorted canvas and reorders the slot children, then Init clears the slots and the list. After
 * that, GetItem, UseItem and UpdateShow keep the list and the slot graphics in step. BagItem
 * writes selectItem and selecthc during a drag, CQBagHeCheng reads them to move items into or out
 * of the synthesis slot, and the node actions reach this state through the static instance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
public class BagCon : MonoBehaviour
{
    /// <summary>
    /// Static handle set in Start that every other script uses to reach the bag, so it is null
    /// until this Start has run.
    /// </summary>
    public static BagCon instance;
    public GameMoveCon gmc;
    public Transform bagRoot;
    public List<int> items;
    public Transform getRoot;
    /// <summary>
    /// Number of ordinary slots, bagRoot children 1 to maxcount; Start resets it to 4 whatever the
    /// Inspector holds.
    /// </summary>
    public int maxcount=4;
    /// <summary>
    /// Item held in the synthesis slot (bagRoot child 0), or 999 when that slot is empty.
    /// </summary>
    public int hcItem=999;
    public int selectItem=999;
    public bool ismove=true;
    public bool selecthc;
    /// <summary>
    /// Recipes checked by CQBagHeCheng: only arrays of exactly three ids count, and entry 2 is the
    /// item produced.
    /// </summary>
    public int[] hecheng1;
    public int[] hecheng2;
    public int[] hecheng3;
    public Transform game;
    public bool duseDieOrWin;//true为死亡
    public bool isCon;//是否是操作
    [Inject]
    GameSceneManager gsm;
    public GameObject moveConRoot;
    public GameObject Bag;
    void Start()
    {
        // The added Canvas uses override sorting at order 99 on the "Scene" layer to draw the bag
        // above the scene, and the GraphicRaycaster lets its slots receive pointer events.
        gameObject.AddComponent<Canvas>();
        transform.GetComponent<Canvas>().overrideSorting = true;
        transform.GetComponent<Canvas>().sortingLayerName = "Scene";
        transform.GetComponent<Canvas>().sortingOrder = 99;
        gameObject.AddComponent<GraphicRaycaster>();
        // Must run before any redraw, because UpdateShow and UseItem address slots by sibling
        // index with child 0 as the synthesis slot.
        InitNewBag();
        maxcount = 4;
        gmc = transform.parent.Find("MoveCon").GetComponent<GameMoveCon>();
        instance = this;
        Init();
    }
    /// <summary>
    /// Hides all five slot children and starts an empty list.
    /// </summary>
    void Init()
    {
        int l = Random.Range(0, gsm.color1.Length);
        for (int i = 0; i < 5; i++)
        {
            bagRoot.GetChild(i).gameObject.SetActive(false);
        }
        items = new List<int>();
    }
    public void GetItem(int item)
    {
        // When the bag already holds maxcount items the item is not stored, but the pickup display
        // below still shows it.
        if (items.Count<maxcount)
        {
            items.Add(item);
            UpdateShow(item);
        }
        // getRoot's popup shows the item's sprite from CQ.instance.items, indexed directly by item
        // id.
        getRoot.GetChild(0).GetChild(1).GetComponent<Image>().sprite = CQ.instance.items[item];
        getRoot.gameObject.SetActive(true);
    }
    /// <summary>
    /// Redraws every slot from scratch: hides slots 1 to maxcount, shows one slot per list entry in
    /// list order, then shows slot 0 only when hcItem is set.
    /// </summary>
    public void UpdateShow(int item)
    {
        Debug.Log(items.Count);
        // Example: with maxcount 4 and items [3,7], slots 1 to 4 are hidden, then slot 1 shows
        // item 3 and slot 2 shows item 7, leaving 3 and 4 hidden.
        for (int i=0;i<maxcount;i++)
        {
            print(i + 1);
            bagRoot.GetChild(i + 1).gameObject.SetActive(false);
        }
        for (int i = 0; i < items.Count; i++)
        {
            bagRoot.GetChild(i + 1).GetComponent<Image>().enabled = true;
            bagRoot.GetChild(i + 1).GetComponent<BagItem>().itemid = items[i];
            bagRoot.GetChild(i + 1).GetComponent<Image>().sprite = CQ.instance.items[items[i]];
            bagRoot.GetChild(i + 1).GetChild(0).GetComponent<Image>().sprite = CQ.instance.items[items[i]];
            bagRoot.GetChild(i + 1).GetChild(0).gameObject.SetActive(true);
            bagRoot.GetChild(i + 1).gameObject.SetActive(true);
        }
        bagRoot.GetChild(0).gameObject.SetActive(false);
        if (hcItem != 999)
        {
            bagRoot.GetChild(0).GetComponent<Image>().enabled = true;
            bagRoot.GetChild(0).GetComponent<BagItem>().itemid = hcItem;
            bagRoot.GetChild(0).GetComponent<Image>().sprite = CQ.instance.items[hcItem];
            bagRoot.GetChild(0).GetChild(0).GetComponent<Image>().sprite = CQ.instance.items[hcItem];
            bagRoot.GetChild(0).GetChild(0).gameObject.SetActive(true);
            bagRoot.GetChild(0).gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Without an argument it uses the item currently being dragged (selectItem), and it always
    /// clears selectItem at the end.
    /// </summary>
    public void UseItem(int iid = 999)
    {
        int sid1;
        if (iid != 999)
        {
            sid1 = iid;
        }
        else
        {
            sid1 = selectItem;
        }
        // An id held in the list is removed from it, unless it is being dragged from the synthesis
        // slot and is also the synthesis item; in that case only the synthesis slot is emptied.
        if (items.Contains(sid1))
        {
            if (selecthc && hcItem == sid1)
            {
                hcItem = 999;
                bagRoot.GetChild(0).gameObject.SetActive(false);
            }
            else
            {
                // List.Remove drops only the first matching id, so a duplicate stays; the loops
                // below repeat UpdateShow's redraw of slots 1 to maxcount without touching slot 0.
                items.Remove(sid1);
                for (int i = 0; i < maxcount; i++)
                {
                    bagRoot.GetChild(i + 1).gameObject.SetActive(false);
                }
                for (int i = 0; i < items.Count; i++)
                {
                    bagRoot.GetChild(i + 1).GetComponent<Image>().enabled = true;
                    bagRoot.GetChild(i + 1).GetComponent<BagItem>().itemid = items[i];
                    bagRoot.GetChild(i + 1).GetComponent<Image>().sprite = CQ.instance.items[items[i]];
                    bagRoot.GetChild(i + 1).GetChild(0).GetComponent<Image>().sprite = CQ.instance.items[items[i]];
                    bagRoot.GetChild(i + 1).GetChild(0).gameObject.SetActive(true);
                    bagRoot.GetChild(i + 1).gameObject.SetActive(true);
                }
            }
        }else if (hcItem==sid1)
        {
            hcItem = 999;
            bagRoot.GetChild(0).gameObject.SetActive(false);
        }
        selectItem = 999;
    }
    public bool IsHaveItem(int id)
    {
        return items.Contains(id);
    }
    public void WinOrDieHidePanel()
    {
        moveConRoot.SetActive(false);
        Bag.SetActive(false);
    }
    /// <summary>
    /// Puts the child named i5 first and i1 to i4 after it, so child indexes 0 to 4 are the
    /// synthesis slot followed by ordinary slots 1 to 4.
    /// </summary>
    void InitNewBag()
    {
        bagRoot.Find("i5").SetSiblingIndex(0);
        bagRoot.Find("i1").SetSiblingIndex(1);
        bagRoot.Find("i2").SetSiblingIndex(2);
        bagRoot.Find("i3").SetSiblingIndex(3);
        bagRoot.Find("i4").SetSiblingIndex(4);
    }
}
