/*
 * Keeps a process-wide count of running activities, runs registered callbacks when one begins or
 * ends, and forwards log messages to sinks on the thread pool. Log sinks change under syncRoot
 * together with a counter that HasLogSinks reads without the lock. The started and finished
 * callback lists are swapped lock-free with compare-exchange loops. Each BeginActivity raises the
 * count and each EndActivity lowers it, so unpaired calls leave the count off.
 */
using System;

internal static class ActivityTracker
{
    private static int activeCount = 0;
    private static LogHandler logSinks = null;
    /// <summary>
    /// Changes on every add or remove call, whether or not the delegate list itself changed, so
    /// HasLogSinks can test it with a volatile read instead of taking the lock.
    /// </summary>
    private static int logSinkCount = 0;
    private static Action started;
    private static Action finished;
    private static readonly object syncRoot = new object();

    public static void AddLogSink(LogHandler sink)
    {
        lock (syncRoot)
        {
            logSinkCount++;
            logSinks += sink;
        }
    }

    public static void RemoveLogSink(LogHandler sink)
    {
        lock (syncRoot)
        {
            logSinks -= sink;
            logSinkCount--;
        }
    }

    internal static void AddStartedCallback(Action callback)
    {
        // The loop builds a new delegate from the value it read and publishes it only if the field
        // still holds that value; otherwise it retries with the value another thread stored.
        Action current = started;
        Action start;
        do
        {
            start = current;
            Action updated = (Action)
                Delegate.Combine(start, callback);
            current = System.Threading.Interlocked.
                CompareExchange(ref started, updated, start);
        } while (current != start);
    }

    internal static void RemoveStartedCallback(Action callback)
    {
        // Uses the same retry loop as the add methods. Delegate.Remove drops the last matching
        // entry and leaves the list unchanged when the callback is absent.
        Action current = started;
        Action start;
        do
        {
            start = current;
            Action updated = (Action)
                Delegate.Remove(start, callback);
            current = System.Threading.Interlocked.
                CompareExchange(ref started, updated, start);
        } while (current != start);
    }

    internal static void AddFinishedCallback(Action callback)
    {
        Action current = finished;
        Action start;
        do
        {
            start = current;
            Action updated = (Action)
                Delegate.Combine(start, callback);
            current = System.Threading.Interlocked.
                CompareExchange(ref finished, updated, start);
        } while (current != start);
    }

    internal static void RemoveFinishedCallback(Action callback)
    {
        Action current = finished;
        Action start;
        do
        {
            start = current;
            Action updated = (Action)
                Delegate.Remove(start, callback);
            current = System.Threading.Interlocked.
                CompareExchange(ref finished, updated, start);
        } while (current != start);
    }

    public static int GetActiveCount()
        => activeCount;

    internal static bool HasLogSinks()
        => System.Threading.Volatile.Read(ref logSinkCount) > 0;

    internal static void BeginActivity()
    {
        System.Threading.Interlocked.Increment(ref activeCount);
        // The count is updated first, so a callback that reads GetActiveCount already sees this
        // activity; callbacks run synchronously on the calling thread.
        started?.Invoke();
    }

    internal static void EndActivity()
    {
        System.Threading.Interlocked.Decrement(ref activeCount);
        finished?.Invoke();
    }

    internal static void QueueLog(string message)
    {
        if (logSinks == null)
        {
            return;
        }
        // The message travels as the work item state. The sinks field is read again on the pool
        // thread, so a message is dropped if every sink was removed in between.
        System.Threading.ThreadPool.QueueUserWorkItem(
            state => logSinks?.Invoke((string)state), message);
    }

} // class ActivityTracker
