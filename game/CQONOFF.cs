/*
 * Toggle action: each completion flips on, then triggers onAfterFinish if on became true or
 * offAfterFinish if it became false. An initial false therefore runs the on branch first.
 */
using UnityEngine;

public class CQONOFF : NodeCompleteAction
{
    public bool on;
    public NodeController onAfterFinish;
    public NodeController offAfterFinish;

    public override string GetTypeName()
    {
        return "沙雕系/开关型事件";
    }
    public override void OnComplete()
    {
        on=!on;
        if (!on)
        {
            if (offAfterFinish != null)
            {
                offAfterFinish.CheckCompletion();
            }
        }
        else
        {
            if (onAfterFinish != null)
            {
                onAfterFinish.CheckCompletion();
            }
        }
        FinishActing = true;
    }

}
