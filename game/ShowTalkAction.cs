/*
 * Starts a talk through ITalkManager and finishes at once without waiting for it; Callback's
 * observable, or null when unset, is passed along.
 */
using UnityEngine;
using Zenject;
/// <summary>
/// 播放一段talk，可以选择播放完毕后进行别的操作
/// </summary>
public class ShowTalkAction : NodeCompleteAction
{
    [Inject] ITalkManager _tm;

    public TalkInfoBase talk;
    public NodeController Callback;

    public override string GetTypeName() => "对话/显示对话";
    public override void OnComplete()
    {
        _tm.ShowTalk(talk, Callback?Callback.GetObservable(): null);
        FinishActing = true;
    }
}
