/*
 * Completion action whose OnComplete does nothing and leaves FinishActing unchanged.
 */
using UnityEngine;
using Zenject;

public class HHH : NodeCompleteAction
{ 
    public override string GetTypeName()
    {
        return "沙雕系/tjia";
    }
    public override void OnComplete()
    {

    }
}
