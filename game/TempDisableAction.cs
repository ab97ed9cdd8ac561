/*
 * Deactivates every object, waits InactiveDelay milliseconds through Task.Delay, then reactivates
 * them all and finishes; e.g. 500 hides them for half a second.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using Zenject;

public class TempDisableAction : NodeCompleteAction
{
    public int InactiveDelay;
    public GameObject[] gos;

    public override string GetTypeName() => "物体操作/临时隐藏物体";

    public async override void OnComplete()
    {
        Array.ForEach(gos, n => {
            n.SetActive(false);
        });
        await Task.Delay(InactiveDelay);
        Array.ForEach(gos, n => {
            n.SetActive(true);
        });
        FinishActing = true;
    }
}
