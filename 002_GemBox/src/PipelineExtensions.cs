/// <summary>
/// Extension overloads that pass a new DefaultContentOperator to the builder's CloneWith, or to
/// CloneWithOptions together with the given options, and return the result.
/// </summary>
internal static class PipelineExtensions
{
    public static IGraphicsBuilder ApplyDefaults(this IGraphicsBuilder a)
    {
        return a.CloneWith(new DefaultContentOperator());
    }

    public static IGraphicsBuilder ApplyDefaults(this IGraphicsBuilder a, ProcessingOptions b)
    {
        return a.CloneWithOptions(new DefaultContentOperator(), b);
    }
}
