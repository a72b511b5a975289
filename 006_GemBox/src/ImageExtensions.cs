/// <summary>
/// Extension overloads of ApplyFilter on Canvas2: they default the two SizeFilter arguments to 10
/// and 15, then forward to the canvas, with or without a Context.
/// </summary>
internal static class ImageExtensions
{
	public static Canvas2 ApplyFilter(this Canvas2 a)
	{
		return ApplyFilter(a, 10, 15);
	}

	public static Canvas2 ApplyFilter(this Canvas2 a, Context b)
	{
		return ApplyFilter(a, 10, 15, b);
	}

	public static Canvas2 ApplyFilter(this Canvas2 a, int b, int c)
	{
		return a.__n06625523b0600d6e1f3bf54b(new SizeFilter(b, c));
	}

	public static Canvas2 ApplyFilter(this Canvas2 a, int b, int c, Context d)
	{
		return a.__n06625523b0600d6e1f3bf54b(new SizeFilter(b, c), d);
	}
}
