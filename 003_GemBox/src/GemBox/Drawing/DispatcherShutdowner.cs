/*
 * Shuts down the current thread's WPF dispatcher on disposal, but only if it was inactive when the
 * struct was built and is active now, so code in a using block can release a dispatcher it
 * started.
 */
namespace GemBox.Drawing
{
    using System.Threading;
    using System.Windows.Threading;

    internal readonly struct DispatcherShutdowner : System.IDisposable
    {
        private readonly bool wasDispatcherActive;

        // If Dispatcher is not used anymore, it can be shutted down.
        public static bool CanShutdown()
        {
            return true;
        }

        public DispatcherShutdowner(bool isDispatcherActive)
        {
            this.wasDispatcherActive = isDispatcherActive;
        }

        public void Dispose()
        {
            Dispatcher dispatcher;
            if (!this.wasDispatcherActive && DispatcherShutdowner.IsDispatcherActive(out dispatcher))
                dispatcher.InvokeShutdown();
        }

        public static bool IsDispatcherActive(out Dispatcher dispatcher)
        {
            dispatcher = Dispatcher.FromThread(Thread.CurrentThread);
            // A dispatcher that is shutting down or already shut down counts as inactive, so
            // Dispose skips it.
            return dispatcher != null && !dispatcher.HasShutdownStarted && !dispatcher.HasShutdownFinished;
        }
    }
}
