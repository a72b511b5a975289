/*
 * Scopes a WPF Dispatcher to the current thread. Begin records whether the thread had no
 * dispatcher before CurrentDispatcher creates one, and Dispose shuts the dispatcher down only in
 * that case.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Threading;

internal readonly struct DispatcherScope : IDisposable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly bool OwnsDispatcher;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Dispatcher dispatcher;

	private DispatcherScope(bool ownsDispatcher, Dispatcher dispatcher)
	{
		OwnsDispatcher = ownsDispatcher;
		this.dispatcher = dispatcher;
	}

	public static DispatcherScope Begin()
	{
		return new DispatcherScope(Dispatcher.FromThread(Thread.CurrentThread) == null, Dispatcher.CurrentDispatcher);
	}

	public bool IsShutdown()
	{
		return dispatcher.HasShutdownFinished;
	}

	public void Dispose()
	{
		if (OwnsDispatcher)
		{
			ShutdownDispatcher(dispatcher);
		}
	}

	public static void ShutdownDispatcher(Dispatcher dispatcher)
	{
		dispatcher.VerifyAccess();
		// An empty callback at SystemIdle lets queued higher-priority work run before shutdown.
		// VerifyAccess requires the call to come from the dispatcher's own thread.
		dispatcher.Invoke(() => { }, DispatcherPriority.SystemIdle);
		dispatcher.InvokeShutdown();
	}
}
