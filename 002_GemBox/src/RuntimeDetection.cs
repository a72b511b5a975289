using System;
using System.Reflection;
using System.Threading;
using System.Windows.Threading;

internal sealed class RuntimeDetection
{
    /// <summary>Thread which was confirmed to execute the user entry point, if it exists.</summary>
    static volatile Thread? s_main;

    /// <summary>The instance for the current thread.</summary>
    [ThreadStatic]
    private static RuntimeDetection? _self;

    /// <summary>A handle to be able to check if the thread is still alive.</summary>
    private readonly Thread _thread;

    internal volatile bool _value;

    internal bool _expected;

    private Dispatcher? _cachedDispatcher;

    internal RuntimeDetection? _next;

    private RuntimeDetection(Thread thread)
    {
        _thread = thread;
        // Decided once per thread at construction: true only for threads other than the entry
        // thread whose names lack the resource suffix.
        _value = !IsMainThread(thread) && thread.Name?.EndsWith(ResourceStrings.ResolveString(1898173535), StringComparison.Ordinal) != true;
    }

    /// <summary>The entry point of the user, or null if it's a library.</summary>
    private static readonly MethodInfo? _entryPoint = Assembly.GetEntryAssembly()?.EntryPoint;

    /// <summary>Gets an instance for the current thread, never <see langword="null"/>.</summary>
    public static RuntimeDetection Current => _self ??= new(Thread.CurrentThread);

    /// <summary>Gets a cached dispatcher, or updates the cache on the first call.</summary>
    internal Dispatcher? GetDispatcher() =>
        _cachedDispatcher ??= Dispatcher.FromThread(_thread);

    /// <summary>Gets a value indicating is this instance able use WPF dispatcher.</summary>
    public bool IsUsable() => !_value || GetDispatcher() is not null;

    public bool TryGetShutdownState(out bool finished)
    {
        // A thread that has exited reports no state, and finished is false.
        if (!_thread.IsAlive)
        {
            finished = false;
            return false;
        }

        // Check whether the thread's dispatcher has started shutting down.
        finished = _value && GetDispatcher() is { HasShutdownStarted: true };
        return true;
    }

    private static bool IsMainThread(Thread thread)
    {
        // Once the entry thread is known, later threads compare against it and skip the stack
        // walk.
        if (s_main is not null)
            return s_main == thread;

        // What we really want to do is walk the stack.
        if (_entryPoint is null || thread.IsBackground || thread.IsThreadPoolThread)
            return false;

        // Walks the calling thread's stack. Current only constructs for the calling thread, so
        // this matches the thread argument.
        foreach (var frame in new System.Diagnostics.StackTrace().GetFrames())
        {
            if (frame.GetMethod() == _entryPoint)
            {
                s_main = thread;
                return true;
            }
        }

        return false;
    }
}
