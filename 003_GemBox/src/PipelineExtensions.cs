/// <summary>
/// Two extensions that attach a new hlj to a context: one through WithOptions, the other through
/// WithStyle with the given options.
/// </summary>
internal static class PipelineExtensions
{
    public static IStyleContext Apply(this IStyleContext context)
    {
        return context.WithOptions(new hlj());
    }

    public static IStyleContext Apply(this IStyleContext context, RenderOptions options)
    {
        return context.WithStyle(new hlj(), options);
    }
}
