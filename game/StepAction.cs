/*
 * Runs the first step whose checkpoints are not all complete, or AllCompleteAction once none
 * remain, and waits for that NodeController to finish. A step with no checkpoints counts as
 * complete; e.g. with A done and B and C pending, only B runs.
 */
using System.Collections.Generic;
using System.Linq;
using UniRx;
using Cysharp.Threading.Tasks;
using UnityEngine;

public class StepAction: NodeCompleteAction
{
    public List<Step> Steps;
    public NodeController AllCompleteAction;
    public override string GetTypeName() => "根据检测点进行步骤操作";

    public async override void OnComplete()
    {
        var remainSteps = Steps.Where(n => n.FinishCheckPoints.All(m => m.IsComplete) == false).ToList();
        if (remainSteps.Count > 0)
        {
            await remainSteps[0].Action.GetObservable().ToUniTask();
        }
        else
        {
            await AllCompleteAction.GetObservable().ToUniTask();
        }
        FinishActing = true;
    }

    [System.Serializable]
    public class Step
    {
        public NodeController Action;
        public List<Checkpoint> FinishCheckPoints;
    }
}
