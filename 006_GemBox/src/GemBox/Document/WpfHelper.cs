using System;
using System.Security;

namespace GemBox.Document
{
    /// <summary>Provides methods for better integration with WPF framework.</summary>
    public static class WpfHelper
    {
        /// <summary>
        /// Gets or sets a value indicating how many WPF dispatchers can exist.
        /// Always returns -1; a set value is ignored.
        /// </summary>
        public static int MaxNonShutdownDispatcherCount { get => -1; set { } }

        /// <summary>
        /// Gets or sets a value indicating whether WPF Dispatcher for the currently
        /// running thread must be shutdown.
        /// Always returns false; a set value is ignored.
        /// </summary>
        public static bool DispatcherForCurrentThreadMustBeShutdown { get => false; set { } }

        /// <summary>
        /// Verifies how many WPF Dispatcher threads exist. Performs no action.
        /// </summary>
        public static void VerifyMaxNonShutdownDispatcherCount() { }

        /// <summary>
        /// Gets the WPF Dispatcher status for the currently running thread.
        /// "using" statement can be used for the result, because it implements IDisposable interface.
        /// </summary>
        /// <returns>Wrapping structure for dispatcher creation status and shutdown on Dispose.</returns>
        public static DispatcherShutdowner CreateDispatcherForCurrentThread() => DispatcherShutdowner.CreateEmpty();

        /// <summary>Represents WPF Dispatcher shutdown status.</summary>
        public readonly struct DispatcherShutdowner : IDisposable
        {
            /// <summary>
            /// The default value carries no dispatcher, so disposing it does nothing.
            /// </summary>
            internal static DispatcherShutdowner CreateEmpty() => default;

            /// <summary>Gets a value indicating whether dispatcher for currently running thread has been created.</summary>
            public bool IsDispatcherNewlyCreated => false;

            /// <summary>Gets a value indicating whether dispatcher for currently running thread has been shutdown.</summary>
            public bool IsDispatcherShutdown => false;

            /// <summary>
            /// Releases the dispatcher status. Performs no action.
            /// </summary>
            public void Dispose() { }
        }
    }
}
