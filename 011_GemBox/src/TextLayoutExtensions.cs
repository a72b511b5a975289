/// <summary>
/// Extension overloads on CacheBase that wrap a start and a count in hlr and pass it, with or
/// without a BoxRect, to one CacheBase method; the overloads without a range use start 10 and count
/// 15.
/// </summary>
internal static class TextLayoutExtensions {

    public static CacheBase WithDefaultSpacing(this CacheBase glyphList) => WithDefaultSpacing(glyphList, 10, 15);

    public static CacheBase WithDefaultSpacing(this CacheBase glyphList, BoxRect font) =>
        WithDefaultSpacing(glyphList, 10, 15, font);

    public static CacheBase WithDefaultSpacing(this CacheBase glyphList, int start, int count) =>
        glyphList.__n2c1966897f8ba97701981968(new hlr(start, count));

    public static CacheBase WithDefaultSpacing(this CacheBase glyphList, int start, int count,
                                               BoxRect font) =>
        glyphList.__n2c1966897f8ba97701981968(new hlr(start, count), font);
}
