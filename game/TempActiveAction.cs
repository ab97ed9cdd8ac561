/*
 * Activates every object, waits InactiveDelay milliseconds through Task.Delay, then deactivates
 * them all and finishes; e.g. 1500 keeps them active for 1.5 s.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using Zenject;

public class TempActiveAction : NodeCompleteAction
{
    public int InactiveDelay;
    public GameObject[] gos;
    public override string GetTypeName() => "物体操作/临时激活物体";

    public async override void OnComplete()
    {
        Array.ForEach(gos, n => {
            n.SetActive(true);
        });
        await Task.Delay(InactiveDelay);
        Array.ForEach(gos, n => {
            n.SetActive(false);
        });
        FinishActing = true;
    }
}
