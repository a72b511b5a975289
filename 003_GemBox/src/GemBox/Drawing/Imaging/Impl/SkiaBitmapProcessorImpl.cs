/*
 * Implements image operations through SkiaSharp on top of the nested decoder and encoder classes.
 * The two static maps translate between Skia's color/alpha pairs and the library's
 * BitmapPixelFormat, and both codec classes read them. TryDecode and TryEncode are gated on the
 * formats CanEncodeTo accepts. Crop, pixel removal, merge, resize and rotate/flip all go through
 * ExecuteOperation, which redraws the frame's SKBitmap into a new bitmap of the target size and
 * swaps it into the frame. A lambda supplies the drawing steps of each operation.
 */
using GemBox.Drawing.Imaging.NativeBitmapFrames;
using GemBox.Drawing.Imaging.Options;
using SkiaSharp;
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace GemBox.Drawing.Imaging.Impl
{
	internal sealed partial class SkiaBitmapProcessorImpl : BitmapProcessorImpl
	{
		#region Fields

		/// <summary>
		/// Reduces each Skia color/alpha pair a codec may report to the nearest library format by
		/// channel depth and alpha handling. Opaque becomes Rgb24 or Rgb48, Unpremul becomes Bgra32
		/// or Rgba64, and Premul becomes Pbgra32 or Prgba64. A pair not listed, such as Bgra8888
		/// with Unknown alpha, has no entry.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly Dictionary<SKPixelFormat, BitmapPixelFormat> fromNativePixelFormatMap = new Dictionary<SKPixelFormat, BitmapPixelFormat>
		{
			{ new SKPixelFormat(SKColorType.Alpha8, SKAlphaType.Unpremul), BitmapPixelFormat.Bgra32 },
			{ new SKPixelFormat(SKColorType.Rgb565, SKAlphaType.Opaque), BitmapPixelFormat.Rgb24 },
			{ new SKPixelFormat(SKColorType.Argb4444, SKAlphaType.Opaque), BitmapPixelFormat.Rgb24 },
			{ new SKPixelFormat(SKColorType.Argb4444, SKAlphaType.Unpremul), BitmapPixelFormat.Bgra32 },
			{ new SKPixelFormat(SKColorType.Argb4444, SKAlphaType.Premul), BitmapPixelFormat.Pbgra32 },
			{ new SKPixelFormat(SKColorType.Rgba8888, SKAlphaType.Opaque), BitmapPixelFormat.Rgb24 },
			{ new SKPixelFormat(SKColorType.Rgba8888, SKAlphaType.Unpremul), BitmapPixelFormat.Bgra32 },
			{ new SKPixelFormat(SKColorType.Rgba8888, SKAlphaType.Premul), BitmapPixelFormat.Pbgra32 },
			{ new SKPixelFormat(SKColorType.Rgb888x, SKAlphaType.Opaque), BitmapPixelFormat.Rgb24 },
			{ new SKPixelFormat(SKColorType.Bgra8888, SKAlphaType.Opaque), BitmapPixelFormat.Rgb24 },
			{ new SKPixelFormat(SKColorType.Bgra8888, SKAlphaType.Unpremul), BitmapPixelFormat.Bgra32 },
			{ new SKPixelFormat(SKColorType.Bgra8888, SKAlphaType.Premul), BitmapPixelFormat.Pbgra32 },
			{ new SKPixelFormat(SKColorType.Rgba1010102, SKAlphaType.Opaque), BitmapPixelFormat.Rgb48 },
			{ new SKPixelFormat(SKColorType.Rgba1010102, SKAlphaType.Unpremul), BitmapPixelFormat.Rgba64 },
			{ new SKPixelFormat(SKColorType.Rgba1010102, SKAlphaType.Premul), BitmapPixelFormat.Prgba64 },
			{ new SKPixelFormat(SKColorType.Rgb101010x, SKAlphaType.Opaque), BitmapPixelFormat.Rgb48 },
			{ new SKPixelFormat(SKColorType.Gray8, SKAlphaType.Opaque), BitmapPixelFormat.Gray8 },
			{ new SKPixelFormat(SKColorType.RgbaF16, SKAlphaType.Opaque), BitmapPixelFormat.Rgb48 },
			{ new SKPixelFormat(SKColorType.RgbaF16, SKAlphaType.Unpremul), BitmapPixelFormat.Rgba64 },
			{ new SKPixelFormat(SKColorType.RgbaF16, SKAlphaType.Premul), BitmapPixelFormat.Prgba64 },
			{ new SKPixelFormat(SKColorType.RgbaF16Clamped, SKAlphaType.Opaque), BitmapPixelFormat.Rgb48 },
			{ new SKPixelFormat(SKColorType.RgbaF16Clamped, SKAlphaType.Unpremul), BitmapPixelFormat.Rgba64 },
			{ new SKPixelFormat(SKColorType.RgbaF16Clamped, SKAlphaType.Premul), BitmapPixelFormat.Prgba64 },
			{ new SKPixelFormat(SKColorType.RgbaF32, SKAlphaType.Opaque), BitmapPixelFormat.Rgb48 },
			{ new SKPixelFormat(SKColorType.RgbaF32, SKAlphaType.Unpremul), BitmapPixelFormat.Rgba64 },
			{ new SKPixelFormat(SKColorType.RgbaF32, SKAlphaType.Premul), BitmapPixelFormat.Prgba64 },
			{ new SKPixelFormat(SKColorType.Rg88, SKAlphaType.Opaque), BitmapPixelFormat.Rgb24 },
			{ new SKPixelFormat(SKColorType.AlphaF16, SKAlphaType.Unpremul), BitmapPixelFormat.Rgba64 },
			{ new SKPixelFormat(SKColorType.RgF16, SKAlphaType.Opaque), BitmapPixelFormat.Rgb48 },
			{ new SKPixelFormat(SKColorType.Alpha16, SKAlphaType.Unpremul), BitmapPixelFormat.Rgba64 },
			{ new SKPixelFormat(SKColorType.Rg1616, SKAlphaType.Opaque), BitmapPixelFormat.Rgb48 },
			{ new SKPixelFormat(SKColorType.Rgba16161616, SKAlphaType.Opaque), BitmapPixelFormat.Rgb48 },
			{ new SKPixelFormat(SKColorType.Rgba16161616, SKAlphaType.Unpremul), BitmapPixelFormat.Rgba64 },
			{ new SKPixelFormat(SKColorType.Rgba16161616, SKAlphaType.Premul), BitmapPixelFormat.Prgba64 }
		};

		/// <summary>
		/// The only library formats a decoder can be asked for natively; Rgb24 and Cmyk32 are
		/// decoded as Rgba8888 Opaque and then run through the listed converter. Clone uses the
		/// same map, so only these four formats can be cloned.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly BitmapPixelFormatMap<BitmapPixelFormat, SKPixelFormat> toNativePixelFormatMap = new BitmapPixelFormatMap<BitmapPixelFormat, SKPixelFormat>
		{
			{ BitmapPixelFormat.Gray8, new SKPixelFormat(SKColorType.Gray8, SKAlphaType.Opaque) },
			{ BitmapPixelFormat.Rgb24, new SKPixelFormat(SKColorType.Rgba8888, SKAlphaType.Opaque), BitmapPixelFormatConverter.Rgb32ToRgb24 },
			{ BitmapPixelFormat.Bgra32, new SKPixelFormat(SKColorType.Bgra8888, SKAlphaType.Unpremul) },
			{ BitmapPixelFormat.Cmyk32, new SKPixelFormat(SKColorType.Rgba8888, SKAlphaType.Opaque), BitmapPixelFormatConverter.Rgb32ToCmyk32 },
		};
		#endregion Fields

		#region Properties

		public override string Name => "SkiaSharp";

		public override string Link => "https://www.nuget.org/packages/SkiaSharp/";
		#endregion Properties

		#region Methods

		/// <summary>
		/// Works only on SkiaBitmapFrame frames and returns false for any other kind. It allocates
		/// a bitmap of the target size with the source's color and alpha type, optionally stretches
		/// the old image onto it, and then lets graphicOperation draw with the old bitmap, the
		/// paint and the full target rectangle. The finally block installs the new bitmap whether
		/// the lambda returns true, returns false or throws, and the using block has already
		/// disposed the old bitmap by then.
		/// </summary>
		private bool ExecuteOperation(IBitmapFrameContainer bitmapFrameContainer, bool drawInitialImage, int targetWidth, int targetHeight, Func<SKCanvas, SKBitmap, SKPaint, SKRect, bool> graphicOperation)
		{
			if (!bitmapFrameContainer.TryGetAs(out SkiaBitmapFrame skiaBitmapFrame))
				return false;

			var bitmap = default(SKBitmap);

			try
			{
				using (var sourceBitmap = skiaBitmapFrame.Bitmap)
				{
					bitmap = new SKBitmap(new SKImageInfo(targetWidth, targetHeight, sourceBitmap.Info.ColorType, sourceBitmap.Info.AlphaType));

					using (var canvas = new SKCanvas(bitmap))
					using (var paint = new SKPaint {  FilterQuality = SKFilterQuality.None })
					{
						var resultArea = new SKRect(0, 0, targetWidth, targetHeight);

						if (drawInitialImage)
						{
							var sourceArea = new SKRect(0, 0, sourceBitmap.Width, sourceBitmap.Height);
							canvas.DrawBitmap(sourceBitmap, sourceArea, resultArea, paint);
						}
						
						var result = graphicOperation(canvas, sourceBitmap, paint, resultArea);

						// The canvas is flushed only when the operation reports success.
						if (result)
							canvas.Flush();

						return result;
					}
				}
			}
			finally
			{
				skiaBitmapFrame.Bitmap = bitmap;
			}
		}

		/// <summary>
		/// A color that yields no ARGB components falls back to magenta.
		/// </summary>
		private SKColor GetColor(Color color)
		{
			if (!color.TryGetArgb(out byte a, out byte r, out byte g, out byte b))
				return SKColors.Magenta;

			return new SKColor(r, g, b, a);
		}

		/// <summary>
		/// Builds a closed polygon by moving to the first point, drawing a line to each next one,
		/// and closing back to the start; for example, (0,0),(10,0),(10,10) gives a triangle. An
		/// empty list makes First throw.
		/// </summary>
		private SKPath GetPath(IList<Point> points)
		{
			var firstPoint = points.First();
			var path = new SKPath();

			path.MoveTo(firstPoint.X, firstPoint.Y);

			foreach (var point in points.Skip(1))
				path.LineTo(point.X, point.Y);

			path.Close();

			return path;
		}

		/// <summary>
		/// No decoder is created unless CanEncodeTo accepts the format, that is Png or Jpeg;
		/// CreateDecoder can still throw NotSupportedException for data no codec recognizes.
		/// </summary>
		public override bool TryDecode(DecodeImageOptions options, out BitmapDecoder result)
		{
			result = null;

			if (!CanEncodeTo(options.BitmapEncodingFormat))
				return false;

			result = CreateDecoder(options.InputStream);
			return true;
		}

		/// <summary>
		/// Writes the frame of each container in order, with the default pixel format and null for
		/// the other arguments; the encoder is disposed after the last frame.
		/// </summary>
		public override bool TryEncode(EncodeImageOptions options)
		{
			if (!CanEncodeTo(options.BitmapEncodingFormat))
				return false;

			using (var bitmapEncoder = CreateEncoder(options.OutputStream, options.BitmapEncodingFormat))
				foreach (var bitmapFrameContainer in options.BitmapFrameContainers)
					bitmapEncoder.WriteFrame(bitmapFrameContainer.BitmapFrame, null, BitmapPixelFormat.Default, null, null);

			return true;
		}

		/// <summary>
		/// Copies the rectangle at TargetX/TargetY 1:1 into a new bitmap of its size; for example,
		/// X 5, Y 5 and 20x10 reads the source area (5,5)-(25,15).
		/// </summary>
		public override bool TryCrop(CropImageOptions options) => ExecuteOperation(options.BitmapFrameContainer, false, options.TargetWidth, options.TargetHeight, (canvas, bitmap, paint, resultArea) =>
		{
			var sourceArea = new SKRect(options.TargetX, options.TargetY, options.TargetX + options.TargetWidth, options.TargetY + options.TargetHeight);

			canvas.DrawBitmap(bitmap, sourceArea, resultArea, paint);
			return true;
		});

		/// <summary>
		/// Keeps the frame size and draws the image everywhere except inside the polygon, because a
		/// Difference clip removes the path's region from the drawable area.
		/// </summary>
		public override bool TryRemovePixels(RemovePixelsImageOptions options) => ExecuteOperation(options.BitmapFrameContainer, false, options.BitmapFrameContainer.BitmapFrame.Width, options.BitmapFrameContainer.BitmapFrame.Height, (canvas, bitmap, paint, resultArea) =>
		{
			var sourceArea = new SKRect(0, 0, bitmap.Width, bitmap.Height);

			var path = GetPath(options.Points);

			canvas.ClipRegion(new SKRegion(path), SKClipOperation.Difference);
			canvas.DrawBitmap(bitmap, sourceArea, resultArea, paint);
			return true;
		});

		/// <summary>
		/// The original image is drawn first, and then the added frame is stretched over the whole
		/// result. If the added container is not a SkiaBitmapFrame, the method returns false, yet
		/// the frame still receives the new bitmap with the original drawn on it.
		/// </summary>
		public override bool TryMerge(MergeImageOptions options) => ExecuteOperation(options.BitmapFrameContainer, true, options.BitmapFrameContainer.BitmapFrame.Width, options.BitmapFrameContainer.BitmapFrame.Height, (canvas, bitmap, paint, resultArea) =>
		{
			if (!options.BitmapFrameContainerToAdd.TryGetAs(out SkiaBitmapFrame bitmapToAdd))
				return false;

			// Uses the added bitmap's own size as its source rectangle, so the whole added
			// frame is read.
			var bitmapArea = new SKRect(0, 0, bitmapToAdd.Bitmap.Width, bitmapToAdd.Bitmap.Height);

			canvas.DrawBitmap(bitmapToAdd.Bitmap, bitmapArea, resultArea, paint);

			return true;
		});

		/// <summary>
		/// Stretches the whole source into the target size with nearest-neighbour sampling.
		/// </summary>
		public override bool TryResize(ResizeImageOptions options) => ExecuteOperation(options.BitmapFrameContainer, false, options.TargetWidth, options.TargetHeight, (canvas, bitmap, paint, resultArea) =>
		{
			var sourceArea = new SKRect(0, 0, bitmap.Width, bitmap.Height);

			canvas.DrawBitmap(bitmap, sourceArea, resultArea, paint);
			return true;
		});

		/// <summary>
		/// Each supported type becomes a clockwise rotation in degrees plus a sign per axis for
		/// mirroring; any other type throws NotImplementedException before the frame is touched.
		/// </summary>
		public override bool TryRotateFlip(RotateFlipImageOptions options)
		{
			var (rotation, scaleX, scaleY) = options.RotateFlipType switch
				{
					RotateFlipType.RotateNoneFlipNone => (0, 1, 1),
					RotateFlipType.Rotate90FlipNone => (90, 1, 1),
					RotateFlipType.Rotate180FlipNone => (180, 1, 1),
					RotateFlipType.Rotate270FlipNone => (270, 1, 1),
					RotateFlipType.RotateNoneFlipX => (0, -1, 1),
					RotateFlipType.Rotate90FlipX => (90, -1, 1),
					RotateFlipType.RotateNoneFlipY => (0, 1, -1),
					RotateFlipType.Rotate90FlipY => (90, 1, -1),
					_ => throw new NotImplementedException()
				};

			// Canvas transforms apply to points in reverse order: the image is centred on the
			// origin, rotated, mirrored, then moved to the target centre. For a 100x50 image
			// rotated 90 degrees into 50x100, the source corner (0,0) moves to (-50,-25), then to
			// (25,-50), then to (50,0), the target's top-right.
			return ExecuteOperation(options.BitmapFrameContainer, false, options.TargetWidth, options.TargetHeight, (canvas, bitmap, paint, resultArea) =>
			{
				canvas.Translate(options.TargetWidth / 2f, options.TargetHeight / 2f);

				if (scaleX != 1 || scaleY != 1)
					canvas.Scale(scaleX, scaleY);

				if (rotation != 0)
					canvas.RotateDegrees(rotation);

				canvas.Translate(-options.BitmapFrameContainer.BitmapFrame.Width / 2f, -options.BitmapFrameContainer.BitmapFrame.Height / 2f);

				canvas.DrawBitmap(bitmap, 0, 0);
				return true;
			});
		}
		#endregion Methods
	}
}
