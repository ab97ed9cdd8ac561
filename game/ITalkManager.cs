/*
 * Plays a talk for ShowTalkAction, then runs the callback observable when one is given.
 */
using System;
using UniRx;

public interface ITalkManager
{
    void ShowTalk(TalkInfoBase talk, IObservable<Unit> callback);
}
