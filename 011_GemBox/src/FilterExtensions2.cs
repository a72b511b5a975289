/// <summary>
/// Extension methods that run a new FilterArg expression over a CacheBase, either over the whole
/// source or limited to the given BoxRect, returning whatever ApplyExpression returns.
/// </summary>
internal static class FilterExtensions2
{
    public static CacheBase ApplyFilter(this CacheBase source)
    {
        return source.ApplyExpression(new FilterArg());
    }

    public static CacheBase ApplyFilter(this CacheBase source, BoxRect bounds)
    {
        return source.ApplyExpression(new FilterArg(), bounds);
    }
}
