/// <summary>
/// Attaches QuantizerOptions to a style context, with a default or given size; the overload taking
/// RenderOptions goes through WithStyle instead of WithOptions.
/// </summary>
internal static class PlotOperationExtensions
{
    public static IStyleContext AddPlotOperation(this IStyleContext context)
    {
        return context.WithOptions(new QuantizerOptions());
    }

    public static IStyleContext AddPlotOperation(this IStyleContext context, int size)
    {
        return context.WithOptions(new QuantizerOptions(size));
    }

    public static IStyleContext AddPlotOperation(this IStyleContext context, int size, RenderOptions options)
    {
        return context.WithStyle(new QuantizerOptions(size), options);
    }
}
