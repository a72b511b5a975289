/*
 * Finalizer calls Dispose(false), then traces a warning event that carries this instance.
 */
using System;
using System.Diagnostics;

internal abstract partial class DisposableResource : IDisposable
{
    ~DisposableResource()
    {
        Dispose(false);
        DisposalTraceSource.TraceEvent(TraceEventType.Warning, 0, ResourceLookup.GetString(-996421593), this);
    }
}
