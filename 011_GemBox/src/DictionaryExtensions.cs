/// <summary>
/// Applies a RenderFactory built from render settings and a value to a cache, optionally within a
/// box; when no settings are given, ContextExtensions.GetOrAdd supplies them.
/// </summary>
internal static class DictionaryExtensions
{
    public static CacheBase ApplyFilter(this CacheBase a, IValue b) => ApplyFilter(a, ContextExtensions.GetOrAdd(a), b);

    public static CacheBase ApplyFilter(this CacheBase a, IValue b, BoxRect c) => ApplyFilter(a, ContextExtensions.GetOrAdd(a), b, c);

    public static CacheBase ApplyFilter(this CacheBase a, RenderSettings b, IValue c)
    => a.Apply(new RenderFactory(b, c));

    public static CacheBase ApplyFilter(this CacheBase a, RenderSettings b, IValue c, BoxRect d)
    => a.Apply(new RenderFactory(b, c), d);
}
