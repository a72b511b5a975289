/// <summary>
/// Extension overloads that wrap a luminance value, optionally with two ColorValue3 arguments, in
/// an lda and apply it to a style context. Overloads without a cyh argument use cyh.Luminance.
/// </summary>
internal static class LuminanceExtensions
{
	public static IStyleContext WithLuminance(this IStyleContext a, float b)
	{
		return a.WithOptions(new lda(b, cyh.Luminance));
	}

	public static IStyleContext WithLuminance(this IStyleContext a, float b, cyh alpha)
	{
		return a.WithOptions(new lda(b, alpha));
	}

	/// <summary>
	/// Overloads that take RenderOptions pass it together with the lda to WithStyle instead of
	/// calling WithOptions.
	/// </summary>
	public static IStyleContext WithLuminance(this IStyleContext a, float b, RenderOptions stroke)
	{
		return a.WithStyle(new lda(b, cyh.Luminance), stroke);
	}

	public static IStyleContext WithLuminance(this IStyleContext a, float b, cyh alpha, RenderOptions stroke)
	{
		return a.WithStyle(new lda(b, alpha), stroke);
	}

	public static IStyleContext WithLuminance(this IStyleContext a, float b, ColorValue3 c, ColorValue3 d)
	{
		return a.WithOptions(new lda(b, c, d, cyh.Luminance));
	}

	public static IStyleContext WithLuminance(this IStyleContext a, float b, ColorValue3 c, ColorValue3 d, cyh alpha)
	{
		return a.WithOptions(new lda(b, c, d, alpha));
	}

	public static IStyleContext WithLuminance(this IStyleContext a, float b, ColorValue3 c, ColorValue3 d, RenderOptions stroke)
	{
		return a.WithStyle(new lda(b, c, d, cyh.Luminance), stroke);
	}

	public static IStyleContext WithLuminance(this IStyleContext a, float b, ColorValue3 c, ColorValue3 d, cyh alpha, RenderOptions stroke)
	{
		return a.WithStyle(new lda(b, c, d, alpha), stroke);
	}
}
