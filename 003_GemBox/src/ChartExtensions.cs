/*
 * Adds opacity shortcuts to IStyleContext: both overloads wrap the value in a gnv and pass it on,
 * with or without RenderOptions.
 */
#pragma warning disable
internal static class ChartExtensions
{
	public static IStyleContext WithOpacity(this IStyleContext context, float opacity)
	{
		return context.WithOptions(new gnv(opacity));
	}

	public static IStyleContext WithOpacity(this IStyleContext context, float opacity, RenderOptions options)
	{
		return context.WithStyle(new gnv(opacity), options);
	}
}
