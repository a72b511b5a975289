/*
 * Renders text through TemplateRenderer into raster data. RenderText draws into a builder.
 * RenderTextWithOffset draws into a Raster made from the arguments, after first moving any context
 * offset into the arguments.
 */
using System.Numerics;

internal static class TempFileUtilities
{
	public static RasterData RenderText(string text, Context context)
	{
		var rasterDataBuilder = new RasterDataBuilder();
		var renderer = new TemplateRenderer(rasterDataBuilder);
		renderer.Render(text, context);
		return rasterDataBuilder.GetRasterData();
	}

	public static RasterData RenderTextWithOffset(string text, IArgumentSet arguments, Context context)
	{
		var tuple = SplitOffset(context, arguments);
		var raster = new Raster(tuple.Item1);
		var renderer = new TemplateRenderer(raster);
		renderer.Render(text, tuple.Item2);
		return raster.GetRasterData();
	}

	private static (IArgumentSet, Context) SplitOffset(Context context, IArgumentSet arguments)
	{
		// With arguments and a nonzero offset, the arguments are translated by the offset and a
		// copy of the context with zero offset is used, so the offset is not applied twice. The
		// caller's context stays unchanged.
		if (arguments != null && context.GetOffset() != Vector2.Zero)
		{
			var copy = new Context(context);
			copy.SetOffset(Vector2.Zero);
			var item = copy;
			return (ArgumentComparer.Translate(arguments, (Argument)context.GetOffset()), item);
		}
		// Null arguments or a zero offset pass both through untouched.
		return (arguments, context);
	}
}
