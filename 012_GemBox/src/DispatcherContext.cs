/*
 * Tracks, per thread, whether that thread's WPF Dispatcher counts as owned, and reports on that
 * Dispatcher. Current lazily makes one context per thread. The constructor marks the dispatcher
 * owned unless the thread is the main thread or its name ends with a resource suffix. The main
 * thread is found once, as the first eligible thread whose call stack contains the entry
 * assembly's entry point, and is then cached for all contexts.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Threading;
using System.Xml.Schema;

internal sealed class DispatcherContext
{
    static volatile Thread mainThread;
    [ThreadStatic]
    static DispatcherContext current;
    readonly Thread thread;
    Dispatcher dispatcher;
    internal volatile bool isDispatcherOwned;
    internal bool isExiting;
    internal DispatcherContext parentContext;
    static readonly MethodInfo entryPoint = Assembly.GetEntryAssembly()?.EntryPoint;
    DispatcherContext(Thread thread)
    {
        this.thread = thread;
        isDispatcherOwned = !IsMainThread(thread) && (thread.Name?.EndsWith(StringResources.GetString(1104257368), StringComparison.Ordinal) != true);
    }
    /// <summary>
    /// The ThreadStatic field gives each thread its own instance, created on its first access.
    /// </summary>
    public static DispatcherContext Current => current ??= new DispatcherContext(Thread.CurrentThread);
    internal Dispatcher GetDispatcher()
    {
        // If FromThread returns null, null is stored, so the lookup is repeated on the next call
        // until a Dispatcher exists.
        return dispatcher ??= Dispatcher.FromThread(thread);
    }
    public bool IsUsable()
    {
        // An unowned context is always usable; an owned one is usable only once its thread has a
        // Dispatcher.
        return !isDispatcherOwned || GetDispatcher() != null;
    }
    public bool TryGetShutdownState(out bool running)
    {
        // While the thread is alive the state is not reported; after it ends, running is true only
        // for an owned context whose Dispatcher has not begun shutdown.
        if (thread.IsAlive)
        {
            running = false;
            return false;
        }
        else
        {
            running = isDispatcherOwned && GetDispatcher() is { HasShutdownStarted: false };
            return true;
        }
    }
    static bool IsMainThread(Thread thread)
    {
        if (mainThread != null) return mainThread == thread;
        else if (entryPoint == null || thread.IsBackground || thread.IsThreadPoolThread) return false;
        else
        {
            // The stack scanned is the calling thread's; the only caller is the constructor, which
            // passes the current thread.
            foreach (StackFrame frame in new StackTrace().GetFrames())
                if (frame.GetMethod() == entryPoint)
                {
                    mainThread = thread;
                    return true;
                }
            return false;
        }
    }
}
