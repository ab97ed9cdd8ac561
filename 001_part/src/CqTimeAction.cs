using UnityEngine;

/// <summary>
/// Countdown action: once completed, it waits time seconds and then runs ActionAfterFinish once.
/// </summary>
public class CqTimeAction : NodeCompleteAction
{
    public float time;
    bool isStart;
    public NodeController ActionAfterFinish;

    public override string GetTypeName()
    {
        return "沙雕系/计时型事件";
    }
    public override void OnComplete()
    {
        isStart = true;
        // Finishes at once; the countdown keeps running in Update afterwards.
        FinishActing = true;
    }

    private void Update()
    {
        if(isStart){
            // time is used up in place, so triggering again after expiry fires on the next frame.
            time-=Time.deltaTime;
            if(time<= 0){
                isStart = false;
                if(ActionAfterFinish != null){
                    ActionAfterFinish.CheckCompletion();
                }
            }
        }
    }

}
