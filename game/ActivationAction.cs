/*
 * Shows and hides the listed GameObjects when the node fires, then finishes at once. Objects in
 * ActivateGos are switched on before those in DeactivateGos are switched off, so an object in both
 * lists ends up inactive.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using Zenject;
/// <summary>
/// 控制游戏对象激活状态
/// </summary>
public class ActivationAction : NodeCompleteAction
{
    public List<GameObject> ActivateGos = new List<GameObject>();
    public List<GameObject> DeactivateGos = new List<GameObject>();
    public bool IgnoreActivationRecorder;
    public override string GetTypeName() => "物体操作/激活或隐藏物体";
    public override void OnComplete()
    {
        Debug.Log("ActivationAction.name = " + name);
        
        foreach (var item in ActivateGos)
        {
            // An object carrying an ActivationRecorder is switched through that recorder unless
            // IgnoreActivationRecorder is set; any other object is toggled directly with
            // SetActive.
            if (item.GetComponent<ActivationRecorder>() && !IgnoreActivationRecorder)
            {
                item.GetComponent<ActivationRecorder>().SetActive(true);
            }
            else
            {
                item.SetActive(true);
            }
        }
        foreach (var item in DeactivateGos)
        {
            if (item.GetComponent<ActivationRecorder>() && !IgnoreActivationRecorder)
            {
                item.GetComponent<ActivationRecorder>().SetActive(false);
            }
            else
            {
                item.SetActive(false);
            }
        }
        FinishActing = true;
    }
}
