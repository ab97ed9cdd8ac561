/*
 * Invokes the inspector-assigned UnityEvent listeners synchronously, then finishes the node
 * immediately.
 */
using UnityEngine;
using UnityEngine.Events;

public class UnityEventAction : NodeCompleteAction
{
    public UnityEvent events;
    public override string GetTypeName() => "挂载事件并触发";
    public override void OnComplete()
    {
        events.Invoke();
        FinishActing = true;
    }
}
