/// <summary>
/// Extensions that clone an IGraphicsBuilder with a SamplingFilter of the given size, 4 by default,
/// optionally also applying ProcessingOptions through CloneWithOptions.
/// </summary>
internal static class FilterExtensions
{
    public static IGraphicsBuilder WithDefaultFilter(this IGraphicsBuilder builder) => WithFilter(builder, 4);

    public static IGraphicsBuilder WithFilter(this IGraphicsBuilder builder, int size) => builder.CloneWith(new SamplingFilter(size));

    public static IGraphicsBuilder WithFilterContext(this IGraphicsBuilder builder, int size, ProcessingOptions options) => builder.CloneWithOptions(new SamplingFilter(size), options);
}
