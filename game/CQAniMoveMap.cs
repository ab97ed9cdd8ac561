/*
 * Node action that scrolls the scene to map page moveTo over time seconds through BagCon's
 * GameMoveCon, then sets FinishActing.
 */
using UnityEngine;

public class CQAniMoveMap : NodeCompleteAction
{
    public int moveTo;
    public float time;
    public override string GetTypeName()
    {
        return "沙雕系/定位到地图页面";
    }
    public override void OnComplete()
    {
        BagCon.instance.gmc.MoveGame(moveTo, time);
        FinishActing = true;
    }
}
