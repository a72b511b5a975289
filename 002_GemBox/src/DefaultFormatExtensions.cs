/// <summary>
/// Returns copies of a graphics builder that use a new DefaultEncoder, with or without the given
/// processing options.
/// </summary>
static class DefaultFormatExtensions
{
    public static IGraphicsBuilder ApplyDefaultFormat(this IGraphicsBuilder builder)
    {
        return builder.CloneWith(new DefaultEncoder());
    }

    public static IGraphicsBuilder ApplyDefaultFormat(this IGraphicsBuilder builder, ProcessingOptions options)
    {
        return builder.CloneWithOptions(new DefaultEncoder(), options);
    }
}
