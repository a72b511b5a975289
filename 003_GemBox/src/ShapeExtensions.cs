/// <summary>
/// Extension methods that wrap a scale factor in an arq. Scale and ScaleWith pass the factor 1.
/// Calls without options go through WithOptions, and calls with RenderOptions go through WithStyle.
/// </summary>
internal static class ShapeExtensions
{
	public static IStyleContext Scale(this IStyleContext context)
	{
		return ScaleBy(context, 1f);
	}

	public static IStyleContext ScaleBy(this IStyleContext context, float factor)
	{
		return context.WithOptions(new arq(factor));
	}

	public static IStyleContext ScaleWith(this IStyleContext context, RenderOptions options)
	{
		return ScaleByWith(context, 1f, options);
	}

	public static IStyleContext ScaleByWith(this IStyleContext context, float factor, RenderOptions options)
	{
		return context.WithStyle(new arq(factor), options);
	}
}
