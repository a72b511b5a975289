/*
 * Holds a context, a concurrent item dictionary and a provider, and caches a provider for reuse;
 * scope building uses the cached provider when present, else the original one.
 */
using System.Collections.Generic;

internal sealed partial class LazyResolver<T> : IScope where T : unmanaged, IUnmanagedCopyable<T>
{
    public LazyResolver(ServiceContext context, IProvider<T> provider, bool initializeConverter)
    {
        this.agce = new System.Collections.Concurrent.ConcurrentDictionary<object, object>();
        this.agcd = context;
        this.agca = initializeConverter;
        this.agcb = provider;
        // When the flag is set, the given provider is cached as is, so GetProvider never calls
        // cfab.
        if (initializeConverter)
            this.agcc = provider;
    }

    public ServiceContext Context() => this.agcd;

    public IDictionary<object, object> Items() => this.agce;

    internal IProvider<T> CachedProvider { get => this.agcc; set => this.agcc = value; }
    public IProvider<T> GetProvider()
    {
        // Only runs when the flag is clear and nothing is cached yet; a null cfab result leaves
        // the cache empty, so the next call tries again.
        if (!this.agca && this.agcc is null)
            this.agcc = this.agcb.cfab();

        return this.agcc;
    }

    public IDescriptor BuildInfo() => this.ResolveScope().bbyo();

    public IScope Build(IRequest request)
    {
        return this.Build(request, this.ResolveScope());
    }

    /// <summary>
    /// Falls back to the original provider until GetProvider or the setter has filled the cache.
    /// </summary>
    internal IResolutionScope ResolveScope()
    {
        var resolvers = this.agcc;
        if (resolvers is null)
            return ScopeFactory.ciul(this.agcb);

        return ScopeFactory.ciul(resolvers);
    }
}
