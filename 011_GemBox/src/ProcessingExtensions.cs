/// <summary>
/// Wraps a color matrix in a MatrixEffect and applies it through WithOptions, either to the whole
/// source or to the given rectangle only.
/// </summary>
internal static class ProcessingExtensions
{
	public static CacheBase ApplyTransform(this CacheBase source, ColorMatrix matrix)
	{
		return source.WithOptions((ExpressionArg)new MatrixEffect(matrix));
	}

	public static CacheBase ApplyTransform(this CacheBase source, ColorMatrix matrix, BoxRect rectangle)
	{
		return source.WithOptions((ExpressionArg)new MatrixEffect(matrix), rectangle);
	}
}
