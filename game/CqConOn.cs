/*
 * Node action that sets BagCon.ismove back to true, undoing CqConOff, then sets FinishActing.
 */
using UnityEngine;

public class CqConOn : NodeCompleteAction
{
    public override string GetTypeName()
    {
        return "沙雕系/开启场景移动操作";
    }
    public override void OnComplete()
    {
        BagCon.instance.ismove = true;
        FinishActing = true;
    }
}
