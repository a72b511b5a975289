/*
 * Disposable base that keeps its construction arguments and a snapshot resolved once from the
 * resource key, and exposes them to derived classes, which put their cleanup in DisposeCore.
 */
using System;
using System.Diagnostics;

internal abstract class ResourceHandleBase<T> : IDisposable where T : unmanaged, INumeric<T>
{
    private readonly Orientation _configuration;
    private readonly Snapshot<T> _imageTypeMapping;
    private readonly ConfigurationSet<T> _resourceController;
    private readonly ResourceKey _resourceProvider;

    protected ResourceHandleBase(Orientation configuration, ResourceKey resourceProvider, ConfigurationSet<T> resourceController)
    {
        _configuration = configuration;
        _resourceController = resourceController;
        _resourceProvider = resourceProvider;
        // The snapshot is resolved only here, and the field is readonly, so Resolved returns this
        // same snapshot for the handle's whole life.
        _imageTypeMapping = Kernels<T>.akyy.afyn(resourceProvider);
    }

    protected Orientation GetContext() => this._configuration;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal Snapshot<T> Resolved => _imageTypeMapping;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    protected ConfigurationSet<T> Options => _resourceController;

    protected ResourceKey GetIdentifier() => this._resourceProvider;

    public void Dispose()
    {
        // Passing true marks the call as an explicit Dispose, and SuppressFinalize then tells the
        // runtime not to finalize this object.
        this.DisposeCore(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Empty by default, so overrides hold the cleanup.
    /// </summary>
    protected virtual void DisposeCore(bool disposing)
    {
    }
}
