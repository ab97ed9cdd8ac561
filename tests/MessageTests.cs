/*
 * Publishes messages on MessageBroker.Default and checks how the dialog controllers run them as
 * commands on the CommandHandler resolved from the ProjectContext container. QueueAfter places a
 * counting command behind each message, so after shows whether the message's command has ended. It
 * stays unchanged while the dialog is open and rises one step after a click. The tests cover a
 * two-choice dialog and an image dialog, including one that has been destroyed.
 */
using UniRx;
using Zenject;

public class MessageTests : GameSceneTest
{
    int after;

    /// <summary>A command queued behind the message, to see when the message's command ends.</summary>
    void QueueAfter() => ProjectContext.Container.Resolve<CommandHandler>()
        .ExecuteCommand(Observable.ReturnUnit().Do(_ => after++), CommandHandler.ExecuteType.AddToQueue);

    // J07: the texts shown, a button runs its action and ends the command; a second message errors.
    [Fact]
    public void Two_choice_message_ends_its_command_on_a_choice()
    {
        MessageController mc = null;
        LoadGameScene(() =>
        {
            mc = Make<MessageController>("Message");
            mc.MessageText = Make<Text>("Text", mc.transform);
            (mc.Button1, mc.Button2) = (Make<Button>("A", mc.transform), Make<Button>("B", mc.transform));
            (mc.Button1Text, mc.Button2Text) = (Make<Text>("AText", mc.Button1.transform), Make<Text>("BText", mc.Button2.transform));
        });
        Assert.False(mc.gameObject.activeSelf);

        string chosen = null;
        MessageBroker.Default.Publish(new MessageManager.TwoChoiceMessage
        {
            Message = "Retry?", ChoiceATitle = "Yes", ChoiceAAction = () => chosen = "A",
            ChoiceBTitle = "Quit", ChoiceBAction = () => chosen = "B", ExecuteType = CommandHandler.ExecuteType.AddToQueue
        });
        QueueAfter();
        Assert.True(mc.gameObject.activeSelf);
        Assert.Equal(("Retry?", "Yes", "Quit"), (mc.MessageText.text, mc.Button1Text.text, mc.Button2Text.text));

        // A second message sent while the first is shown leaves its text in place, and the queued
        // command still waits.
        MessageBroker.Default.Publish(new MessageManager.TwoChoiceMessage { Message = "Other", ExecuteType = CommandHandler.ExecuteType.FreeAction });
        EngineHost.Steps(3);
        Assert.Equal("Retry?", mc.MessageText.text);
        Assert.Equal(0, after);

        // Button2 runs ChoiceBAction and closes the dialog, and the queued command runs on the
        // next step.
        mc.Button2.onClick.Invoke();
        Assert.Equal("B", chosen);
        Assert.False(mc.gameObject.activeSelf);
        EngineHost.Step();
        Assert.Equal(1, after);
        // A click after closing leaves chosen as B, so the buttons act only once.
        mc.Button1.onClick.Invoke();
        Assert.Equal("B", chosen);
    }

    // J08: text and sprite shown, a click ends the command; without a dialog a message errors and the queue moves on.
    [Fact]
    public void Image_message_ends_on_click_and_errors_without_a_dialog()
    {
        ImageMessageController im = null;
        LoadGameScene(() =>
        {
            im = Make<ImageMessageController>("ImageMessage");
            (im.MessageText, im.MessageImage, im.Button) = (Make<Text>("Text", im.transform), Make<Image>("Image", im.transform), Make<Button>("Ok", im.transform));
        });
        Assert.False(im.gameObject.activeSelf);

        var sprite = new Sprite { name = "key" };
        int clicks = 0;
        MessageBroker.Default.Publish(new MessageManager.ImageMessage
        {
            Message = "Found a key", sprite = sprite, ClickAction = () => clicks++, ExecuteType = CommandHandler.ExecuteType.AddToQueue
        });
        QueueAfter();
        Assert.True(im.gameObject.activeSelf);
        Assert.Equal("Found a key", im.MessageText.text);
        Assert.Same(sprite, im.MessageImage.sprite);
        // Three steps without a click leave the queued command waiting.
        EngineHost.Steps(3);
        Assert.Equal(0, after);

        im.Button.onClick.Invoke();
        Assert.Equal(1, clicks);
        Assert.False(im.gameObject.activeSelf);
        EngineHost.Step();
        Assert.Equal(1, after);

        // With the dialog destroyed the next message cannot be shown, yet the command behind it
        // still runs, bringing after to 2.
        Object.Destroy(im.gameObject);
        EngineHost.Step();
        MessageBroker.Default.Publish(new MessageManager.ImageMessage { Message = "Lost", ExecuteType = CommandHandler.ExecuteType.AddToQueue });
        QueueAfter();
        EngineHost.Step();
        Assert.Equal(2, after);
    }
}
