/*
 * Listens on the global UniRx MessageBroker for two-choice and image messages and turns each into
 * a coroutine command run through CommandHandler with the message's own ExecuteType. Display is
 * delegated to one registered handler per message kind. The coroutine fails the command when no
 * handler is registered or the handler is already showing; otherwise it shows the message and
 * emits every frame until the handler reports finished. UI components register and release
 * themselves through the Set and Drop methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using Zenject;

/// <summary>
/// 用于显示二选一消息。可以作为全场消息弹窗，也可以用于带选择的任务。
/// </summary>
public class MessageManager : IInitializable
{
    [Inject] CommandHandler _ch;
    public void Initialize()
    {
        MessageBroker.Default.Receive<TwoChoiceMessage>().Subscribe(_ => 
        {   
            // Inside the lambda, _ is the received message and n the observer that FromCoroutine
            // supplies; the coroutine starts when the resulting observable is subscribed.
            _ch.ExecuteCommand(Observable.FromCoroutine<TwoChoiceMessage>(n=>ShowTwoChoiceMessage(n,_)).AsUnitObservable(),_.ExecuteType);
        });
        MessageBroker.Default.Receive<ImageMessage>().Subscribe(_ => 
        { 
            _ch.ExecuteCommand(Observable.FromCoroutine<ImageMessage>(n => ShowImageMessage(n, _)).AsUnitObservable(),_.ExecuteType);
        });
    }
    public class TwoChoiceMessage
    {
        public string Message;
        public string ChoiceATitle;
        public Action ChoiceAAction;
        public string ChoiceBTitle;
        public Action ChoiceBAction;
        public CommandHandler.ExecuteType ExecuteType;
    }    
    public class ImageMessage
    {
        public string Message;
        public Sprite sprite;
        public Action ClickAction;
        public CommandHandler.ExecuteType ExecuteType;
    }

    /// <summary>
    /// At most one handler of each kind is registered; the Show coroutines read these fields on
    /// every frame of the wait.
    /// </summary>
    ITwoChoiceMessageHandler CurrentTwoChoiceMessageHandler;
    IImageMessageHandler CurrentImageMessageHandler;
    public IEnumerator ShowTwoChoiceMessage(IObserver<TwoChoiceMessage> observer, TwoChoiceMessage message)
    {
        if (CurrentTwoChoiceMessageHandler == null)
        {
            observer.OnError(new NullReferenceException("No Message Handler Subscribe"));
            yield break;
        }
        else if(CurrentTwoChoiceMessageHandler.IsShowing())
        {
            observer.OnError(new NullReferenceException("Message Handler Already Acting"));
            yield break;
        }
        CurrentTwoChoiceMessageHandler.ShowMessage(message);
        // Emits the message once per frame while waiting, then once more before completing, so a
        // subscriber always sees at least one value.
        while (!CurrentTwoChoiceMessageHandler.IsFinish())
        {
            observer.OnNext(message);
            yield return null;
        }
        observer.OnNext(message);
        observer.OnCompleted();
    }
    public IEnumerator ShowImageMessage(IObserver<ImageMessage> observer, ImageMessage message)
    {
        if (CurrentImageMessageHandler == null)
        {
            observer.OnError(new NullReferenceException("No Message Handler Subscribe"));
            yield break;
        }
        else if (CurrentImageMessageHandler.IsShowing())
        {
            observer.OnError(new NullReferenceException("Message Handler Already Acting"));
            yield break;
        }
        CurrentImageMessageHandler.ShowMessage(message);
        while (!CurrentImageMessageHandler.IsFinish())
        {
            observer.OnNext(message);
            yield return null;
        }
        observer.OnNext(message);
        observer.OnCompleted();
    }

    public void SetCurrentTwoChoiceMessageHandler(ITwoChoiceMessageHandler handler)
    {
        // A second handler is ignored while one is registered; it must wait until the current one
        // is dropped.
        if (CurrentTwoChoiceMessageHandler == null)
        {
            CurrentTwoChoiceMessageHandler = handler;
        }
    }
    public void DropCurrentTwoChoiceMessageHandler(ITwoChoiceMessageHandler handler)
    {
        // Only the registered handler can clear itself, so a stale handler dropping late leaves a
        // newer registration intact.
        if (CurrentTwoChoiceMessageHandler == handler)
        {
            CurrentTwoChoiceMessageHandler = null;
        }
    }
    public void SetCurrentImageMessageHandler(IImageMessageHandler handler)
    {
        if (CurrentImageMessageHandler == null)
        {
            CurrentImageMessageHandler = handler;
        }
    }
    public void DropCurrentImageMessageHandler(IImageMessageHandler handler)
    {
        if (CurrentImageMessageHandler == handler)
        {
            CurrentImageMessageHandler = null;
        }
    }
}
