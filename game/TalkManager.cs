using System;
using UniRx;

/// <summary>
/// 播放对话：TalkInfoBase 没有可显示的内容，对话立即结束，然后执行回调
/// </summary>
public class TalkManager : ITalkManager
{
    public void ShowTalk(TalkInfoBase talk, IObservable<Unit> callback)
    {
        // Nothing to show, so the talk is over at once and the callback runs now.
        if (callback != null)
        {
            callback.Subscribe();
        }
    }
}
