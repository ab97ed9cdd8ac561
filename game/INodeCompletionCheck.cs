/*
 * A condition that NodeController evaluates before it runs its completion actions.
 */
public interface INodeCompletionCheck : INodeControllerComponent
{
    bool Check();
}
