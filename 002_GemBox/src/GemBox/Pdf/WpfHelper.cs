using System;
using System.Diagnostics;
using System.Windows.Threading;

namespace GemBox.Pdf {
	/// <summary>
	/// Provides a set of <b>static</b> (<b>Shared</b> in Visual Basic) methods for convenient working with WPF.
	/// </summary>
	public static class WpfHelper {
		/// <summary>
		/// Gets or sets the maximum number of non-shutting down WPF dispatchers before an exception is thrown.
		/// </summary>
		/// <value>
		/// The maximum number of non-shutting down WPF dispatchers before an exception is thrown.
		/// </value>
		public static int MaxNonShutdownDispatcherCount
		{
			// The limit is held in shared static state and applies to the whole process.
			get => DispatcherTracker.PrintPolicy.MaxNonShutdownCount;
			set => DispatcherTracker.PrintPolicy.MaxNonShutdownCount = value;
		}

		/// <summary>
		/// Gets or sets a value indicating whether to shutdown dispatchers when shutting down a <see cref="Dispatcher"/> for a dedicated thread.
		/// </summary>
		/// <value>
		/// <c>true</c> to shutdown dispatchers when shutting down a <see cref="Dispatcher"/> for a dedicated thread; otherwise, <c>false</c>.
		/// </value>
		public static bool DispatcherForCurrentThreadMustBeShutdown
		{
			get => RuntimeDetection.Settings.ShutdownDispatcherForCurrentThread;
			set => RuntimeDetection.Settings.ShutdownDispatcherForCurrentThread = value;
		}

		/// <summary>
		/// Verifies the maximum number of non-shutting down WPF dispatchers.
		/// </summary>
		/// <exception cref="Exception">
		/// The maximum number of non-shutting down WPF dispatchers was exceeded.
		/// </exception>
		public static void VerifyMaxNonShutdownDispatcherCount()
			=> DispatcherTracker.PrintPolicy.VerifyCount(false, false);

		/// <summary>
		/// Creates a WPF <see cref="Dispatcher"/> object for the current thread that can be shut down manually or automatically on the context exit.
		/// </summary>
		/// <returns>
		/// A <see cref="DispatcherShutdowner"/> object initialized with a WPF dispatcher object.
		/// </returns>
		/// <remarks>
		/// To shut down a dispatcher manually, call the struct's <see cref="DispatcherShutdowner.Dispose()"/> method.
		/// If the dispatcher was created through the struct, <see cref="Dispatcher.BeginInvokeShutdown"/> will always be called.
		/// </remarks>
		public static DispatcherShutdowner CreateDispatcherForCurrentThread()
			=> DispatcherShutdowner.Create();

		/// <summary>
		/// Represents a WPF dispatcher object.
		/// </summary>
		/// <remarks>
		/// If a dispatcher is created through an instance of this struct, <see cref="Dispatcher.BeginInvokeShutdown"/> will always be called.
		/// </remarks>
		public readonly struct DispatcherShutdowner : IDisposable {
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly DispatcherScope dispatcherShutdowner;

			private DispatcherShutdowner(DispatcherScope dispatcherShutdowner)
				=> this.dispatcherShutdowner = dispatcherShutdowner;

			/// <summary>
			/// The scope records whether it created the dispatcher, so disposing shuts down only
			/// dispatchers it created.
			/// </summary>
			internal static DispatcherShutdowner Create()
				=> new DispatcherShutdowner(DispatcherScope.Create());

			/// <summary>
			/// Gets a value indicating whether a WPF dispatcher was newly created.
			/// </summary>
			/// <value>
			/// <see langword="true"/> if a WPF dispatcher was newly created, <see langword="false"/> if a dispatcher already existed for the current thread.
			/// </value>
			public bool IsDispatcherNewlyCreated
				=> this.dispatcherShutdowner.IsNewlyCreated;

			/// <summary>
			/// Gets a value indicating whether a WPF dispatcher has been shut down.
			/// </summary>
			/// <value>
			/// <see langword="true"/> if a WPF dispatcher has been shut down, <see langword="false"/> if a dispatcher is still available.
			/// </value>
			public bool IsDispatcherShutdown
				=> this.dispatcherShutdowner.IsShutdown();

			/// <summary>
			/// Releases all resources used by this <see cref="DispatcherShutdowner"/>.
			/// </summary>
			public void Dispose()
				=> this.dispatcherShutdowner.Dispose();
		}
	}
}
