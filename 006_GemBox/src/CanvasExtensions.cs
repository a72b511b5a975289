/*
 * Pads a canvas out to at least the requested size, centring the existing content on a background
 * colour; it never shrinks the canvas.
 */
using System;

internal static partial class CanvasExtensions
{
	public static Canvas2 PadTo(this Canvas2 canvas, int width, int height)
	{
		return PadTo(canvas, width, height, default(Color2));
	}

	public static Canvas2 PadTo(this Canvas2 canvas, int width, int height, Color2 background)
	{
		var size = canvas.GetSize();

		var settings = new ResizeSettings();
		// Math.Max keeps each side at least its current size, so padding 100x50 to 80x120 gives
		// 100x120.
		settings.SetSize(new Size2(Math.Max(width, size.GetWidth()), Math.Max(height, size.GetHeight())));
		settings.SetMode(ImageResizeMode.BoxPad);
		settings.SetAnchor(ResizeAnchor.Center());
		settings.SetBackground(background);

		return CanvasResizer.Resize(canvas, settings);
	}
}
