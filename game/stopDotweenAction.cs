/*
 * Node action that, once completed, kills the looping sequence in the referenced g6_fly and marks
 * itself finished. The g6_fly Start must already have run so that s is set.
 */
using NodeCanvas.Framework;
using UnityEngine;
using DG.Tweening;
/// <summary>
/// 停止火箭运动的节点
/// </summary>
public class stopDotweenAction : NodeCompleteAction
{
    public g6_fly fly;
    public override string GetTypeName()
    {
        return "小游戏/6/停止动画";
    }
    public override void OnComplete()
    {
        fly.s.Kill();
        FinishActing = true;
    }
}
