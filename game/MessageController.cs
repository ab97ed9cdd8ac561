/*
 * Acts as MessageManager's two-choice dialog: it hides itself and registers as the current handler
 * on Start, and unregisters on destroy. ShowMessage fills the texts, subscribes both buttons and
 * shows the panel. Either click runs that choice's action, hides the panel and sets the finished
 * flag that IsFinish reports.
 */
using System;
using UnityEngine;
using UniRx;
using Zenject;
using UnityEngine.UI;

public class MessageController : MonoBehaviour, ITwoChoiceMessageHandler
{
    [Inject]
    private MessageManager _mm;

    public Text MessageText;
    public Text Button1Text;
    public Text Button2Text;
    public Button Button1;
    public Button Button2;

    private bool isFinish;
    private CompositeDisposable _cd = new CompositeDisposable();//释放临时事件
    public bool IsFinish()
    {
        return isFinish;
    }

    public bool IsShowing()
    {
        return gameObject.activeSelf;
    }

    public void ShowMessage(MessageManager.TwoChoiceMessage message)
    {
        MessageText.text = message.Message;
        Button1Text.text = message.ChoiceATitle;
        Button2Text.text = message.ChoiceBTitle;

        Button1.OnClickAsObservable().Subscribe(_ =>
        {
            message.ChoiceAAction?.Invoke();//选A触发的按钮事件
            gameObject.SetActive(false);
            isFinish = true;
            // Clearing _cd drops both button subscriptions, so the next ShowMessage starts without
            // stale handlers from this message.
            _cd.Clear();
        }).AddTo(_cd);
        Button2.OnClickAsObservable().Subscribe(_ =>
        {
            message.ChoiceBAction?.Invoke();//选B触发的按钮事件
            gameObject.SetActive(false);
            isFinish = true;
            _cd.Clear();
        }).AddTo(_cd);

        isFinish = false;
        gameObject.SetActive(true);
    }

    private void Start()
    {
        gameObject.SetActive(false);
        _mm.SetCurrentTwoChoiceMessageHandler(this);
    }

    void OnDestroy()
    {
        _mm.DropCurrentTwoChoiceMessageHandler(this);
    }
}
