#nullable disable

using System;
using System.Diagnostics;

/// <summary>
/// Base with a one-time dispose guard: DisposeCore runs at most once, and later Dispose calls do
/// nothing.
/// </summary>
internal abstract class MeasuredDisposable : IDisposable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool disposed;

    public abstract double Width();
    public abstract double Height();

    protected MeasuredDisposable() { }

    protected bool IsDisposed()
    {
        return disposed;
    }

    private void SetDisposed(bool disposed)
    {
        this.disposed = disposed;
    }

    /// <summary>
    /// Gets the measured size.
    /// </summary>
    /// <returns>The measured size.</returns>
    public DoubleSize MeasuredSize()
    {
        return new DoubleSize(Width(), Height());
    }

    /// <summary>
    /// Releases all resources used by the current instance
    /// </summary>
    public void Dispose()
    {
        if (!IsDisposed())
        {
            DisposeCore(true);
            SetDisposed(true);
        }
    }

    /// <summary>
    /// Releases the unmanaged resources used by the current instance
    /// and optionally releases the managed resources.
    /// </summary>
    /// <param name="disposing">Value indicating if managed resources needs to be released.</param>
    protected virtual void DisposeCore(bool disposing)
    {
    }
}
