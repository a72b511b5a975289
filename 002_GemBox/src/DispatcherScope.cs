/*
 * Disposable scope around the current thread's WPF dispatcher that shuts the dispatcher down on
 * Dispose only when this scope caused it to be created.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Threading;

internal readonly struct DispatcherScope : IDisposable {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly bool ownsDispatcher;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Dispatcher dispatcher;

    private DispatcherScope(bool ownsDispatcher, Dispatcher dispatcher) {
        this.ownsDispatcher = ownsDispatcher;
        this.dispatcher = dispatcher;
    }

    public static DispatcherScope Create() {
        // Arguments run left to right: FromThread is null when the thread has no dispatcher yet,
        // and only then does CurrentDispatcher create one, which makes the scope its owner.
        return new DispatcherScope(Dispatcher.FromThread(Thread.CurrentThread) is null, Dispatcher.CurrentDispatcher);
    }

    public bool IsShutdown() {
        return dispatcher.HasShutdownFinished;
    }

    public void Dispose() {
        if (ownsDispatcher) {
            ShutdownDispatcher(dispatcher);
        }
    }

    public static void ShutdownDispatcher(Dispatcher dispatcher) {
        // VerifyAccess throws off the dispatcher's thread; the empty SystemIdle Invoke returns
        // after higher-priority queued work has run, so that work is flushed before
        // InvokeShutdown.
        dispatcher.VerifyAccess();
        dispatcher.Invoke(static delegate { }, DispatcherPriority.SystemIdle);
        dispatcher.InvokeShutdown();
    }
}
