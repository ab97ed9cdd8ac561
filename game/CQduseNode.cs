/*
 * Node action that hands control straight to ActionAfterFinish when BagCon.duseDieOrWin is false.
 * Otherwise Update polls the flag each frame and reruns OnComplete after StartDelay once it
 * clears. FinishActing is set in both cases.
 */
using UnityEngine;

public class CQduseNode : NodeCompleteAction
{
    bool isOk = false;
    public NodeController ActionAfterFinish;
    public override string GetTypeName()
    {
        return "沙雕系/开启堵塞后会堵塞后面的操作";
    }
    public override void OnComplete()
    {
        isOk = true;
        if (BagCon.instance.duseDieOrWin == false)
        {
            isOk = false;
            ActionAfterFinish.CheckCompletion();
            FinishActing = true;
        }
        FinishActing = true;
    }
    private void Update()
    {
        if (isOk)
        {
            print("堵塞");
            if (BagCon.instance.duseDieOrWin == false)
            {
                isOk = false;
                Invoke("OnComplete", StartDelay);
            }
        }
    }
}
