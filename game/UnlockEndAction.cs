/*
 * Passes the key endislock plus tujianIndex, e.g. endislock2 for index 2, with 1 to
 * CQ.SaveGameDic.
 */
using UnityEngine;

public class UnlockEndAction : NodeCompleteAction
{
    public int tujianIndex;

    public override string GetTypeName() => "沙雕系/解锁结局图鉴";
    public override void OnComplete()
    {
        CQ.SaveGameDic("endislock" + tujianIndex, 1);
        FinishActing = true;
    }
}
