/*
 * Builds a StyledOperation from a dither strategy and a two-colour palette and attaches it to a
 * style context. Overloads without colours use black then white. Overloads taking RenderOptions go
 * through WithStyle instead of WithOptions.
 */
using System;

internal static class PaintExtensions
{
	public static IStyleContext ApplyFilter(this IStyleContext context, DitherStrategy strategy)
	{
		return context.ApplyFilter(strategy, ColorValue3.Black, ColorValue3.White);
	}

	public static IStyleContext ApplyFilter(this IStyleContext context, DitherStrategy strategy, ColorValue3 first, ColorValue3 second)
	{
		return context.WithOptions(new StyledOperation(strategy, (ReadOnlyMemory<ColorValue3>)new ColorValue3[2] { first, second }));
	}

	public static IStyleContext ApplyFilter(this IStyleContext context, DitherStrategy strategy, RenderOptions options)
	{
		return context.ApplyFilter(strategy, ColorValue3.Black, ColorValue3.White, options);
	}

	public static IStyleContext ApplyFilter(this IStyleContext context, DitherStrategy strategy, ColorValue3 first, ColorValue3 second, RenderOptions options)
	{
		return context.WithStyle(new StyledOperation(strategy, (ReadOnlyMemory<ColorValue3>)new ColorValue3[2] { first, second }), options);
	}
}
