/// <summary>
/// Gives the current thread a WPF dispatcher for the length of a using block, and shuts it down at
/// the end only if this scope created it.
/// </summary>
internal readonly struct DispatcherScope : System.IDisposable
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly bool OwnsDispatcher;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Windows.Threading.Dispatcher _dispatcher;

    private DispatcherScope(bool isNew, System.Windows.Threading.Dispatcher dispatcher)
    {
        OwnsDispatcher = isNew;
        _dispatcher = dispatcher;
    }

    public static DispatcherScope Enter()
    {
        // FromThread is evaluated first, so OwnsDispatcher records whether a dispatcher existed
        // before CurrentDispatcher creates one.
        return new DispatcherScope(System.Windows.Threading.Dispatcher.FromThread(System.Threading.Thread.CurrentThread) == null, System.Windows.Threading.Dispatcher.CurrentDispatcher);
    }

    public bool IsShutdown()
    {
        return _dispatcher.HasShutdownFinished;
    }

    public void Dispose()
    {
        if (OwnsDispatcher)
            ShutdownDispatcher(_dispatcher);
    }

    public static void ShutdownDispatcher(System.Windows.Threading.Dispatcher dispatcher)
    {
        dispatcher.VerifyAccess();
        // Must run on the dispatcher's own thread. The empty SystemIdle invoke returns only after
        // queued higher-priority work has run, and shutdown starts after that.
        dispatcher.Invoke(() => { }, System.Windows.Threading.DispatcherPriority.SystemIdle);
        dispatcher.InvokeShutdown();
    }
}
