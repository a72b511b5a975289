/// <summary>
/// Wraps a graphics builder with a FrameProcessorFactory built from the builder's operator, with or
/// without processing options.
/// </summary>
static class DocumentExtensions
{
    public static IGraphicsBuilder Filter(this IGraphicsBuilder builder)
    {
        return builder.CloneWith(new FrameProcessorFactory(ContentHelpers.GetOperator(builder)));
    }

    public static IGraphicsBuilder Filter(this IGraphicsBuilder builder, ProcessingOptions options)
    {
        return builder.CloneWithOptions(new FrameProcessorFactory(ContentHelpers.GetOperator(builder)), options);
    }
}
