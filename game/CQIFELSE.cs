/*
 * Node action that branches on whether target is active, calling CheckCompletion on ifFinish if it
 * is and on elseFinish if not, and skipping an unassigned controller.
 */
using UnityEngine;

public class CQIFELSE : NodeCompleteAction
{
    public GameObject target;
    public NodeController ifFinish;
    public NodeController elseFinish;
    public override string GetTypeName()
    {
        return "沙雕系/判断物体关闭If Else型操作";
    }
    public override void OnComplete()
    {
        // activeSelf reads the object's own flag, so a target switched on under an inactive parent
        // still takes the if branch.
        if (target.activeSelf)
        {
            if (ifFinish != null)
            {
                ifFinish.CheckCompletion();
            }
        }
        else
        {
            if (elseFinish != null)
            {
                elseFinish.CheckCompletion();
            }
        }
        FinishActing = true;
    }
}
