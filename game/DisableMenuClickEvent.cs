/*
 * Sets the enabled flag of the NodeController on the active objects named SetBtn and TipBtn to
 * EnableOrDisable, so true enables both and false disables both.
 */
using System.Collections.Generic;
using UnityEngine;

public class DisableMenuClickEvent : NodeCompleteAction
{
    public bool EnableOrDisable;
    public List<GameObject> UndisableTarget;

    public override string GetTypeName() => "沙雕系/禁用（启用）菜单点击事件";
    public override void OnComplete()
    {
        GameObject.Find("SetBtn").GetComponent<NodeController>().enabled = EnableOrDisable;
        GameObject.Find("TipBtn").GetComponent<NodeController>().enabled = EnableOrDisable;
        FinishActing = true;
    }
}
