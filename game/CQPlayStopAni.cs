/*
 * Completion action that resumes ani at speed 1 when on is true, or freezes it at speed 0.
 */
using UnityEngine;

public class CQPlayStopAni : NodeCompleteAction
{
	public bool on;
	public Animator ani;
	public override string GetTypeName()
	{
		return "沙雕系/暂停或播放动画";
	}
	public override void OnComplete()
	{
		if (on == true)
		{
			ani.speed = 1;
		}
		else
		{
			ani.speed = 0;
		}
		FinishActing = true;
	}
}
