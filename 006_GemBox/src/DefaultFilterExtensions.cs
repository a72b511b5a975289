/// <summary>
/// Applies a ScaledFill filter with factor 1 to a canvas, with or without an explicit context.
/// </summary>
internal static class DefaultFilterExtensions
{
	public static Canvas2 ApplyDefaultFilter(this Canvas2 canvas)
	{
		return canvas.ApplyFilter((ImageFilter)new ScaledFill(1f));
	}

	public static Canvas2 ApplyDefaultFilter(this Canvas2 canvas, Context context)
	{
		return canvas.ApplyFilter((ImageFilter)new ScaledFill(1f), context);
	}
}
