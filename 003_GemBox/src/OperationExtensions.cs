/// <summary>
/// Overloads for attaching a FormulaOperation to a style context; each funnels into the
/// chart-and-brush overload.
/// </summary>
internal static class OperationExtensions
{
    public static IStyleContext AddOperation(this IStyleContext context, ColorValue3 color)
    {
        // Colours become brushes through ItemWrapper.
        return OperationExtensions.AddOperation(context, (Brush)new ItemWrapper(color));
    }

    public static IStyleContext AddOperation(this IStyleContext context, Chart2 chart, ColorValue3 color)
    {
        return OperationExtensions.AddOperation(context, chart, (Brush)new ItemWrapper(color));
    }

    public static IStyleContext AddOperation(this IStyleContext context, Brush brush)
    {
        // Without a chart argument, the chart comes from TransformExtensions3.ToSnapshot on the
        // context itself.
        return OperationExtensions.AddOperation(context, TransformExtensions3.ToSnapshot(context), brush);
    }

    public static IStyleContext AddOperation(this IStyleContext context, Chart2 chart, Brush brush)
    {
        return context.WithOptions(new FormulaOperation(chart, brush));
    }
}
