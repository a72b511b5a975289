using System;
using System.Reflection;
using System.Threading;
using System.Windows.Threading;

namespace GemBox.Drawing
{
	/// <summary>
	/// Handles the default WPF dispatcher.
	/// Make sure that you want WPF to take care of the current thread before invoking this method.
	/// </summary>
	/// <remarks>
	/// There is no clean way to shut the default dispatcher down and even if you could, it cannot be restarted,
	/// so there is no safe way to perform that. Even if it could be restarted, no controls would survive this;
	/// as a result, nothing can really successfully report a problem after this move.
	/// See the discussion here: https://stackoverflow.com/q/3164803 and here: https://stackoverflow.com/q/4555534
	/// </remarks>
	internal sealed class WpfDispatcherHandler
	{
		private WpfDispatcherHandler(Thread thread) =>
			this.thread = thread;

		private static readonly FieldInfo[] fields =
			typeof(Dispatcher).GetFields(BindingFlags.Instance | BindingFlags.NonPublic);

		/// <summary>
		/// Disposes the dispatcher's private disposable fields when this thread's handler is
		/// collected, since the dispatcher itself cannot be shut down. Exceptions are swallowed
		/// because a finalizer must not throw.
		/// </summary>
		~WpfDispatcherHandler()
		{
			try
			{
				var dispatcher = Dispatcher.FromThread(thread);
				if (dispatcher != null)
				{
					foreach (var field in fields)
					{
						if (field.GetValue(dispatcher) is IDisposable value)
							value.Dispose();
					}
				}
			}
			catch
			{ }
		}

		/// <summary>
		/// One handler per thread; the thread-static field keeps it alive exactly as long as the
		/// thread.
		/// </summary>
		[ThreadStatic]
		private static WpfDispatcherHandler instance;

		private readonly Thread thread;

		public static void Handle()
		{
			// Only threads that had no dispatcher get a handler, so a dispatcher created by
			// someone else is never disposed here.
			if (instance == null && Dispatcher.FromThread(Thread.CurrentThread) == null)
				instance = new WpfDispatcherHandler(Thread.CurrentThread);
		}

		public static bool CanShutdownIfRequired() => true;
	}
}
