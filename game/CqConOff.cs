/*
 * Node action that sets BagCon.ismove to false, the flag CqConOn turns back on, then sets
 * FinishActing.
 */
using UnityEngine;

public class CqConOff : NodeCompleteAction
{
    public override string GetTypeName()
    {
        return "沙雕系/禁止场景移动操作";
    }
    public override void OnComplete()
    {
        BagCon.instance.ismove = false;
        FinishActing = true;
    }
}
