/// <summary>
/// Extension methods that attach a ContentFactory with the given precision to a style context,
/// either as options or, when render options are given, as a style; the precision defaults to 4.
/// </summary>
internal static class SamplingExtensions
{
    public static IStyleContext WithPrecision(this IStyleContext context)
    {
        return WithPrecision(context, 4);
    }

    public static IStyleContext WithPrecision(this IStyleContext context, int precision)
    {
        return context.WithOptions(new ContentFactory(precision));
    }

    public static IStyleContext WithPrecision(this IStyleContext context, int precision, RenderOptions options)
    {
        return context.WithStyle(new ContentFactory(precision), options);
    }
}
