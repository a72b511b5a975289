/*
 * Disposable base owning a CachedEntryProvider: Dispose calls Dispose2(true), which disposes the
 * wrapped provider, while subclasses also supply Release, which nothing here calls.
 */
#nullable disable

using System;
using System.Diagnostics;

internal abstract class DisposableWrapper : IDisposable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly CachedEntryProvider wrapped;

    public abstract void Release();

    internal DisposableWrapper(CachedEntryProvider wrapped)
    {
        this.wrapped = wrapped;
    }

    public CachedEntryProvider GetWrapped()
        => wrapped;

    /// <summary>
    /// Overrides must call this version or the wrapped provider is never disposed.
    /// </summary>
    protected virtual void Dispose2(bool disposing)
    {
        if (disposing)
            GetWrapped().Dispose();
    }

    public void Dispose()
        => Dispose2(true);
}
