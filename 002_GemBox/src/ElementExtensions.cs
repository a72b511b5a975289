/// <summary>
/// Calls CloneWith on the builder with a new ProcessorFactory2 for the configuration.
/// </summary>
static class ElementExtensions
{
    public static IGraphicsBuilder WithFilter(this IGraphicsBuilder a, ProcessorConfiguration b) => a.CloneWith(new ProcessorFactory2(b));
}
