/*
 * Adds three Blur overloads to IGraphicsBuilder, each returning the result of cloning the builder
 * with a new GaussianBlurOptions: with defaults, with the given float, or with that float plus
 * separate processing options.
 */
#nullable disable
internal static class BlurExtensions
{
    public static IGraphicsBuilder Blur(this IGraphicsBuilder strokingColor)
    {
        return strokingColor.CloneWith(new GaussianBlurOptions());
    }

    public static IGraphicsBuilder Blur(this IGraphicsBuilder strokingColor, float lineWidth)
    {
        return strokingColor.CloneWith(new GaussianBlurOptions(lineWidth));
    }

    public static IGraphicsBuilder Blur(this IGraphicsBuilder strokingColor, float lineWidth, ProcessingOptions options)
    {
        return strokingColor.CloneWithOptions(new GaussianBlurOptions(lineWidth), options);
    }
}
#nullable restore
