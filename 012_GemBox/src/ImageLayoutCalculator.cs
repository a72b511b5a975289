/*
 * Computes resize layouts. Layout returns the output canvas size and the rectangle where the
 * scaled source is drawn; that rectangle may be offset or larger than the canvas. It first fills a
 * zero target side from the source aspect ratio, then hands each resize mode to its own private
 * calculator, and unknown modes stretch to the target. Every returned size passes through
 * EnsureAtLeast1, so no side is below 1. ComputeBatchCount is a separate helper that sizes work
 * batches from a pixel buffer.
 */
using System;
using System.Numerics;

internal static class ImageLayoutCalculator
{
	/// <summary>
	/// Counts how many 16-byte Vector4 items fit in bufferInPixels, divides by row capacity times
	/// pixel size, and never returns less than 2. Example: 4096 gives 256 items, and with 8 and 4
	/// that is 256 / 32 = 8.
	/// </summary>
	public static unsafe int ComputeBatchCount(int bufferMinRowCapacity, int pixelSize, int bufferInPixels)
	{
		var itemCount = bufferInPixels / sizeof(Vector4);
		var result = (itemCount / (bufferMinRowCapacity * pixelSize));
		return Math.Max(2, result);
	}

	public static (Handle resizeSize, Placement resizeRect) Layout(Handle size, ResizeOptions resizeOptions)
	{
		var width = resizeOptions.Size.Width;
		var height = resizeOptions.Size.Height;
		// Only the case where both sides are non-positive throws. A negative side with a positive
		// other side passes through unchanged.
		if (width <= 0 && height <= 0)
		{
			ThrowInvalidOperationException("Width and Height can't be 0 or negative at the same time.");
		}

		// Example: a 400x200 source with target width 0 and height 100 gives width round(400 * 100
		// / 200) = 200, and never less than 1.
		if (width is 0 && height > 0)
		{
			width = (int)MathF.Max(1, MathF.Round(size.Width * height / (float)size.Height));
		}
		if (height is 0 && width > 0)
		{
			height = (int)MathF.Max(1, MathF.Round(size.Height * width / (float)size.Width));
		}

		switch (resizeOptions.Type)
		{
			case ResampleMode.Crop:
				return CalculateCropResizeInfo(size, resizeOptions, width, height);
			case ResampleMode.Pad:
				return CalculatePadResizeInfo(size, resizeOptions, width, height);
			case ResampleMode.BoxPad:
				return CalculateBoxPadResizeInfo(size, resizeOptions, width, height);
			case ResampleMode.Max:
				return CalculateMaxResizeInfo(size, width, height);
			case ResampleMode.Min:
				return CalculateMinResizeInfo(size, width, height);
			case ResampleMode.Manual:
				return CalculateManualResizeInfo(resizeOptions, width, height);
			// Unlisted modes stretch the whole source to the target size, with the rectangle
			// filling the canvas.
			default:
				return (new Handle(EnsureAtLeast1(width), EnsureAtLeast1(height)), new Placement(0, 0, EnsureAtLeast1(width), EnsureAtLeast1(height)));
		}
	}

	/// <summary>
	/// Pads without scaling only when the target is larger than the source on both sides; otherwise
	/// it behaves as Pad. Example: a 100x50 source in 200x200, centred, gives a 200x200 canvas and
	/// the rectangle (50, 75, 100, 50).
	/// </summary>
	private static (Handle resizeSize, Placement resizeRect) CalculateBoxPadResizeInfo(Handle size, ResizeOptions resizeOptions, int width, int height)
	{
		var oldWidth = size.Width;
		var oldHeight = size.Height;

		var rectY = 0;
		var rectX = 0;
		var newWidth = 0;
		var newHeight = 0;

		var heightRatio = MathF.Abs(height / (float)oldHeight);
		var widthRatio = MathF.Abs(width / (float)oldWidth);
		// A non-positive side is derived from the other side's ratio.
		newHeight = height > 0 ? height : (int)MathF.Round(oldHeight * widthRatio);
		newWidth = width > 0 ? width : (int)MathF.Round(oldWidth * heightRatio);

		if (oldWidth < newWidth && oldHeight < newHeight)
		{
			var oldImageWidth = oldWidth;
			var oldImageHeight = oldHeight;
			width = newWidth;
			height = newHeight;

			// The anchor places the unscaled source inside the larger canvas. The default centres
			// it, and integer division rounds the offsets down.
			switch (resizeOptions.BackgroundPosition)
			{
				case AnchorPosition.Left:
					rectY = (height - oldHeight) / 2;
					rectX = 0;
					break;

				case AnchorPosition.Right:
					rectY = (height - oldHeight) / 2;
					rectX = width - oldWidth;
					break;

				case AnchorPosition.TopRight:
					rectY = 0;
					rectX = width - oldWidth;
					break;

				case AnchorPosition.Top:
					rectY = 0;
					rectX = (width - oldWidth) / 2;
					break;

				case AnchorPosition.TopLeft:
					rectY = 0;
					rectX = 0;
					break;

				case AnchorPosition.BottomRight:
					rectY = height - oldHeight;
					rectX = width - oldWidth;
					break;

				case AnchorPosition.Bottom:
					rectY = height - oldHeight;
					rectX = (width - oldWidth) / 2;
					break;

				case AnchorPosition.BottomLeft:
					rectY = height - oldHeight;
					rectX = 0;
					break;

				default:
					rectY = (height - oldHeight) / 2;
					rectX = (width - oldWidth) / 2;
					break;
			}

			return (new Handle(EnsureAtLeast1(width), EnsureAtLeast1(height)), new Placement(rectX, rectY, EnsureAtLeast1(oldImageWidth), EnsureAtLeast1(oldImageHeight)));
		}

		return CalculatePadResizeInfo(size, resizeOptions, width, height);
	}

	/// <summary>
	/// Scales by the larger ratio so the source covers the canvas, then offsets the overflowing
	/// side negatively. Example: a 400x200 source into 100x100 gives ratio 0.5, drawn width
	/// ceil(200) = 200, and centred rectX round(-100 / 2) = -50.
	/// </summary>
	private static (Handle resizeSize, Placement resizeRect) CalculateCropResizeInfo(Handle size, ResizeOptions resizeOptions, int width, int height)
	{
		float ratio;
		int rectY, rectX, newHeight, newWidth;
		rectY = 0;
		rectX = 0;
		newHeight = height;
		newWidth = width;
		var oldWidth = size.Width;
		var oldHeight = size.Height;
		var targetHeightRatio = MathF.Abs(height / (float)oldHeight);
		var targetWidthRatio = MathF.Abs(width / (float)oldWidth);

		if (targetHeightRatio < targetWidthRatio)
		{
			ratio = targetWidthRatio;
			if (resizeOptions.Gravity is not null)
			{
				// Gravity Y is the fraction of the scaled height to put at the canvas centre. The
				// result is clamped between height minus the scaled height and 0, so the scaled
				// image still spans the canvas vertically.
				rectY = (int)MathF.Round(-(ratio * oldHeight) * resizeOptions.Gravity.Value.Y + height / 2.0f);
				if (rectY > 0)
				{
					rectY = 0;
				}

				var rectYUpper = (int)MathF.Round(height - (oldHeight * ratio));
				if (rectY < rectYUpper)
				{
					rectY = rectYUpper;
				}
			}
			else
			{
				switch (resizeOptions.BackgroundPosition)
				{
					case AnchorPosition.Top:
					case AnchorPosition.TopLeft:
					case AnchorPosition.TopRight:
						rectY = 0;
						break;
					case AnchorPosition.Bottom:
					case AnchorPosition.BottomRight:
					case AnchorPosition.BottomLeft:
						rectY = (int)MathF.Round(height - (oldHeight * ratio));
						break;
					default:
						rectY = (int)MathF.Round((height - (oldHeight * ratio)) / 2.0f);
						break;
				}
			}
			// Rounding up keeps the drawn height at least the exact scaled height, which is no
			// less than the canvas height.
			newHeight = (int)MathF.Ceiling(oldHeight * targetWidthRatio);
		}
		else
		{
			ratio = targetHeightRatio;
			if (resizeOptions.Gravity is not null)
			{
				// The same clamp applies on the horizontal axis. With gravity X 0.5, a 400x200
				// source into 100x100 gives round(-200 * 0.5 + 50) = -50, which lies inside [-100,
				// 0].
				rectX = (int)MathF.Round(-(ratio * oldWidth) * resizeOptions.Gravity.Value.X + width / 2.0f);
				if (rectX > 0)
				{
					rectX = 0;
				}

				var rectXUpper = (int)MathF.Round(width - (oldWidth * ratio));
				if (rectX < rectXUpper)
				{
					rectX = rectXUpper;
				}
			}
			else
			{
				switch (resizeOptions.BackgroundPosition)
				{
					case AnchorPosition.Left:
					case AnchorPosition.TopLeft:
					case AnchorPosition.BottomLeft:
						rectX = 0;
						break;
					case AnchorPosition.Right:
					case AnchorPosition.TopRight:
					case AnchorPosition.BottomRight:
						rectX = (int)MathF.Round(width - (oldWidth * ratio));
						break;
					default:
						rectX = (int)MathF.Round((width - (oldWidth * ratio)) / 2.0f);
						break;
				}
			}
			newWidth = (int)MathF.Ceiling(oldWidth * targetHeightRatio);
		}

		return (new Handle(EnsureAtLeast1(width), EnsureAtLeast1(height)), new Placement(rectX, rectY, EnsureAtLeast1(newWidth), EnsureAtLeast1(newHeight)));
	}

	/// <summary>
	/// Fits the source inside the target box at the smaller scale, and the canvas equals the
	/// rectangle. Example: 400x200 into 100x100 has source aspect 0.5, below the target's 1, so
	/// height becomes round(200 * 0.25) = 50, giving 100x50.
	/// </summary>
	private static (Handle resizeSize, Placement resizeRect) CalculateMaxResizeInfo(Handle size, int width, int height)
	{
		var newWidth = width;
		var newHeight = height;
		var heightRatio = MathF.Abs(height / (float)size.Height);
		var widthRatio = MathF.Abs(width / (float)size.Width);
		var targetRatio = height / (float)width;

		if (size.Height / (float)size.Width < targetRatio)
		{
			newHeight = (int)MathF.Round(size.Height * widthRatio);
		}
		else
		{
			newWidth = (int)MathF.Round(size.Width * heightRatio);
		}

		return (new Handle(EnsureAtLeast1(newWidth), EnsureAtLeast1(newHeight)), new Placement(0, 0, EnsureAtLeast1(newWidth), EnsureAtLeast1(newHeight)));
	}

	/// <summary>
	/// Returns the source size unchanged if the target is larger on either side. Otherwise it keeps
	/// the target side that shrinks less and derives the other side from the source aspect ratio.
	/// </summary>
	private static (Handle resizeSize, Placement resizeRect) CalculateMinResizeInfo(Handle size, int width, int height)
	{
		var oldWidth = size.Width;
		var oldHeight = size.Height;
		var newWidth = width;
		var newHeight = height;

		if (width > oldWidth || height > oldHeight)
		{
			return (new Handle(oldWidth, oldHeight), new Placement(0, 0, oldWidth, oldHeight));
		}

		// Example: 400x200 to 100x100 shrinks width by 300 and height by 100, so height stays 100
		// and width becomes round(100 * 2) = 200.
		var changeHeigth = oldHeight - height;
		var changeWidth = oldWidth - width;

		if (changeWidth < changeHeigth)
		{
			var heightRatio = (float)oldHeight / oldWidth;
			newHeight = (int)MathF.Round(width * heightRatio);
		}
		else if (changeWidth > changeHeigth)
		{
			var widthRatio = (float)oldWidth / oldHeight;
			newWidth = (int)MathF.Round(height * widthRatio);
		}
		else
		{
			// On a tie the smaller target side is kept. For example, 300x200 to 200x100 keeps
			// height 100 and gives width round(300 * 0.5) = 150.
			if (height > width)
			{
				var ratio = MathF.Abs((float)width / oldWidth);
				newHeight = (int)MathF.Round(oldHeight * ratio);
			}
			else
			{
				var ratio = MathF.Abs((float)height / oldHeight);
				newWidth = (int)MathF.Round(oldWidth * ratio);
			}
		}

		return (new Handle(EnsureAtLeast1(newWidth), EnsureAtLeast1(newHeight)), new Placement(0, 0, EnsureAtLeast1(newWidth), EnsureAtLeast1(newHeight)));
	}

	/// <summary>
	/// Draws at the caller's SourceRect position on a canvas of the target size, and a missing
	/// SourceRect throws. A non-positive rectangle side falls back to the target side.
	/// </summary>
	private static (Handle resizeSize, Placement resizeRect) CalculateManualResizeInfo(ResizeOptions resizeOptions, int width, int height)
	{
		var sourceRect = resizeOptions.SourceRect;
		if (!sourceRect.HasValue)
		{
			ThrowInvalidOperationException("SourceRect is required.");
		}

		var rectX = sourceRect.Value.X;
		var rectY = sourceRect.Value.Y;
		var rectWidth = sourceRect.Value.Width > 0 ? sourceRect.Value.Width : width;
		var rectHeight = sourceRect.Value.Height > 0 ? sourceRect.Value.Height : height;

		return (new Handle(EnsureAtLeast1(width), EnsureAtLeast1(height)), new Placement(rectX, rectY, EnsureAtLeast1(rectWidth), EnsureAtLeast1(rectHeight)));
	}

	/// <summary>
	/// Scales by the smaller ratio so the whole source fits, then positions it along the side that
	/// has spare room. Example: 400x200 into 100x100 has ratios 0.5 and 0.25, so height becomes 50
	/// and centred rectY = round(50 / 2) = 25, giving the rectangle (0, 25, 100, 50).
	/// </summary>
	private static (Handle resizeSize, Placement resizeRect) CalculatePadResizeInfo(Handle size, ResizeOptions resizeOptions, int width, int height)
	{
		float ratio;
		var oldWidth = size.Width;
		var oldHeight = size.Height;
		var rectY = 0;
		var rectX = 0;
		var targetWidth = width;
		var targetHeight = height;

		var targetHeightRatio = MathF.Abs(height / (float)oldHeight);
		var targetWidthRatio = MathF.Abs(width / (float)oldWidth);

		if (targetHeightRatio < targetWidthRatio)
		{
			ratio = targetHeightRatio;
			targetWidth = (int)MathF.Round(oldWidth * ratio);

			switch (resizeOptions.BackgroundPosition)
			{
				case AnchorPosition.Left:
				case AnchorPosition.TopLeft:
				case AnchorPosition.BottomLeft:
					rectX = 0;
					break;
				case AnchorPosition.Right:
				case AnchorPosition.TopRight:
				case AnchorPosition.BottomRight:
					rectX = (int)MathF.Round(width - (oldWidth * ratio));
					break;
				default:
					rectX = (int)MathF.Round((width - (oldWidth * ratio)) / 2.0f);
					break;
			}
		}
		else
		{
			ratio = targetWidthRatio;
			targetHeight = (int)MathF.Round(oldHeight * ratio);

			switch (resizeOptions.BackgroundPosition)
			{
				case AnchorPosition.Top:
				case AnchorPosition.TopLeft:
				case AnchorPosition.TopRight:
					rectY = 0;
					break;
				case AnchorPosition.Bottom:
				case AnchorPosition.BottomRight:
				case AnchorPosition.BottomLeft:
					rectY = (int)MathF.Round(height - (oldHeight * ratio));
					break;
				default:
					rectY = (int)MathF.Round((height - (oldHeight * ratio)) / 2.0f);
					break;
			}
		}

		return (new Handle(EnsureAtLeast1(width), EnsureAtLeast1(height)), new Placement(rectX, rectY, EnsureAtLeast1(targetWidth), EnsureAtLeast1(targetHeight)));
	}

	private static void ThrowInvalidOperationException(string message)
	{
		throw new InvalidOperationException(message);
	}

	private static int EnsureAtLeast1(int value)
	{
		return Math.Max(1, value);
	}
}
