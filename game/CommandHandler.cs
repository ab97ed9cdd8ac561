/*
 * Runs observables one at a time through a reactive queue: only the head of ActionQueue is
 * subscribed, and each queued observable is wrapped to remove itself on completion, error or
 * disposal, which lets the remove observer start the next head. ExecuteCommand picks where a new
 * observable goes, and the suspend flag holds back starting any head until it turns false again.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

public class CommandHandler
{
    private ReactiveCollection<IObservable<Unit>> ActionQueue;
    private CompositeDisposable cd;
    private BoolReactiveProperty suspend;

    public enum ExecuteType
    {
        DontExecuteWhenActionExist,
        AddToQueue,
        AddToQueueAsFirst,
        CancelCurrentAndAddToQueueAsFirst,
        FreeAction
    }

    public CommandHandler()
    {
        suspend = new BoolReactiveProperty(false);
        ActionQueue = new ReactiveCollection<IObservable<Unit>>();
        cd = new CompositeDisposable();

        // Only the add that makes the item the sole entry starts it; later adds wait behind the
        // running head.
        ActionQueue.ObserveAdd().Where(_ => (!suspend.Value) && ActionQueue.Count == 1).Subscribe(_ =>
        {
            ActionQueue[0].Subscribe().AddTo(cd);
        });

        // Each removal starts the new head, if one remains, which is what advances the queue.
        ActionQueue.ObserveRemove().Where(_ => (!suspend.Value) && ActionQueue.Count > 0).Subscribe(_ =>
        {
            ActionQueue[0].Subscribe().AddTo(cd);
        });

        suspend.Where((a) => (!a && ActionQueue.Count > 0)).Subscribe(_ =>
        {
            ActionQueue[0].Subscribe().AddTo(cd);
        });
    }

    public void ExecuteCommand(IObservable<Unit> observable, ExecuteType executeType)
    {
        observable = observable.DoOnError(e => { Debug.Log(e); });
        switch (executeType)
        {
            case ExecuteType.DontExecuteWhenActionExist:
                // With any item already queued, the observable is dropped without running.
                if (ActionQueue.Count == 0)
                {
                    // The lambdas capture the variable itself, so after this reassignment they
                    // remove the wrapped instance that is actually queued.
                    observable = observable
                        .DoOnCompleted(() => ActionQueue.Remove(observable))
                        .DoOnCancel(() => ActionQueue.Remove(observable))
                        .DoOnError(_ => ActionQueue.Remove(observable));
                    ActionQueue.Add(observable);
                }
                break;

            case ExecuteType.AddToQueue:
                observable = observable
                    .DoOnCompleted(() => ActionQueue.Remove(observable))
                    .DoOnCancel(() => ActionQueue.Remove(observable))
                    .DoOnError(_ => ActionQueue.Remove(observable));
                ActionQueue.Add(observable);
                break;

            case ExecuteType.AddToQueueAsFirst:
                observable = observable
                    .DoOnCompleted(() => ActionQueue.Remove(observable))
                    .DoOnCancel(() => ActionQueue.Remove(observable))
                    .DoOnError(_ => ActionQueue.Remove(observable));
                // Index 1 places it behind the running head: [A, B] with A running becomes [A, X,
                // B], and X starts when A leaves.
                if (ActionQueue.Count > 0)
                    ActionQueue.Insert(1, observable);
                else
                    ActionQueue.Add(observable);
                break;

            case ExecuteType.CancelCurrentAndAddToQueueAsFirst:
                // While suspended, clearing cd disposes the running head, whose cancel hook
                // removes it, without the remove observer starting the old next item.
                suspend.Value = true;
                cd.Clear();
                observable = observable
                    .DoOnCompleted(() => ActionQueue.Remove(observable))
                    .DoOnCancel(() => ActionQueue.Remove(observable))
                    .DoOnError(_ => ActionQueue.Remove(observable));
                if (ActionQueue.Count > 0)
                    ActionQueue.Insert(0, observable);
                else
                    ActionQueue.Add(observable);
                // Switching suspend back to false starts the new head at index 0.
                suspend.Value = false;
                break;

            case ExecuteType.FreeAction:
                // Not queued or kept in cd, so suspension and cancellation do not reach it.
                observable.Subscribe();
                break;
        }
    }

    public void Suspend()
    {
        suspend.Value = true;
    }

    public void Resume()
    {
        suspend.Value = false;
    }
}
