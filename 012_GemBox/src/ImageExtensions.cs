/*
 * Pads an image out to at least a requested size, using BoxPad resampling and a given color.
 */
using System;

internal static class ImageExtensions
{
	public static Element3 PadToSize(this Element3 @this, int width, int height)
	{
		// Passes default(Color3) as the color.
		return @this.PadToSize(width, height, default(Color3));
	}

	public static Element3 PadToSize(this Element3 @this, int width, int height, Color3 options)
	{
		Handle size = @this.__n82d3b39b443e75a6f20678c5();
		ResizeOptions options2 = new ResizeOptions();
		// Each side is the larger of the requested and current size, so the image never shrinks.
		// For a 100×50 image with 80×80 requested, the target is 100×80.
		options2.tfs(new Handle(Math.Max(width, size.ahtk()), Math.Max(height, size.ahtm())));
		options2.tfm(ResampleMode.BoxPad);
		options2.tfu(DefaultColors.GetEmptyPreset());
		options2.tgc(options);
		return ImageProcessor.afbw(@this, options2);
	}
}
