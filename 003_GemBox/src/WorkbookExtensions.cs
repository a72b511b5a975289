/// <summary>
/// Four AppendFormats overloads wrap the points in a ClosedShape and forward to StyleBuilder.Append
/// with a null last argument, returning its result. The color overloads wrap the color in an
/// ItemWrapper, and the chart overloads also pass the chart.
/// </summary>
internal static class WorkbookExtensions
{
    public static IStyleContext AppendFormats(this IStyleContext context, Chart2 chart, Brush brush, Point2F[] points)
    {
        return StyleBuilder.Append(context, chart, brush, new ClosedShape(points), null);
    }
	
    public static IStyleContext AppendFormats(this IStyleContext context, Brush brush, Point2F[] points)
    {
        return StyleBuilder.Append(context, brush, new ClosedShape(points), null);
    }
	
    public static IStyleContext AppendFormats(this IStyleContext context, Chart2 chart, ColorValue3 color, Point2F[] points)
    {
        return StyleBuilder.Append(context, chart, new ItemWrapper(color), new ClosedShape(points), null);
    }
	
    public static IStyleContext AppendFormats(this IStyleContext context, ColorValue3 color, Point2F[] points)
    {
        return StyleBuilder.Append(context, new ItemWrapper(color), new ClosedShape(points), null);
    }
}
