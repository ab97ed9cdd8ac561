/*
 * Node action that disables every Animator in hideAni and enables every one in showAni, skipping
 * an unassigned array, then sets FinishActing.
 */
using UnityEngine;

public class CQHideComponet : NodeCompleteAction
{
	public Animator[] hideAni;
	public Animator[] showAni;
    public override string GetTypeName()
    {
        return "沙雕系/关闭或开启组件";
    }
    public override void OnComplete()
	{
		if (hideAni!=null){
		for (int i = 0; i < hideAni.Length;i++)
		{
			hideAni[i].enabled = false;
			}
		}
		if (showAni != null)
		{
			for (int i = 0; i < showAni.Length; i++)
			{
				showAni[i].enabled = true;
			}
		}
		FinishActing = true;
	}
}
