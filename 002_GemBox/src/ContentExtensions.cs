/// <summary>
/// Adds `Apply` overloads to `IGraphicsBuilder`. Each one wraps either a `Filter2` in a
/// `FilterOperation` or an `IntPoint` vertex span callback in a `SourceOperation`, always together
/// with `FilterOptions`. It returns the builder produced by `CloneWith`, or by `CloneWithOptions`
/// when `ProcessingOptions` are given. Overloads that take no `FilterOptions` pass
/// `FilterOptions.None` on to the fuller overload, so the operations are built in only four
/// methods.
/// </summary>
internal static class ContentExtensions
{
    public static IGraphicsBuilder Apply(this IGraphicsBuilder builder, Filter2 filter)
    {
        return Apply(builder, filter, FilterOptions.None);
    }

    public static IGraphicsBuilder Apply(this IGraphicsBuilder builder, Filter2 filter, FilterOptions options)
    {
        return builder.CloneWith(new FilterOperation(filter, options));
    }

    public static IGraphicsBuilder Apply(this IGraphicsBuilder builder, Filter2 filter, ProcessingOptions processingOptions)
    {
        return Apply(builder, filter, processingOptions, FilterOptions.None);
    }

    public static IGraphicsBuilder Apply(this IGraphicsBuilder builder, Filter2 filter, ProcessingOptions processingOptions, FilterOptions options)
    {
        // `processingOptions` is passed to `CloneWithOptions` beside the operation rather than
        // into it; the `FilterOperation` itself holds only the filter and its `FilterOptions`.
        return builder.CloneWithOptions(new FilterOperation(filter, options), processingOptions);
    }

    public static IGraphicsBuilder Apply(this IGraphicsBuilder builder, VertexSpanCallback<IntPoint> callback)
    {
        return Apply(builder, callback, FilterOptions.None);
    }

    public static IGraphicsBuilder Apply(this IGraphicsBuilder builder, VertexSpanCallback<IntPoint> callback, FilterOptions options)
    {
        return builder.CloneWith(new SourceOperation(callback, options));
    }

    public static IGraphicsBuilder Apply(this IGraphicsBuilder builder, VertexSpanCallback<IntPoint> callback, ProcessingOptions processingOptions)
    {
        return Apply(builder, callback, processingOptions, FilterOptions.None);
    }

    public static IGraphicsBuilder Apply(this IGraphicsBuilder builder, VertexSpanCallback<IntPoint> callback, ProcessingOptions processingOptions, FilterOptions options)
    {
        return builder.CloneWithOptions(new SourceOperation(callback, options), processingOptions);
    }
}
