/*
 * Item-use target. A 2D trigger entering sets iscan, and when checkPage is on, only if BagCon's
 * gmc.nowMoveIndex equals usePageIndex. A left mouse release in Update then calls OnComplete if
 * BagCon.selectItem equals itemIndex. OnComplete counts down daishiyongcishu and, when isXiaoHao,
 * uses up a bag item. It fires ActionAfterFinish once the count reaches zero, or SmallAfterFinish
 * before that.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class CQUseItem : NodeCompleteAction,IPointerEnterHandler,IPointerExitHandler
{
    public bool iscan;

    public int itemIndex;

    public bool checkPage;

    public int usePageIndex;

    public bool isXiaoHao=true;
    /// <summary>
    /// Uses still needed; for example, 3 makes the first two uses fire SmallAfterFinish and the
    /// third fire ActionAfterFinish.
    /// </summary>
    public int daishiyongcishu=1;

    public NodeController ActionAfterFinish;
    public NodeController SmallAfterFinish;
    public bool isQiangZhiUse;




    public override string GetTypeName()
    {
        return "沙雕系/使用物品";
    }

    public override void OnComplete()
    {
        if (isXiaoHao)
        {
            if (isQiangZhiUse)
            {
                daishiyongcishu--;
                BagCon.instance.UseItem(itemIndex);
            }
            else
            {
                daishiyongcishu--;
                // Without isQiangZhiUse, the bag is told to use index 999 rather than itemIndex.
                BagCon.instance.UseItem(999);
            }
        }
        else
        {
            daishiyongcishu--;
        }

        if (ActionAfterFinish != null)
        {
            if (daishiyongcishu <= 0)
            {
                ActionAfterFinish.CheckCompletion();
            }
            else
            {
                // Reached only when ActionAfterFinish is set; with it null, SmallAfterFinish never
                // fires.
                if (SmallAfterFinish != null)
                {
                    SmallAfterFinish.CheckCompletion();
                }
            }
        }
        iscan = false;
        FinishActing = true;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
         
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        
    }

    public IEnumerator Up()
    {
        // Waiting one frame keeps iscan true for the next Update, so a release just after leaving
        // the trigger can still count.
        yield return 0;
        iscan = false;
    }

    private void Update()
    {
        if (iscan == true && Input.GetMouseButtonUp(0))
        {
            print(BagCon.instance.selectItem);
            if (BagCon.instance.selectItem == itemIndex)
            {
                print("使用道具");
                OnComplete();

            }
            // Cleared on any release, matching item or not, so the trigger must be entered again
            // before another use.
            iscan = false;
        }
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        StartCoroutine(Up());
        print("退出使用范围");
    }


    private void OnTriggerEnter2D(Collider2D col)
    {
        if (checkPage == true)
        {
            if (BagCon.instance.gmc.nowMoveIndex == usePageIndex)
            {
                print("进入使用范围");
                iscan = true;
            }
        }else
        {
            print("进入使用范围");
            iscan = true;
        }
    }

}
