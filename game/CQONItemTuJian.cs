using UnityEngine;

/// <summary>
/// Completion action that unlocks item itemIndex in the item gallery.
/// </summary>
public class CQONItemTuJian : NodeCompleteAction
{
    public int itemIndex;

    public override string GetTypeName()
    {
        return "沙雕系/解锁道具图鉴";
    }

    public override void OnComplete()
    {
        CQ.SaveGameDic("itemislock" + itemIndex, 1);
        FinishActing = true;
    }
}
