/// <summary>
/// Creates a TPixel matrix with the source's two dimension values and fills it from the source
/// through Brush2.xye, using the image cache.
/// </summary>
internal static class PixelBufferExtensions
{
	public static Matrix2<TPixel> ConvertTo<TPixel>(this Matrix2<Brush2> source, ImageCache cache)
		where TPixel : unmanaged, IPixel<TPixel>
	{
		var result = new Matrix2<TPixel>(source.aufu, source.aufv);
		Brush2.xye<TPixel>(cache, source.aufy(), result.aufy());
		return result;
	}
}
