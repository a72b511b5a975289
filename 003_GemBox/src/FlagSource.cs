/*
 * Pixel decoder that only records a boolean flag supplied at construction.
 */
using System.Numerics;

sealed partial class FlagSource<TPixel> : PixelDecoder<TPixel>
	where TPixel : unmanaged, IPixel<TPixel>
{
	public FlagSource(bool flag)
		: base()
	{
		this.flag = flag;
	}
}
