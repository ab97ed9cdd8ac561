/*
 * Node action that copies isOn into BagCon.duseDieOrWin; while that is true, CQDie and CQduseNode
 * hold back until it is turned off.
 */
using UnityEngine;

public class CQDuSeDieOrWin : NodeCompleteAction
{
    public bool isOn;
    public override string GetTypeName()
    {
        return "沙雕系/打开或关闭堵塞死亡胜利";
    }
    public override void OnComplete()
    {
        if (isOn)
        {
            BagCon.instance.duseDieOrWin = true;
        }
        else
        {
            BagCon.instance.duseDieOrWin = false;
        }
        FinishActing = true;
    }
}
