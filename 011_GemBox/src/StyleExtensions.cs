/// <summary>
/// Gives CacheBase three ApplyStyle overloads that wrap a new SamplingOptions, default or built
/// from spcPct, as an ExpressionArg and pass it, optionally with a BoxRect, to the same CacheBase
/// method.
/// </summary>
internal static class StyleExtensions {
    public static CacheBase ApplyStyle(this CacheBase text) => text.__n2c1966897f8ba97701981968((ExpressionArg)new SamplingOptions());

    public static CacheBase ApplyStyle(this CacheBase text, float spcPct) => text.__n2c1966897f8ba97701981968((ExpressionArg)new SamplingOptions(spcPct));

    public static CacheBase ApplyStyle(this CacheBase text, float spcPct, BoxRect format) => text.__n2c1966897f8ba97701981968((ExpressionArg)new SamplingOptions(spcPct), format);
}
