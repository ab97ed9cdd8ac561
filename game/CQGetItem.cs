/*
 * Node action that saves the item as unlocked and adds it to the bag unless isGet is already set,
 * then plays sound 1 on every completion.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
public class CQGetItem : NodeCompleteAction
{
    public int itemIndex;
    public bool isGet;
    [Inject]
    GameSceneManager gsm;
    ///<summary>
    ///如果是超级道具，则不会退订检测
    /// </summary>
    public bool thisIsSuperItem;
    public override string GetTypeName()
    {
        return "沙雕系/得到物品";
    }
    public override void OnComplete()
    {
        if (!isGet)
        {
            CQ.SaveGameDic("itemislock" + itemIndex, 1);
            BagCon.instance.GetItem(itemIndex);
            // An ordinary item sets isGet so later completions skip the pickup, and its own Image,
            // if any, stops receiving clicks; a super item keeps both and can be picked up again.
            if (!thisIsSuperItem)
            {
                isGet = true;
            }
            if (GetComponent<Image>() != null && !thisIsSuperItem)
            {
                GetComponent<Image>().raycastTarget = false;
            }
        }
        SoundController.instance.PlaySoundEffect(SoundController.instance.acs[1], false, 1);
        FinishActing = true;
    }
}
