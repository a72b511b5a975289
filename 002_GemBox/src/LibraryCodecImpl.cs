/*
 * Adapts SkiaSharp to the program's image-codec base class. It decodes streams through SKCodec and
 * encodes PNG or JPEG through the nested PixelFormatConverter. It also crops, clips, composites,
 * scales, rotates or flips, and colour-filters a frame by redrawing its bitmap onto a new
 * SKBitmap. Two static tables translate between Skia colour/alpha pairs and PixelFormat3 values.
 * Every Render method goes through DrawBitmap, which creates the target bitmap, hands its canvas
 * to a callback, and then stores that bitmap back into the frame's payload. ResizeImage decodes,
 * optionally rescales, and re-encodes as JPEG or PNG.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Numerics;
using SkiaSharp;

#pragma warning disable CS0618
#pragma warning disable CA1000, CA1031

internal sealed partial class LibraryCodecImpl : ImageCodecBase
{
	/// <summary>
	/// Value key pairing a Skia colour type with an alpha type; equality and hashing use both
	/// fields, so it can key dictionaries and lets WritePixels compare a source layout with a
	/// destination layout.
	/// </summary>
	internal readonly struct ColorFormat : IEquatable<ColorFormat>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public readonly SKColorType ColorType;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public readonly SKAlphaType AlphaType;

		public ColorFormat(SKColorType colorType, SKAlphaType alphaType)
		{
			this.ColorType = colorType;
			this.AlphaType = alphaType;
		}

		public override bool Equals(object? obj) => (obj is ColorFormat info) && this.Equals(info);

		public bool Equals(ColorFormat obj) => (this.ColorType == obj.ColorType) && (this.AlphaType == obj.AlphaType);

		public override int GetHashCode() => HashCode.Combine(this.ColorType, this.AlphaType);

		/// <summary>
		/// Joins the colour type and alpha type names with a resource string between them.
		/// </summary>
		public override string ToString() => this.ColorType.ToString() + ResourceStrings.ResolveString(1898437289) + this.AlphaType.ToString();

		public static bool operator ==(ColorFormat left, ColorFormat right) =>
			(left.ColorType == right.ColorType) && (left.AlphaType == right.AlphaType);

		public static bool operator !=(ColorFormat left, ColorFormat right) =>
			(left.ColorType != right.ColorType) || (left.AlphaType != right.AlphaType);
	}

	/// <summary>
	/// Maps a Skia colour/alpha pair to the program's PixelFormat3. For example, Rgba8888 gives
	/// Rgb24 when Opaque, Bgra32 when Unpremul and Pbgra32 when Premul. Types wider than 8 bits per
	/// channel, including float ones, fall into the 48/64-bit formats. Pairs not listed have no
	/// entry.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Dictionary<ColorFormat, PixelFormat3> SKImageInfoToPixelFormat = new Dictionary<ColorFormat, PixelFormat3>
	{
		{ new ColorFormat(SKColorType.Alpha8, SKAlphaType.Unpremul),			PixelFormat3.Bgra32 },
		{ new ColorFormat(SKColorType.Rgb565, SKAlphaType.Opaque),			PixelFormat3.Rgb24 },
		{ new ColorFormat(SKColorType.Argb4444, SKAlphaType.Opaque),			PixelFormat3.Rgb24 },
		{ new ColorFormat(SKColorType.Argb4444, SKAlphaType.Unpremul),		PixelFormat3.Bgra32 },
		{ new ColorFormat(SKColorType.Argb4444, SKAlphaType.Premul),			PixelFormat3.Pbgra32 },
		{ new ColorFormat(SKColorType.Rgba8888, SKAlphaType.Opaque),			PixelFormat3.Rgb24 },
		{ new ColorFormat(SKColorType.Rgba8888, SKAlphaType.Unpremul),		PixelFormat3.Bgra32 },
		{ new ColorFormat(SKColorType.Rgba8888, SKAlphaType.Premul),			PixelFormat3.Pbgra32 },
		{ new ColorFormat(SKColorType.Rgb888x, SKAlphaType.Opaque),			PixelFormat3.Rgb24 },
		{ new ColorFormat(SKColorType.Bgra8888, SKAlphaType.Opaque),			PixelFormat3.Rgb24 },
		{ new ColorFormat(SKColorType.Bgra8888, SKAlphaType.Unpremul),		PixelFormat3.Bgra32 },
		{ new ColorFormat(SKColorType.Bgra8888, SKAlphaType.Premul),			PixelFormat3.Pbgra32 },
		{ new ColorFormat(SKColorType.Rgba1010102, SKAlphaType.Opaque),		PixelFormat3.Rgb48 },
		{ new ColorFormat(SKColorType.Rgba1010102, SKAlphaType.Unpremul),		PixelFormat3.Rgba64 },
		{ new ColorFormat(SKColorType.Rgba1010102, SKAlphaType.Premul),		PixelFormat3.Prgba64 },
		{ new ColorFormat(SKColorType.Rgb101010x, SKAlphaType.Opaque),		PixelFormat3.Rgb48 },
		{ new ColorFormat(SKColorType.Gray8, SKAlphaType.Opaque),			PixelFormat3.Gray8 },
		{ new ColorFormat(SKColorType.RgbaF16, SKAlphaType.Opaque),			PixelFormat3.Rgb48 },
		{ new ColorFormat(SKColorType.RgbaF16, SKAlphaType.Unpremul),			PixelFormat3.Rgba64 },
		{ new ColorFormat(SKColorType.RgbaF16, SKAlphaType.Premul),			PixelFormat3.Prgba64 },
		{ new ColorFormat(SKColorType.RgbaF16Clamped, SKAlphaType.Opaque),		PixelFormat3.Rgb48 },
		{ new ColorFormat(SKColorType.RgbaF16Clamped, SKAlphaType.Unpremul),	PixelFormat3.Rgba64 },
		{ new ColorFormat(SKColorType.RgbaF16Clamped, SKAlphaType.Premul),		PixelFormat3.Prgba64 },
		{ new ColorFormat(SKColorType.RgbaF32, SKAlphaType.Opaque),			PixelFormat3.Rgb48 },
		{ new ColorFormat(SKColorType.RgbaF32, SKAlphaType.Unpremul),			PixelFormat3.Rgba64 },
		{ new ColorFormat(SKColorType.RgbaF32, SKAlphaType.Premul),			PixelFormat3.Prgba64 },
		{ new ColorFormat(SKColorType.Rg88, SKAlphaType.Opaque),				PixelFormat3.Rgb24 },
		{ new ColorFormat(SKColorType.AlphaF16, SKAlphaType.Unpremul),		PixelFormat3.Rgba64 },
		{ new ColorFormat(SKColorType.RgF16, SKAlphaType.Opaque),			PixelFormat3.Rgb48 },
		{ new ColorFormat(SKColorType.Alpha16, SKAlphaType.Unpremul),			PixelFormat3.Rgba64 },
		{ new ColorFormat(SKColorType.Rg1616, SKAlphaType.Opaque),			PixelFormat3.Rgb48 },
		{ new ColorFormat(SKColorType.Rgba16161616, SKAlphaType.Opaque),		PixelFormat3.Rgb48 },
		{ new ColorFormat(SKColorType.Rgba16161616, SKAlphaType.Unpremul),	PixelFormat3.Rgba64 },
		{ new ColorFormat(SKColorType.Rgba16161616, SKAlphaType.Premul),		PixelFormat3.Prgba64 },
	};

	/// <summary>
	/// Reverse direction, filled by the static constructor; an entry may carry a pixel converter
	/// along with the Skia layout.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly ResourceMap<PixelFormat3, ColorFormat> PixelFormatToSKImageInfo = new ResourceMap<PixelFormat3, ColorFormat>();

	/// <summary>
	/// Gray8 and Bgra32 map straight to a Skia layout with no converter. Rgb24 and Cmyk32 map to
	/// opaque Rgba8888 together with a converter that rewrites their pixels into that 4-byte
	/// layout.
	/// </summary>
	static LibraryCodecImpl()
	{
		ResourceMap<PixelFormat3, ColorFormat> pfsk = PixelFormatToSKImageInfo;
		pfsk.AddEntry(PixelFormat3.Gray8, new ColorFormat(SKColorType.Gray8, SKAlphaType.Opaque));
		pfsk.AddEntry(PixelFormat3.Rgb24, new ColorFormat(SKColorType.Rgba8888, SKAlphaType.Opaque), PixelConverter2.Rgb24ToRgbx);
		pfsk.AddEntry(PixelFormat3.Bgra32, new ColorFormat(SKColorType.Bgra8888, SKAlphaType.Unpremul));
		pfsk.AddEntry(PixelFormat3.Cmyk32, new ColorFormat(SKColorType.Rgba8888, SKAlphaType.Opaque), PixelConverter2.CmykToRgbx);
	}

	/// <summary>
	/// Returns false without changes when the frame holds no BitmapSource. Otherwise it creates a
	/// width×height bitmap, optionally copies the source into it unscaled, and runs the callback.
	/// The callback gets the canvas, the source bitmap, nearest-neighbour sampling, and the full
	/// target rectangle (0,0,width,height) as destination.
	/// </summary>
	private static bool DrawBitmap(
		BitmapFrame2 imgDataObj,
		bool copySrcOnTemp,
		bool forceColorAlpha,
		int width,
		int height,
		Func<SKCanvas, SKBitmap, SKSamplingOptions, SKRect, bool> drawBitmapAction)
	{
		if (!imgDataObj.TryGet<BitmapSource>(out BitmapSource? imgDataPayload))
			return false;

		SKBitmap? tempBmp = null;

		try
		{
			// The source bitmap is disposed when this block ends, right after the callback, so
			// callbacks must not keep it.
			using (SKBitmap srcBmp = imgDataPayload.GetData())
			{
				// With forceColorAlpha the target is always 8-bit BGRA unpremultiplied, matching
				// the Bgra32 format recorded in the finally block; otherwise it keeps the source's
				// colour and alpha types.
				tempBmp = new SKBitmap(forceColorAlpha
					? new SKImageInfo(width, height, SKColorType.Bgra8888, SKAlphaType.Unpremul)
					: new SKImageInfo(width, height, srcBmp.Info.ColorType, srcBmp.Info.AlphaType));

				using (SKCanvas tempCanvas = new SKCanvas(tempBmp))
				{
					var sampling = new SKSamplingOptions(SKFilterMode.Nearest);
					SKRect srcRect = new SKRect(0f, 0f, width, height);

					// Draws the source at its own size from the top-left; anything beyond
					// width×height is cut off. Composite relies on this so its chunks land over
					// the original picture.
					if (copySrcOnTemp)
						tempCanvas.DrawBitmap(srcBmp, srcRect, sampling);

					if (!drawBitmapAction(tempCanvas, srcBmp, sampling, srcRect))
						return false;

					tempCanvas.Flush();

					return true;
				}
			}
		}
		finally
		{
			// Runs on every exit after the payload check, so the payload gets tempBmp whatever the
			// callback returned; if creating the bitmap threw, tempBmp is still null here.
			imgDataPayload.SetData(tempBmp);

			if (forceColorAlpha)
				imgDataPayload.SetPixelFormat(PixelFormat3.Bgra32);
		}
	}

	/// <summary>
	/// Uses the brush's ARGB bytes when it provides them and falls back to magenta otherwise;
	/// SKColor takes them in r, g, b, a order.
	/// </summary>
	private static SKColor DecimalToSKColor(Brush4 c)
	{
		return c.TryGetArgb(out byte a, out byte r, out byte g, out byte b)
			? new SKColor(r, g, b, a)
			: SKColors.Magenta;
	}

	/// <summary>
	/// Builds one closed polygon: MoveTo the first point, LineTo each later point, then Close. An
	/// empty list makes First throw; a single point gives a degenerate closed path.
	/// </summary>
	private static SKPath PointsToPath(IList<Vector2> points)
	{
		SKPathBuilder builder = new SKPathBuilder();
		try
		{
			Vector2 start = points.First();

			builder.MoveTo(start.X, start.Y);

			foreach (Vector2 point in points.Skip(1))
				builder.LineTo(point.X, point.Y);

			builder.Close();

			return builder.Snapshot();
		}
		finally
		{
			((IDisposable) builder).Dispose();
		}
	}

	/// <summary>
	/// Accepts only non-empty data whose format has an entry in StreamTypeToEncodedImageFormat.
	/// After that it returns true, but CreateImage throws NotSupportedException instead if Skia
	/// cannot recognise the bytes.
	/// </summary>
	public override bool TryOpenImage(DecodeRequest rawData, out ImageDecoder3? imgData)
	{
		imgData = null;

		if (rawData.GetDataLength() == 0)
			return false;

		if (!this.IsSupportedFormat(rawData.GetResourceDictionary()))
			return false;

		if ((rawData.GetDataLength() == 0) && (rawData.GetResourceDictionary() == ImageFormat3.Gif))
			return false;

		imgData = this.CreateImage(rawData.GetDataStream());

		return true;
	}

	/// <summary>
	/// Rejects formats without a Skia encoder mapping; otherwise it runs the inherited Encode and
	/// reports success once that returns.
	/// </summary>
	public override bool TrySaveImage(EncodeJob src)
	{
		if (!this.IsSupportedFormat(src.GetFormat()))
			return false;

		this.Encode(src);

		return true;
	}

	/// <summary>
	/// Crop: the target is GetRight()×GetBottom(), so those act as width and height, and the
	/// same-sized source window starting at (left, top) is copied 1:1. Example: left 10, top 20,
	/// right 100, bottom 50 copies source (10,20)-(110,70) into a 100×50 bitmap.
	/// </summary>
	public override bool RenderRegion(TableCellInfo src)
	{
		return DrawBitmap(src.GetParentLayout(), false, false, src.GetRight(), src.GetBottom(), (c, bmp, sampling, rect) =>
		{
			SKRect srcRect = new SKRect(src.GetLeft(), src.GetTop(), src.GetLeft() + src.GetRight(), src.GetTop() + src.GetBottom());

			c.DrawBitmap(bmp, srcRect, rect, sampling);

			return true;
		});
	}

	/// <summary>
	/// Target has the frame's size. The clip uses Difference with the union of all polygons, so
	/// pixels inside any polygon are left undrawn and only the outside is copied.
	/// </summary>
	public override bool RenderClipped(PathGeometry5 src)
	{
		return DrawBitmap(src.GetOutline(), false, false, src.GetOutline().GetFrame().GetPixelWidth(), src.GetOutline().GetFrame().GetPixelHeight(), (c, bmp, sampling, rect) =>
		{
			SKRect srcRect = new SKRect(0f, 0f, bmp.Width, bmp.Height);

			using (SKPathBuilder builder = new SKPathBuilder())
			{
				foreach (IList<Vector2> points in src.GetPaths())
					builder.AddPath(PointsToPath(points), SKPathAddMode.Append);

				using (SKPath path = builder.Snapshot())
				{
					c.ClipRegion(new SKRegion(path), SKClipOperation.Difference);
				}
			}

			c.DrawBitmap(bmp, srcRect, rect, sampling);

			return true;
		});
	}

	/// <summary>
	/// Copies the source first, then draws each chunk bitmap at its offset in list order, so later
	/// chunks cover earlier ones. A chunk without a BitmapSource returns false; chunks already
	/// drawn stay in the bitmap stored by DrawBitmap.
	/// </summary>
	public override bool RenderComposite(ChunkBuffer src)
	{
		return DrawBitmap(src.GetSource(), true, false, src.GetSource().GetFrame().GetPixelWidth(), src.GetSource().GetFrame().GetPixelHeight(), (c, bmp, sampling, rect) =>
		{
			foreach (ChunkBuffer.ChunkEntry point in src.GetChunks())
			{
				if (!point.Source.TryGet<BitmapSource>(out BitmapSource? imgDataPayload))
					return false;

				SKPoint localPoint = new SKPoint(point.Offset, point.OffsetY);

				c.DrawBitmap(imgDataPayload.GetData(), localPoint, sampling);
			}

			return true;
		});
	}

	/// <summary>
	/// Scales the whole source to GetColumn()×GetRow() with nearest-neighbour sampling.
	/// </summary>
	public override bool RenderPlain(CellReference src)
	{
		return DrawBitmap(src.GetSource(), false, false, src.GetColumn(), src.GetRow(), (c, bmp, sampling, rect) =>
		{
			SKRect srcRect = new SKRect(0f, 0f, bmp.Width, bmp.Height);

			c.DrawBitmap(bmp, srcRect, rect, sampling);

			return true;
		});
	}

	/// <summary>
	/// Target size is GetFirstIndex()×GetCount(). The canvas moves to the target centre, flips,
	/// rotates, then shifts back by half the source size, so the source centre lands on the target
	/// centre. Example: a 200×100 source turned 90° into 100×200 gives origin (50,100), a rotation,
	/// then a shift of (-100,-50).
	/// </summary>
	public override bool RenderRotated(PngOptions src)
	{
		var (angle, flipX, flipY) = ImageExtensions5.GetRotationFlipForward(src.GetTarget());

		return DrawBitmap(src.GetOwner(), false, false, src.GetFirstIndex(), src.GetCount(), (c, bmp, sampling, rect) =>
		{
			c.Translate(src.GetFirstIndex() / 2f, src.GetCount() / 2f);

			if (flipX | flipY)
				c.Scale(flipX ? -1 : 1, flipY ? -1 : 1);

			if (angle != 0)
				c.RotateDegrees(angle);

			c.Translate(-src.GetOwner().GetFrame().GetPixelWidth() / 2f, -src.GetOwner().GetFrame().GetPixelHeight() / 2f);

			c.DrawBitmap(bmp, 0f, 0f, sampling);

			return true;
		});
	}

	/// <summary>
	/// Forces a BGRA unpremultiplied target, so the result is always recorded as Bgra32.
	/// </summary>
	public override bool RenderColorMatrix(ColorMatrixSource src)
	{
		return DrawBitmap(src.GetSource(), false, true, src.GetSource().GetFrame().GetPixelWidth(), src.GetSource().GetFrame().GetPixelHeight(), (c, bmp, sampling, rect) =>
		{
			float[,] m = src.GetColorMatrix();

			// Convert 5x4 to 4x5 matrix.
			float[] colorMatrix = new float[4 * 5];

			for (int i = 0; i < 5; i++)
			{
				for (int j = 0; j < 4; j++)
				{
					colorMatrix[(j * 5) + i] = m[i, j];
				}
			}

			using (SKPaint paint = new SKPaint { ColorFilter = SKColorFilter.CreateColorMatrix(colorMatrix) })
			{
				SKRect srcRect = new SKRect(0f, 0f, bmp.Width, bmp.Height);

				c.DrawBitmap(bmp, srcRect, rect, sampling, paint);

				return true;
			}
		});
	}

	public override string LibraryName => ResourceStrings.ResolveString(1898295378);

	public override string MimeType => ResourceStrings.ResolveString(1898295362);

	/// <summary>
	/// Reads the whole stream into SKData and lets SKCodec identify the format from the bytes. On
	/// failure the data is released and NotSupportedException is thrown. On success the stream,
	/// data and codec are handed to SkiaCodecFrameSource.
	/// </summary>
	public override ImageDecoder3 CreateImage(Stream stream)
	{
		SKData data = SKData.Create(stream);

		SKCodec? codec = SKCodec.Create(data);

		if (codec is null)
		{
			data.Dispose();

			throw new NotSupportedException(this.LibraryName + ResourceStrings.ResolveString(1898296758));
		}

		return new SkiaCodecFrameSource(stream, SkiaCodecFrameSource.GetColorFormat(codec), data, codec);
	}

	public override bool IsSupportedFormat(ImageFormat3 streamType)
	{
		return PixelFormatConverter.StreamTypeToEncodedImageFormat.ContainsKey(streamType);
	}

	public override StreamSourceBase CreateConverter(EncodeJob imgDataObjCore)
	{
		return new PixelFormatConverter(imgDataObjCore);
	}

	/// <summary>
	/// Decodes the stream, and ComputeScaledSize decides whether scaling is needed and gives the
	/// new size and ratio. If scaling is needed, the image is drawn onto a premultiplied surface;
	/// otherwise the original bitmap is wrapped unchanged. The result is re-encoded, and nested
	/// finally blocks release each native object in reverse order.
	/// </summary>
	public override Stream ResizeImage(Stream decodedStream, double oldWidth, double oldHeight, double resolution)
	{
		SKBitmap bitmap;
		SKImage resizedImage;

		SKData srcData = SKData.Create(decodedStream);

		try
		{
			bitmap = SKBitmap.Decode(srcData);
			try
			{
				resizedImage = null!;
				try
				{
					if (ImageCodecBase.ComputeScaledSize(bitmap.Width, bitmap.Height, oldWidth, oldHeight, resolution,
						out int width, out int height, out double ratio))
					{
						SKSurface surface = SKSurface.Create(new SKImageInfo(width, height,
							SKImageInfo.PlatformColorType, SKAlphaType.Premul));

						try
						{
							using (SKCanvas canvas = surface.Canvas)
							{
								// Ratios above 0.5 use bilinear filtering with nearest mipmaps;
								// smaller ratios use Mitchell cubic resampling.
								SKSamplingOptions sampling = (ratio > 0.5d)
									? new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.Nearest)
									: new SKSamplingOptions(SKCubicResampler.Mitchell);

								canvas.DrawBitmap(bitmap, new SKRect(0f, 0f, bitmap.Width, bitmap.Height),
									new SKRect(0f, 0f, width, height), sampling);

								canvas.Flush();

								resizedImage = surface.Snapshot();
							}
						}
						finally
						{
							surface?.Dispose();
						}
					}
					else
					{
						resizedImage = SKImage.FromBitmap(bitmap);
					}

					{
						// Output stays JPEG only when the input is detected as JPEG; every other
						// input is written as PNG.
						SKEncodedImageFormat format = (ImageDecoder3.DetectFormat(decodedStream, out _) == ImageFormat3.Jpeg)
							? SKEncodedImageFormat.Jpeg
							: SKEncodedImageFormat.Png;

						// 76 is the encoder quality; JPEG uses it, while Skia's lossless PNG
						// encoding does not.
						SKData encodedData = resizedImage.Encode(format, 76);

						try
						{
							// Use initialCapacity parameter to avoid unnecessary reallocation of underlying buffer.
							MemoryStream resampledStream = new MemoryStream(width * height * 4);

							encodedData.SaveTo(resampledStream);

							// Both streams are rewound so the caller can read the result from the
							// start and reuse the input.
							decodedStream.Position = 0;
							resampledStream.Position = 0;

							return resampledStream;
						}
						finally
						{
							encodedData?.Dispose();
						}
					}
				}
				finally
				{
					resizedImage?.Dispose();
				}
			}
			finally
			{
				bitmap?.Dispose();
			}
		}
		finally
		{
			srcData?.Dispose();
		}
	}
}
