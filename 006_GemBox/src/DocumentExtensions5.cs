/// <summary>
/// Extension methods that give a canvas a PathFilter built from that same canvas's path, either
/// without a context or with one.
/// </summary>
internal static class DocumentExtensions5
{
	public static Canvas2 ApplyDefaultFilter(this Canvas2 canvas)
	{
		return canvas.WithFilter((ImageFilter)new PathFilter(ShapeHelper.GetPath(canvas)));
	}

	public static Canvas2 ApplyFilter(this Canvas2 canvas, Context context)
	{
		return canvas.WithFilter((ImageFilter)new PathFilter(ShapeHelper.GetPath(canvas)), context);
	}
}
