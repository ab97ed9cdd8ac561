// J03: the command queue runs one action at a time in queue order, for each ExecuteType.
using System;
using System.Collections.Generic;
using UniRx;
using Xunit;

public class CommandHandlerTests : EngineTest
{
    readonly List<string> started = new List<string>();
    readonly Dictionary<string, Subject<Unit>> running = new Dictionary<string, Subject<Unit>>();

    /// <summary>
    /// Defer runs its body only when the handler subscribes, so started records the order in which
    /// commands actually start, not the order they were built. Each start stores a fresh Subject
    /// under its name, and that command stays running until Finish completes it.
    /// </summary>
    IObservable<Unit> Command(string name) => Observable.Defer(() =>
    {
        started.Add(name);
        return running[name] = new Subject<Unit>();
    });

    /// <summary>
    /// Completing the subject ends that command, and the assertions expect the handler to start the
    /// next queued command during this call.
    /// </summary>
    void Finish(string name) => running[name].OnCompleted();

    [Fact]
    public void Queue_runs_in_order_with_as_first_and_free_actions()
    {
        var ch = new CommandHandler();
        ch.ExecuteCommand(Command("a"), CommandHandler.ExecuteType.AddToQueue);
        ch.ExecuteCommand(Command("b"), CommandHandler.ExecuteType.AddToQueue);
        ch.ExecuteCommand(Command("c"), CommandHandler.ExecuteType.AddToQueueAsFirst);
        ch.ExecuteCommand(Command("free"), CommandHandler.ExecuteType.FreeAction);
        ch.ExecuteCommand(Command("skipped"), CommandHandler.ExecuteType.DontExecuteWhenActionExist);
        // Trace: "a" starts on the empty queue, "b" waits, "c" goes ahead of "b", "free" starts
        // outside the queue, and "skipped" is dropped because "a" is running.
        Assert.Equal(new[] { "a", "free" }, started);

        Finish("a");
        Assert.Equal(new[] { "a", "free", "c" }, started);
        Finish("c");
        Finish("b");
        Assert.Equal(new[] { "a", "free", "c", "b" }, started);

        // The queue is empty again here, so the same execute type now starts its command.
        ch.ExecuteCommand(Command("alone"), CommandHandler.ExecuteType.DontExecuteWhenActionExist);
        Assert.Equal("alone", started[^1]);
    }

    [Fact]
    public void Cancel_current_runs_the_new_action_at_once_and_drops_the_old_head()
    {
        var ch = new CommandHandler();
        bool cancelled = false;
        ch.ExecuteCommand(Command("a").DoOnCancel(() => cancelled = true), CommandHandler.ExecuteType.AddToQueue);
        ch.ExecuteCommand(Command("b"), CommandHandler.ExecuteType.AddToQueue);
        ch.ExecuteCommand(Command("urgent"), CommandHandler.ExecuteType.CancelCurrentAndAddToQueueAsFirst);
        // DoOnCancel fires only if the handler disposes "a" before it completes, so this checks
        // that the old head was cancelled and not allowed to finish.
        Assert.True(cancelled);
        Assert.Equal(new[] { "a", "urgent" }, started);
        Finish("urgent");
        // "a" is not started again after the urgent command finishes; "b" runs next.
        Assert.Equal(new[] { "a", "urgent", "b" }, started);
    }

    [Fact]
    public void Suspend_holds_the_queue_and_an_error_moves_on()
    {
        var ch = new CommandHandler();
        // Suspending before anything is queued means no command may be subscribed until Resume.
        ch.Suspend();
        ch.ExecuteCommand(Command("a"), CommandHandler.ExecuteType.AddToQueue);
        ch.ExecuteCommand(Command("b"), CommandHandler.ExecuteType.AddToQueue);
        Assert.Empty(started);
        ch.Resume();
        Assert.Equal(new[] { "a" }, started);
        // The head is subscribed with no error handler, so the error still reaches its source.
        Assert.Throws<Exception>(() => running["a"].OnError(new Exception("failed")));
        // Even though the error escaped to the caller, the handler has still moved on to "b".
        Assert.Equal(new[] { "a", "b" }, started);
    }
}
