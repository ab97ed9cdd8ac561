/*
 * Base for node actions: GetObservable wraps StartAction in a UniRx coroutine that waits
 * StartDelay seconds, calls OnComplete, and emits every frame until the subclass sets
 * FinishActing. An override that never sets it keeps the observable running.
 */
using System.Collections;
using UnityEngine;
using UniRx;
using System;

public abstract class NodeCompleteAction : MonoBehaviour, INodeControllerComponent
{
    public float StartDelay;
    protected bool FinishActing;//完成动作的总标记

    public abstract string GetTypeName();

    //发送指令
    public abstract void OnComplete();

    IEnumerator StartAction(IObserver<Unit> observer)
    {
        // Reset so a repeated run waits for the new OnComplete rather than finishing on the
        // previous run's flag.
        FinishActing = false;
        //等待开始延时
        yield return new WaitForSeconds(StartDelay);
        OnComplete();
        while (!FinishActing)
        {
            observer.OnNext(Unit.Default);
            yield return null;
        }
        observer.OnNext(Unit.Default);
        observer.OnCompleted();
    }

    public IObservable<Unit> GetObservable()
    {
        return Observable.FromCoroutine<Unit>(a => StartAction(a));
    }
}
