/*
 * Shows MessageManager's image messages; MessageManager waits until IsFinish reports true.
 */
public interface IImageMessageHandler
{
    bool IsShowing();
    bool IsFinish();
    void ShowMessage(MessageManager.ImageMessage message);
}
