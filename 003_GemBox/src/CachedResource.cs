/*
 * Stores a request context, a descriptor and a provider, and builds the cache from the descriptor
 * once, in the constructor. Dispose calls a virtual hook that does nothing here, so subclasses
 * override it to release their resources.
 */
using System;
using System.Diagnostics;

internal abstract partial class CachedResource<T> : IDisposable where T : unmanaged, IKeyed<T> {

    protected CachedResource(RequestContext context, CacheDescriptor descriptor, CacheProvider<T> provider) {
        this.context = context;
        this.provider = provider;
        this.descriptor = descriptor;
        this.cache = CacheFactory<T>.dfas.bvxa(descriptor);
    }

    protected RequestContext GetContext() {
        return this.context;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal ICache<T> Cache {
        get { return this.cache; }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    protected CacheProvider<T> Provider {
        get { return this.provider; }
    }

    protected CacheDescriptor GetDescriptor() {
        return this.descriptor;
    }

    public void Dispose() {
        this.DisposeResources(true);
        // Finalization is skipped after an explicit Dispose.
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Dispose passes true.
    /// </summary>
    protected virtual void DisposeResources(bool disposing) {
    }
}
