/// <summary>
/// Shared static hub for log messages and begin/end notifications. Message sinks are added and
/// removed under a lock, together with a count that HasSinks reads without locking. Begin and end
/// callbacks are swapped without locks by compare-and-exchange loops. NotifyBegin and NotifyEnd
/// adjust activeCount before invoking their callbacks, and PostToSink hands each message to the
/// thread pool so that sinks run off the caller's thread.
/// </summary>
internal static class LogDispatcher
{
    private static int activeCount;

    private static LogMessageHandler messageHandlers;

    private static int handlerCount;

    private static readonly object syncRoot = new object();

    private static System.Action beginHandlers;

    private static System.Action endHandlers;

    public static void AddSink(LogMessageHandler handler)
    {
        lock (syncRoot)
        {
            // The count follows Add and Remove calls, not distinct delegates, and HasSinks relies
            // on it.
            handlerCount++;
            messageHandlers += handler;
        }
    }

    public static void RemoveSink(LogMessageHandler handler)
    {
        lock (syncRoot)
        {
            messageHandlers -= handler;
            handlerCount--;
        }
    }

    internal static void AddBeginHandler(System.Action handler)
    {
        // If another thread changed the field between the read and the exchange, CompareExchange
        // returns the new value and the loop retries with it, so no concurrent add is lost.
        System.Action current = beginHandlers;
        System.Action expected;
        do
        {
            expected = current;
            System.Action combined = (System.Action) System.Delegate.Combine(expected, handler);
            current = System.Threading.Interlocked.CompareExchange(ref beginHandlers, combined, expected);
        }
        while ((object) current != expected);
    }

    internal static void RemoveBeginHandler(System.Action handler)
    {
        System.Action current = beginHandlers;
        System.Action expected;
        do
        {
            expected = current;
            System.Action remaining = (System.Action) System.Delegate.Remove(expected, handler);
            current = System.Threading.Interlocked.CompareExchange(ref beginHandlers, remaining, expected);
        }
        while ((object) current != expected);
    }

    internal static void AddEndHandler(System.Action handler)
    {
        System.Action current = endHandlers;
        System.Action expected;
        do
        {
            expected = current;
            System.Action combined = (System.Action) System.Delegate.Combine(expected, handler);
            current = System.Threading.Interlocked.CompareExchange(ref endHandlers, combined, expected);
        }
        while ((object) current != expected);
    }

    internal static void RemoveEndHandler(System.Action handler)
    {
        System.Action current = endHandlers;
        System.Action expected;
        do
        {
            expected = current;
            System.Action remaining = (System.Action) System.Delegate.Remove(expected, handler);
            current = System.Threading.Interlocked.CompareExchange(ref endHandlers, remaining, expected);
        }
        while ((object) current != expected);
    }

    public static int GetActiveCount()
    {
        return activeCount;
    }

    internal static bool HasSinks()
    {
        // Volatile.Read gives the latest count without taking syncRoot.
        return System.Threading.Volatile.Read(ref handlerCount) > 0;
    }

    internal static void NotifyBegin()
    {
        System.Threading.Interlocked.Increment(ref activeCount);
        // The count rises before the callbacks run, so a callback sees the operation as active.
        beginHandlers?.Invoke();
    }

    internal static void NotifyEnd()
    {
        System.Threading.Interlocked.Decrement(ref activeCount);
        endHandlers?.Invoke();
    }

    internal static void PostToSink(string message)
    {
        // This check avoids queuing work when no sink is registered.
        if (messageHandlers == null)
        {
            return;
        }
        System.Threading.ThreadPool.QueueUserWorkItem<string>(new System.Action<string>((string text) => {
            // The delegate is read again when the work item runs, so sinks removed in the meantime
            // are not called.
            messageHandlers?.Invoke(text);
            return;
        }), message, false);
    }
}
