/*
 * Shows MessageManager's two-choice messages; MessageManager waits until IsFinish reports true.
 */
public interface ITwoChoiceMessageHandler
{
    bool IsShowing();
    bool IsFinish();
    void ShowMessage(MessageManager.TwoChoiceMessage message);
}
