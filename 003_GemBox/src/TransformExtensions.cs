/// <summary>
/// Both overloads build a bh from the factor. One passes it to WithOptions; the other passes it to
/// WithStyle with render options.
/// </summary>
internal static class TransformExtensions
{
	public static IStyleContext ScaleBy(this IStyleContext context, float factor)
	{
		return context.WithOptions(new bh(factor));
	}

	public static IStyleContext ScaleBy(this IStyleContext context, float factor, RenderOptions options)
	{
		return context.WithStyle(new bh(factor), options);
	}
}
