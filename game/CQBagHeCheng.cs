/*
 * Drop target for dragged bag items, armed when a 2D trigger enters it and disarmed on exit or
 * after each mouse release. On a release while armed it reads BagCon's selectItem and selecthc. An
 * item dragged from the synthesis slot goes back to the ordinary slots. An item dropped on the
 * synthesis target either fills the empty synthesis slot or is tried against BagCon's three
 * recipes together with the item already there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
public class CQBagHeCheng : MonoBehaviour
{
    public bool iscan;
    public bool isHCItem;
    GameSceneManager gsm;
    void Start()
    {
    }
    void Update()
    {
        // Relies on BagItem clearing selectItem one frame after release, so the value is still set
        // here.
        if (iscan)
        {
            if (Input.GetMouseButtonUp(0))
            {
                print(BagCon.instance.selectItem);
                // Dragging from the synthesis slot: its item returns to the list only when an
                // ordinary slot is free; otherwise nothing moves.
                if (BagCon.instance.selecthc)
                {
                    if (BagCon.instance.selectItem != 999)
                    {
                        if (BagCon.instance.items.Count < BagCon.instance.maxcount && BagCon.instance.hcItem != 999)
                        {
                            BagCon.instance.items.Add(BagCon.instance.hcItem);
                            BagCon.instance.hcItem = 999;
                            Debug.Log("here");
                            BagCon.instance.UpdateShow(1);
                        }
                        print("从合成到普通格子");
                    }
                }
                else
                {
                    // Only a target flagged isHCItem accepts items from the ordinary slots; a drop
                    // on any other target just disarms it.
                    if (isHCItem)
                    {
                        if (BagCon.instance.selectItem != 999)
                        {
                            // Empty synthesis slot: the dragged item moves from the list into it,
                            // so items [2,6] with 6 dropped give hcItem 6 and items [2].
                            if (BagCon.instance.hcItem == 999)
                            {
                                BagCon.instance.hcItem = BagCon.instance.selectItem;
                                BagCon.instance.items.Remove(BagCon.instance.selectItem);
                                BagCon.instance.UpdateShow(1);
                            }
                            else
                            {

                                //继续判断是否可以合成
                                print("判断可否合成");
                                // Each recipe is copied into a list so ids can be removed while
                                // matching; an array of any other length leaves its list empty and
                                // is skipped.
                                List<int> c1 = new List<int>();
                                if (BagCon.instance.hecheng1.Length == 3)
                                {
                                    c1.Add(BagCon.instance.hecheng1[0]);
                                    c1.Add(BagCon.instance.hecheng1[1]);
                                    c1.Add(BagCon.instance.hecheng1[2]);
                                }
                                List<int> c2 = new List<int>();
                                if (BagCon.instance.hecheng2.Length == 3)
                                {
                                    c2.Add(BagCon.instance.hecheng2[0]);
                                    c2.Add(BagCon.instance.hecheng2[1]);
                                    c2.Add(BagCon.instance.hecheng2[2]);
                                }
                                List<int> c3 = new List<int>();
                                if (BagCon.instance.hecheng3.Length == 3)
                                {
                                    c3.Add(BagCon.instance.hecheng3[0]);
                                    c3.Add(BagCon.instance.hecheng3[1]);
                                    c3.Add(BagCon.instance.hecheng3[2]);
                                }
                                bool isok = false;
                                // A recipe matches when the synthesis item and the dragged item
                                // are two separate entries among its three. Example: with hecheng1
                                // {4,5,9}, hcItem 4 and 5 dragged, removing 4 leaves {5,9}, which
                                // holds 5. So 5 leaves the bag, and item 9 is added and saved as
                                // unlocked.
                                if (BagCon.instance.hecheng1.Length == 3 && c1.Contains(BagCon.instance.hcItem))
                                {
                                    c1.Remove(BagCon.instance.hcItem);
                                    if (c1.Contains(BagCon.instance.selectItem))
                                    {
                                        //进行合成
                                        BagCon.instance.items.Remove(BagCon.instance.selectItem);
                                        // ZeroHCItem clears the synthesis slot one frame later,
                                        // after GetItem has added the product.
                                        StartCoroutine(ZeroHCItem());
                                        BagCon.instance.GetItem(BagCon.instance.hecheng1[2]);
                                        CQ.SaveGameDic("itemislock" + BagCon.instance.hecheng1[2], 1);
                                        isok = true;
                                    }
                                }
                                // isok keeps a later recipe from also firing once one has matched;
                                // recipes are tried in the order 1, 2, 3.
                                if (BagCon.instance.hecheng2.Length == 3 && !isok && c2.Contains(BagCon.instance.hcItem))
                                {
                                    c2.Remove(BagCon.instance.hcItem);
                                    if (c2.Contains(BagCon.instance.selectItem))
                                    {
                                        //进行合成
                                        BagCon.instance.items.Remove(BagCon.instance.selectItem);
                                        StartCoroutine(ZeroHCItem());
                                        BagCon.instance.GetItem(BagCon.instance.hecheng2[2]);
                                        CQ.SaveGameDic("itemislock" + BagCon.instance.hecheng2[2], 1);
                                        print("合成道具图鉴解锁");
                                        isok = true;
                                    }
                                }
                                if (BagCon.instance.hecheng3.Length == 3 && !isok && c3.Contains(BagCon.instance.hcItem))
                                {
                                    c3.Remove(BagCon.instance.hcItem);
                                    if (c3.Contains(BagCon.instance.selectItem))
                                    {
                                        //进行合成
                                        BagCon.instance.items.Remove(BagCon.instance.selectItem);
                                        StartCoroutine(ZeroHCItem());
                                        BagCon.instance.GetItem(BagCon.instance.hecheng3[2]);
                                        CQ.SaveGameDic("itemislock" + BagCon.instance.hecheng3[2], 1);
                                    }
                                }
                            }
                            print("放入合成");
                        }
                    }
                }
                // Any release while armed disarms the target, whether or not anything moved.
                iscan = false;
            }
        }
    }
    /// <summary>
    /// Any 2D collider entering arms the target; the collider's name is logged.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        print(col.name);
        iscan = true;
    }
    public IEnumerator Up()
    {
        yield return 0;
        iscan = false;

    }
    /// <summary>
    /// Waits one frame, then empties the synthesis slot, clears the selection and redraws the bag.
    /// </summary>
    public IEnumerator ZeroHCItem()
    {
        yield return 0;
        BagCon.instance.hcItem = 999;
        BagCon.instance.selectItem = 999;
        BagCon.instance.UpdateShow(1);
    }
    private void OnTriggerExit2D(Collider2D col)
    {
        iscan = false;
        print("退出使用范围");
    }
}
