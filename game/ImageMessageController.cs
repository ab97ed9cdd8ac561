/*
 * Acts as MessageManager's image message dialog: it hides itself and registers as the current
 * handler on Start, and unregisters on destroy. ShowMessage fills the text and the image, subscribes
 * the button and shows the panel. A click runs the message's ClickAction, hides the panel and sets
 * the finished flag that IsFinish reports.
 */
using UnityEngine;
using UniRx;
using Zenject;
using UnityEngine.UI;

public class ImageMessageController : MonoBehaviour, IImageMessageHandler
{
    [Inject]
    private MessageManager _mm;

    public Text MessageText;
    public Image MessageImage;
    public Button Button;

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

    public void ShowMessage(MessageManager.ImageMessage message)
    {
        MessageText.text = message.Message;
        MessageImage.sprite = message.sprite;

        Button.OnClickAsObservable().Subscribe(_ =>
        {
            message.ClickAction?.Invoke();//点击触发的按钮事件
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
        _mm.SetCurrentImageMessageHandler(this);
    }

    void OnDestroy()
    {
        _mm.DropCurrentImageMessageHandler(this);
    }
}
