/*
 * Adjusts contrast and brightness in place on 32-bit BGRA pixels. The first three bytes of each
 * pixel are changed and the fourth is left untouched.
 */
using System.Runtime.CompilerServices;

internal sealed class GammaAdjustFilter : BitmapFilter
{
	private readonly double contrastFactor;

	private readonly double brightnessOffset;

	public GammaAdjustFilter(double contrast, double brightness)
	{
		var num = contrast + 1.0;
		// Contrast is shifted by one. Results below 1 are used directly; otherwise the factor is
		// 1/(2-num). For example, contrast 0.5 gives num 1.5 and factor 2, and contrast -0.5 gives
		// 0.5.
		contrastFactor = ((num < 1.0) ? num : (1.0 / (2.0 - num)));
		// For example, brightness 1 gives an offset of 127.5.
		brightnessOffset = brightness / 2.0 * 255.0;
	}

	[SpecialName]
	public override PixelFormat2 PixelFormat()
	{
		return PixelFormat2.Bgra32;
	}

	[SpecialName]
	protected override int BitsPerPixel()
	{
		return 32;
	}

	public override void ProcessPixels(byte[] data, int offset, int width, int height)
	{
		int num = 0;
		for(int num2 = width * height; num < num2; num++)
		{
			ref byte reference = ref data[offset];
			// Each channel is scaled around 128, with the offset added both before and after
			// scaling. Adding 0.5 rounds before clamping. For example, factor 2, offset 0 and
			// value 150 give 172.5, which becomes 172.
			reference = (byte)IntRange.ByteRange.Clamp((int)(contrastFactor * (reference + brightnessOffset - 128.0) + 128.0 + brightnessOffset + 0.5));
			ref byte reference2 = ref data[offset + 1];
			reference2 = (byte)IntRange.ByteRange.Clamp((int)(contrastFactor * (reference2 + brightnessOffset - 128.0) + 128.0 + brightnessOffset + 0.5));
			ref byte reference3 = ref data[offset + 2];
			reference3 = (byte)IntRange.ByteRange.Clamp((int)(contrastFactor * (reference3 + brightnessOffset - 128.0) + 128.0 + brightnessOffset + 0.5));
			offset += 4;
		}
	}
}
