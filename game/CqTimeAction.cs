using UnityEngine;

/// <summary>
/// Countdown action: once completed, it waits time seconds and then runs ActionAfterFinish once.
/// </summary>
public class CqTimeAction : NodeCompleteAction
{
    public float time;
    bool isStart;
    float leftTime;
    public NodeController ActionAfterFinish;

    public override string GetTypeName()
    {
        return "沙雕系/计时型事件";
    }
    public override void OnComplete()
    {
        if (!isStart) leftTime = time;
        isStart = true;
        // Finishes at once; the countdown keeps running in Update afterwards.
        FinishActing = true;
    }

    private void Update()
    {
        if(isStart){
            // Each countdown starts again from time, so a trigger after expiry waits in full too.
            leftTime-=Time.deltaTime;
            if(leftTime<= 0){
                isStart = false;
                if(ActionAfterFinish != null){
                    ActionAfterFinish.CheckCompletion();
                }
            }
        }
    }

}
