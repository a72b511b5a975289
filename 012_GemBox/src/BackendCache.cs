/*
 * Holds a store source, a concurrent state map and a backend, and turns the backend into sessions
 * and caches through BackendResolver. When lazy is true, the provider itself becomes the backend
 * at construction; otherwise GetBackend builds the backend once from provider.ToRgbL().
 */
using System.Collections.Concurrent;
using System.Collections.Generic;

internal sealed partial class BackendCache<T> : CacheBase
    where T : unmanaged, IColorChannel<T>
{
    private readonly IDictionary<object, object> state;
    private readonly StoreSource source;
    private readonly bool lazy;
    private readonly Backend<T> provider;
    private Backend<T> backend;

    public BackendCache(StoreSource source, Backend<T> provider, bool lazy)
    {
        state = new ConcurrentDictionary<object, object>();
        this.source = source;
        this.lazy = lazy;
        this.provider = provider;
        // A non-lazy instance leaves backend null until GetBackend or the setter fills it.
        if (this.lazy)
        {
            backend = provider;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public StoreSource GetSource()
    {
        return source;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public IDictionary<object, object> GetState()
    {
        return state;
    }

    internal Backend<T> Backend
    {
        get
        {
            return backend;
        }
        set
        {
            backend = value;
        }
    }

    public Backend<T> GetBackend()
    {
        // Converts only while backend is null; later calls return the stored result unless the
        // setter replaced it.
        if (!lazy && backend == null)
        {
            backend = provider.ToRgbL();
        }

        return backend;
    }

    public Session CreateSession()
    {
        return ResolveBackend().DeferNote();
    }

    public CacheBase CreateCache(Query query)
    {
        return CreateCache(query, ResolveBackend());
    }

    internal Connection ResolveBackend()
    {
        var container = backend;
        // Falls back to the raw provider, so resolving before GetBackend on a non-lazy instance
        // uses the unconverted provider.
        if (container == null)
        {
            return BackendResolver.GetBusGroup(provider);
        }

        return BackendResolver.GetBusGroup(container);
    }
}
