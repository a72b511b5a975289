/*
 * Holds an optional area bound and an enabled flag, both set once by the constructor.
 */
using System;

internal sealed partial class NullableBoundsFilter< TPixel > : PixelCopierBase< TPixel > where TPixel : unmanaged, IPixel< TPixel >
{
	public NullableBoundsFilter(System.Nullable< PixelArea > areaBounds, bool isEnabled)
	{
		bounds = areaBounds; enabled = isEnabled;
	}
}
