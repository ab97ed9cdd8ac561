/*
 * A node action that, once completed, shakes the scene camera for druation seconds at the per-axis
 * strength. It marks itself finished at once, without waiting for the shake to end.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;
using DG.Tweening;
/// <summary>
/// 屏幕抖动的节点
/// </summary>
public class DorvorioScreenVibrate : NodeCompleteAction
{

    public float druation = 2;
    public Vector3 strength = new Vector3(10, 50, 0);
    
    public override string GetTypeName()
    {
        return "沙雕系/抖动屏幕";
    }

    public override void OnComplete()
    {
        print("开始抖动屏幕");
        // Finds the camera by hierarchy path on every call, then shakes with vibrato 10,
        // randomness 90, no snapping and fade-out on.
        GameObject.Find("SceneCanvas/SceneCamera").transform.DOShakePosition(druation, strength, 10, 90, false, true);
        FinishActing = true;
    }

}
