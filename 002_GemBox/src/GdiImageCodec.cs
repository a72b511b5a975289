/*
 * Decodes, encodes, resizes and edits images through System.Drawing (GDI+). Frame edits go through
 * ApplyBitmapTransform, which takes the GDI+ bitmap out of an ImageFrame2, runs a transform
 * delegate and stores the result back, disposing the old bitmap when a new one was made.
 * ApplyGraphicsTransform wraps that for edits drawn onto a fresh 32-bit ARGB canvas. Encoding runs
 * through the nested GdiEncoder: LoadFrame is called once per frame, the first frame becomes the
 * bitmap that carries metadata and any multi-frame header, later frames are appended to it, and
 * Dispose writes or flushes the output. The static PixelFormatTable picks the GDI+ pixel format
 * and converter chain for each source layout and output format.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

internal sealed partial class GdiImageCodec : ImageCodecBase
{
	/// <summary>
	/// Chooses the LoadFrame path: on Windows the caller's pinned pixel buffer is handed to
	/// LockBits directly, elsewhere that needs a 4-byte-aligned stride or rows are copied one by
	/// one.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly bool IsWindows = RuntimeInformation.IsOSPlatform(OSPlatform.Windows);

	/// <summary>
	/// The six 16-bit-per-channel converters below multiply every sample by a fixed factor; the
	/// Unscale ones feed the Rgb48 and Rgba64 chains in PixelFormatTable.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PixelConverter2 Gray16Scale = new Gray16Scaler();

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PixelConverter2 Gray16Unscale = new Gray16Unscaler();

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PixelConverter2 Rgb48Scale = new Rgb48Scaler();

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PixelConverter2 Rgb48Unscale = new Rgb48Unscaler();

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PixelConverter2 Rgba64Scale = new Rgba64Scaler();

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PixelConverter2 Rgba64Unscale = new Rgba64Unscaler();

	[SpecialName]
	public override string GetName() => ResourceStrings.ResolveString(1898296292);

	[SpecialName]
	public override string GetFileExtension() => ResourceStrings.ResolveString(1898295313);

	public override ImageDecoder3 Decode(Stream stream)
	{
		// ICM is off, so decoded pixels are not colour-managed here, unlike ResizeImage.
		var image =new Bitmap(stream, useIcm: false);
		// The stream is passed on with the bitmap because a GDI+ bitmap built from a stream needs
		// that stream for its whole lifetime.
		return new BitmapFrameSource(stream, BitmapFrameSource.GetImageFormat(image), image);
	}

	public override bool SupportsEncoding(ImageFormat3 format)
	{
		// A format is encodable only if the installed GDI+ encoders produced an entry for it in
		// the static constructor.
		return GdiEncoder.EncoderByFormat.ContainsKey(format);
	}

	public override StreamSourceBase CreateEncoder(EncodeJob image)
	{
		return new GdiEncoder(image);
	}

	public override Stream ResizeImage(Stream inStream, double maxWidth, double maxHeight, double maxResolution)
	{
		// ICM is on here, so an embedded colour profile is applied while loading.
		Bitmap inImage = new Bitmap(inStream, useIcm: true);
		try
		{
			// Save to out stream even if image is not resized.
			inStream.Position = 0;
			return ResizeBitmapToStream(inImage, maxWidth, maxHeight, maxResolution, null) ?? inStream;
		}
		finally
		{
			// Only the decoded input bitmap is disposed; the returned stream belongs to the
			// caller.
			inImage.Dispose();
		}
	}

	/// <summary>
	/// Returns a new MemoryStream positioned at 0 holding the image, resized when TryComputeSize
	/// asks for it and otherwise re-encoded at its original size; outFormat null means the input's
	/// own format.
	/// </summary>
	private static MemoryStream ResizeBitmapToStream(Bitmap inImage, double maxWidth, double maxHeight, double maxResolution, ImageFormat outFormat)
	{
		Bitmap outImage = null;
		try
		{
			int newWidth, newHeight;
			double factor;
			if (ImageCodecBase.TryComputeSize(inImage.Width, inImage.Height, maxWidth, maxHeight, maxResolution, out newWidth, out newHeight, out factor))
			{
				// The resized copy is always 32-bit ARGB, whatever the input format was.
				outImage = new Bitmap(newWidth, newHeight, PixelFormat.Format32bppArgb);
				float resolution = (float) maxResolution;
				outImage.SetResolution(resolution, resolution);

				using (var graphics = Graphics.FromImage(outImage))
				{
					// Example: factor 0.8 gives Bilinear, while a strong shrink such as 0.25 gives
					// HighQualityBilinear.
					graphics.InterpolationMode = factor > .5
						? InterpolationMode.Bilinear
						: InterpolationMode.HighQualityBilinear;

					// Clearing to transparent first leaves any area the draw does not cover
					// transparent rather than black.
					graphics.Clear(Color.Transparent);
					graphics.DrawImage(
						inImage,
						0, 0, newWidth, newHeight);
				}
			}
			else
				outImage = inImage;

			// Width times height times 4 is only the starting capacity; the encoded size may
			// differ.
			var outStream = new MemoryStream(newWidth * newHeight * 4);
			if (outFormat == null)
				outFormat = inImage.RawFormat;

			// JPEG output is always written at quality 75; every other format uses GDI+ defaults.
			if (outFormat.Equals(ImageFormat.Jpeg))
				using (var jpegProperties = new EncoderParameters(1))
				{
					jpegProperties.Param[0] = new EncoderParameter(Encoder.Quality, 75L);
					outImage.Save(outStream, GdiEncoder.EncoderByFormat[ImageFormat3.Jpeg], jpegProperties);
				}
			else
				outImage.Save(outStream, outFormat);

			// Rewound so the caller reads from the start.
			outStream.Position = 0;
			return outStream;
		}
		finally
		{
			// Disposes only a bitmap made here, never the caller's input.
			if (outImage != null && outImage != inImage)
				outImage.Dispose();
		}
	}

	/// <summary>
	/// Gives the callback a Graphics bound to a new width-by-height 32-bit ARGB bitmap, optionally
	/// with the source stretched over it first; the new bitmap always replaces the frame's bitmap.
	/// </summary>
	private static bool ApplyGraphicsTransform(BitmapFrame2 frame, bool drawSource, int width, int height, GraphicsTransform drawerAndRotator)
	{
		return ApplyBitmapTransform(frame, (Bitmap source, out Bitmap result) =>
		{
			result = new Bitmap(width, height, PixelFormat.Format32bppArgb);
			using var graphics = Graphics.FromImage(result);
			graphics.InterpolationMode = InterpolationMode.Default;
			var bounds = new Rectangle(0, 0, width, height);
			if (drawSource)
				graphics.DrawImage(source, bounds);

			return drawerAndRotator(graphics, source, result, bounds);
		});
	}

	private static bool ApplyBitmapTransform(BitmapFrame2 frame, BitmapTransform drawerAndRotator)
	{
		// Returns false without touching anything when the frame does not hold an ImageFrame2.
		ImageFrame2 xIMAGE;
		if (!frame.TryGetAs<ImageFrame2>(out xIMAGE))
			return false;

		var inBitmap = xIMAGE.GetBitmap();
		bool result = drawerAndRotator(inBitmap, out var outBitmap);
		// A transform may return the source itself, as RotateFlip2 does, in which case nothing is
		// disposed or reformatted.
		if (inBitmap != outBitmap)
		{
			// When the output layout differs, for instance any non-ARGB source run through
			// ApplyGraphicsTransform, the frame is relabelled Bgra32 to match the new bitmap.
			if (inBitmap.PixelFormat != outBitmap.PixelFormat)
				xIMAGE.SetPixelFormat(PixelFormat3.Bgra32);

			inBitmap.Dispose();
		}

		// The result is stored even when the transform returned false, so a partly built bitmap
		// still ends up on the frame.
		xIMAGE.SetBitmap(outBitmap);
		return result;
	}

	private static Color ToColor(Brush4 color)
	{
		// Brushes that yield no ARGB value become magenta.
		if (!color.TryGetArgb(out byte alpha, out byte red, out byte green, out byte blue))
			return Color.Magenta;

		return Color.FromArgb(alpha, red, green, blue);
	}

	private static SolidBrush CreateBrush(Brush4 color)
	{
		return new SolidBrush(ToColor(color));
	}

	private static PointF[] ToPointFs(IList<System.Numerics.Vector2> vertices)
	{
		return vertices
			.Select(static a => new PointF(a.X, a.Y))
			.ToArray();
	}

	/// <summary>
	/// Reads a little-endian 16-bit sample, multiplies it, rounds half up and writes it back in
	/// place. Example: 8192 times 7.9998779296875 is exactly 65535, and 65535 times
	/// 0.1250019073777371 gives about 8192.0, which rounds to 8192.
	/// </summary>
	private static void RescaleSample(byte[] buffer, int index, double factor)
	{
		// The product is cast straight to ushort, so it must stay within 0 to 65535 for the stored
		// sample to be meaningful.
		ushort value = (ushort) ((buffer[index + 1] << 8 | buffer[index]) * factor + 0.5);
		buffer[index] = (byte) value;
		buffer[index + 1] = (byte) (value >> 8);
	}

	public override bool TryDecode(DecodeRequest request, out ImageDecoder3 decoder)
	{
		// Format and pixel-format checks run only on the first attempt; later attempts decode
		// whatever stream they get.
		if (request.GetAttempt() == 0)
		{
			decoder = null;
			// GIF is declined on the first attempt.
			if (request.GetFormat() == ImageFormat3.Gif)
				return false;

			// Declines when GDI+ has no decoder for the format, or when a pixel format was
			// requested and PixelFormatTable has no entry for it under this format.
			if (!GdiEncoder.DecoderByFormat.TryGetValue(request.GetFormat(), out var imageCodecInfo) ||
				request.GetPixelFormat() != default(PixelFormat3) && (!GdiEncoder.PixelFormatTable.TryGetValue(request.GetFormat(), out var dictionary) || !dictionary.TryGetValue(request.GetPixelFormat(), out var pixelFormat)))
				return false;
		}

		decoder = Decode(request.GetStream());
		return true;
	}

	public override bool EncodeImage(EncodeJob job)
	{
		// GIF and TIFF are declined on the first attempt and accepted on later ones.
		if (job.GetAttempt() == 0)
			switch (job.GetFormat())
			{
				case ImageFormat3.Gif:
					return false;
				case ImageFormat3.Tiff:
					return false;
			}

		// Only GIF and TIFF can hold more than one frame, so multi-frame jobs in other formats are
		// declined.
		if (job.Frames?.Count > 1 && job.GetFormat() != ImageFormat3.Gif && job.GetFormat() != ImageFormat3.Tiff)
			return false;

		EncodeCore(job);
		return true;
	}

	public override bool Crop(TableCellInfo cell)
	{
		return ApplyBitmapTransform(cell.GetParentLayout(), (Bitmap source, out Bitmap result) =>
		{
			// The two trailing arguments of the Rectangle constructor are its width and height.
			var rectangle = new Rectangle(cell.GetLeft(), cell.GetTop(), cell.GetRight(), cell.GetBottom());
			// Clone keeps the source pixel format, so the frame's format label stays unchanged.
			result = source.Clone(rectangle, source.PixelFormat);
			return true;
		});
	}

	public override bool ApplyPolygonMask(PathGeometry5 geometry)
	{
		return ApplyGraphicsTransform(geometry.GetOutline(), true, geometry.GetOutline().GetImage().GetPixelWidth(), geometry.GetOutline().GetImage().GetPixelHeight(), (graphics, source, result, bounds) =>
		{
			// Polygons are painted in magenta and then magenta is made transparent, so pixels of
			// the source that are already exactly this colour also turn transparent.
			var maskColor = Color.Magenta;
			using (var brush = CreateBrush((Brush4) maskColor))
			{
				foreach (IList<System.Numerics.Vector2> path in geometry.GetPaths())
					graphics.FillPolygon(brush, ToPointFs(path));

				result.MakeTransparent(maskColor);
				return true;
			}
		});
	}

	public override bool ComposeLayers(ChunkBuffer composition)
	{
		// The source is not pre-stretched; it is drawn at its own size at the origin, and each
		// layer is drawn over it in chunk order.
		return ApplyGraphicsTransform(composition.GetSource(), false, composition.GetSource().GetImage().GetPixelWidth(), composition.GetSource().GetImage().GetPixelHeight(), (graphics, source, result, bounds) =>
		{
			graphics.DrawImage(source, 0, 0, source.Width, source.Height);
			foreach (ChunkBuffer.ChunkEntry chunk in composition.GetChunks())
			{
				// The first chunk that is not an ImageFrame2 stops composing and returns false.
				if (!chunk.Source.TryGetAs<ImageFrame2>(out var layer))
					return false;

				// Layers are placed at the chunk's Offset and Top and drawn at their own pixel
				// size.
				graphics.DrawImage(layer.GetBitmap(), chunk.Offset, chunk.Top, layer.GetPixelWidth(), layer.GetPixelHeight());
			}

			return true;
		});
	}

	public override bool ResizeBitmap(CellReference size)
	{
		return ApplyBitmapTransform(size.GetSource(), (Bitmap source, out Bitmap result) =>
		{
			// GetColumn and GetRow give the target width and height.
			var resized = new Bitmap(source, size.GetColumn(), size.GetRow());
			// A resized copy that already matches the source layout is kept as is.
			if (resized.PixelFormat == source.PixelFormat)
			{
				result = resized;
				return true;
			}

			// Otherwise it is converted back to the source layout and the intermediate is
			// disposed, so the frame keeps its original pixel format.
			using (resized)
			{
				var bounds = new Rectangle(0, 0, size.GetColumn(), size.GetRow());
				result = resized.Clone(bounds, source.PixelFormat);
				return true;
			}
		});
	}

	public override bool RotateFlip2(PngOptions options)
	{
		return ApplyBitmapTransform(options.GetSource(), (Bitmap source, out Bitmap result) =>
		{
			RotateFlipType rotateFlipType;
			// Each supported ImageTransform maps one to one onto the GDI+ value of the same name;
			// any other value throws NotSupportedException.
			switch (options.GetTransform())
			{
				case ImageTransform.RotateNoneFlipNone:
					rotateFlipType = RotateFlipType.RotateNoneFlipNone;
					break;
				case ImageTransform.RotateNoneFlipX:
					rotateFlipType = RotateFlipType.RotateNoneFlipX;
					break;
				case ImageTransform.RotateNoneFlipXY:
					rotateFlipType = RotateFlipType.RotateNoneFlipXY;
					break;
				case ImageTransform.RotateNoneFlipY:
					rotateFlipType = RotateFlipType.RotateNoneFlipY;
					break;
				case ImageTransform.Rotate90FlipX:
					rotateFlipType = RotateFlipType.Rotate90FlipX;
					break;
				case ImageTransform.Rotate90FlipNone:
					rotateFlipType = RotateFlipType.Rotate90FlipNone;
					break;
				case ImageTransform.Rotate90FlipY:
					rotateFlipType = RotateFlipType.Rotate90FlipY;
					break;
				case ImageTransform.Rotate90FlipXY:
					rotateFlipType = RotateFlipType.Rotate90FlipXY;
					break;
				default:
					throw new NotSupportedException();
			}

			// Rotation happens in place on the source, so the same bitmap is returned and nothing
			// is disposed.
			source.RotateFlip(rotateFlipType);
			result = source;
			return true;
		});
	}

	public override bool ApplyColorMatrix(ColorMatrixSource matrixSource)
	{
		return ApplyGraphicsTransform(matrixSource.GetSource(), false, matrixSource.GetSource().GetImage().GetPixelWidth(), matrixSource.GetSource().GetImage().GetPixelHeight(), (graphics, source, result, bounds) =>
		{
			float[,] values = matrixSource.GetMatrix();
			var colorMatrix = new ColorMatrix();
			// Only the first four columns of the caller's 5x5 matrix are copied; the fifth column
			// keeps the identity values of a new ColorMatrix, zeros with 1 set at [4,4].
			for (int row = 0; row < 5; row++)
				for (int column = 0; column < 4; column++)
					colorMatrix[row, column] = values[row, column];

			colorMatrix[4, 4] = 1f;

			using (var attributes = new ImageAttributes())
			{
				attributes.SetColorMatrix(colorMatrix);
				// The source is drawn through the matrix onto the blank canvas at 1:1 pixel size.
				graphics.DrawImage(source, new Rectangle(0, 0, source.Width, source.Height), 0, 0, source.Width, source.Height, GraphicsUnit.Pixel, attributes);
				return true;
			}
		});
	}
}

#region Nested Types

#region GdiImageCodec.GdiEncoder
internal sealed partial class GdiImageCodec
{
	/// <summary>
	/// Encodes frames with GDI+. The first frame loaded becomes CurrentBitmap and holds metadata;
	/// later frames are appended to it, and Dispose completes the output, so Dispose must follow
	/// the last LoadFrame.
	/// </summary>
	internal sealed class GdiEncoder : EncoderBase<PixelFormat>
	{
		/// <summary>
		/// Keyed by the internal format mapped from each GDI+ codec's FormatID.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly Dictionary<ImageFormat3, ImageCodecInfo> EncoderByFormat;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly Dictionary<ImageFormat3, ImageCodecInfo> DecoderByFormat;

		/// <summary>
		/// For each output format, maps a source pixel layout to the GDI+ format used to store it
		/// and an optional converter applied to the pixels first; Undefined holds the general
		/// mapping.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly Dictionary<ImageFormat3, ResourceMap<PixelFormat3, PixelFormat>> PixelFormatTable;

		/// <summary>
		/// The first frame's bitmap; null until LoadFrame runs and again after Dispose.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Bitmap CurrentBitmap;

		/// <summary>
		/// Nearest-palette lookups per colour, created only when palette colours exist, the same
		/// condition under which LoadFrame calls QuantizeToPalette.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Dictionary<Color, int> ColorIndexCache;

		internal GdiEncoder(EncodeJob image)
			: base(image)
		{
			if (GetSource().Properties?.GetFontSettings()?.Glyphs != null)
				ColorIndexCache = new Dictionary<Color, int>();
		}

		static GdiEncoder()
		{
			// ToDictionary throws if two codecs map to the same format.
			EncoderByFormat = ImageCodecInfo.GetImageEncoders().ToDictionary(static a => BitmapFrameSource.formatByGuid[a.FormatID]);
			DecoderByFormat = ImageCodecInfo.GetImageDecoders().ToDictionary(static a => BitmapFrameSource.formatByGuid[a.FormatID]);

			var dictionary = new Dictionary<ImageFormat3, ResourceMap<PixelFormat3, PixelFormat>>();

			var png = new ResourceMap<PixelFormat3, PixelFormat>();
			png.AddEntry(PixelFormat3.Pbgra32, PixelFormat.Format32bppArgb, PixelConverter2.UnpremultiplyBgra32);
			png.AddEntry(PixelFormat3.Rgba64, PixelFormat.Format32bppArgb, PixelConverter2.Combine(PixelConverter2.Rgba64ToRgba32, PixelConverter2.SwapRgba32));
			png.AddEntry(PixelFormat3.Prgba64, PixelFormat.Format32bppArgb, PixelConverter2.Combine(PixelConverter2.UnpremultiplyRgba64, PixelConverter2.Rgba64ToRgba32, PixelConverter2.SwapRgba32));
			dictionary.Add(ImageFormat3.Png, png);

			var gif = new ResourceMap<PixelFormat3, PixelFormat>();
			gif.AddEntry(PixelFormat3.Pbgra32, PixelFormat.Format32bppArgb, PixelConverter2.UnpremultiplyBgra32);
			dictionary.Add(ImageFormat3.Gif, gif);

			var tiff = new ResourceMap<PixelFormat3, PixelFormat>();
			tiff.AddEntry(PixelFormat3.Rgb48, PixelFormat.Format24bppRgb, PixelConverter2.Combine(PixelConverter2.Rgb48ToRgb24, PixelConverter2.SwapRgb24));
			tiff.AddEntry(PixelFormat3.Rgba64, PixelFormat.Format32bppArgb, PixelConverter2.Combine(PixelConverter2.Rgba64ToRgba32, PixelConverter2.SwapRgba32));
			tiff.AddEntry(PixelFormat3.Prgba64, PixelFormat.Format32bppArgb, PixelConverter2.Combine(PixelConverter2.UnpremultiplyRgba64, PixelConverter2.Rgba64ToRgba32, PixelConverter2.SwapRgba32));
			dictionary.Add(ImageFormat3.Tiff, tiff);

			var bmp = new ResourceMap<PixelFormat3, PixelFormat>();
			bmp.AddEntry(PixelFormat3.Indexed1, PixelFormat.Format32bppArgb, PixelConverter2.Indexed1ToBgra32);
			dictionary.Add(ImageFormat3.Bmp, bmp);

			var undefined = new ResourceMap<PixelFormat3, PixelFormat>();
			// Entries without a converter pass no converter for that layout.
			undefined.AddEntry(PixelFormat3.BlackWhite,   PixelFormat.Format1bppIndexed);
			undefined.AddEntry(PixelFormat3.Gray2,        PixelFormat.Format4bppIndexed,  PixelConverter2.Gray2ToGray4);
			undefined.AddEntry(PixelFormat3.Gray4,        PixelFormat.Format4bppIndexed);
			undefined.AddEntry(PixelFormat3.Gray8,        PixelFormat.Format24bppRgb,     PixelConverter2.Combine(PixelConverter2.Gray8ToRgba32, PixelConverter2.Rgba32ToRgb24));
			undefined.AddEntry(PixelFormat3.Gray16,       PixelFormat.Format24bppRgb,     PixelConverter2.Combine(PixelConverter2.Gray16ToGray8, PixelConverter2.Gray8ToRgba32, PixelConverter2.Rgba32ToRgb24));
			undefined.AddEntry(PixelFormat3.Indexed1,     PixelFormat.Format1bppIndexed);
			undefined.AddEntry(PixelFormat3.Indexed2,     PixelFormat.Format4bppIndexed,  PixelConverter2.Indexed2ToIndexed4);
			undefined.AddEntry(PixelFormat3.Indexed4,     PixelFormat.Format4bppIndexed);
			undefined.AddEntry(PixelFormat3.Indexed8,     PixelFormat.Format32bppArgb,    PixelConverter2.Indexed8ToBgra32);
			undefined.AddEntry(PixelFormat3.Rgb24,        PixelFormat.Format24bppRgb,     PixelConverter2.SwapRgb24);
			undefined.AddEntry(PixelFormat3.Bgra32,       PixelFormat.Format32bppArgb);
			undefined.AddEntry(PixelFormat3.Pbgra32,      PixelFormat.Format32bppPArgb);
			// 48- and 64-bit layouts run through byte-order reversal, the Unscale factor and a
			// channel swap, built by Combine.
			undefined.AddEntry(PixelFormat3.Rgb48,        PixelFormat.Format48bppRgb,     PixelConverter2.Combine(PixelConverter2.ReverseEndian48, GdiImageCodec.Rgb48Unscale, PixelConverter2.SwapRgb48));
			undefined.AddEntry(PixelFormat3.Rgba64,       PixelFormat.Format64bppArgb,    PixelConverter2.Combine(PixelConverter2.ReverseEndian64, GdiImageCodec.Rgba64Unscale, PixelConverter2.SwapRgba64));
			undefined.AddEntry(PixelFormat3.Prgba64,      PixelFormat.Format64bppArgb,    PixelConverter2.Combine(PixelConverter2.UnpremultiplyRgba64, PixelConverter2.ReverseEndian64, GdiImageCodec.Rgba64Unscale, PixelConverter2.SwapRgba64));
			undefined.AddEntry(PixelFormat3.Cmyk32,       PixelFormat.Format24bppRgb,     PixelConverter2.Combine(PixelConverter2.CmykToRgba32, PixelConverter2.Rgba32ToRgb24, PixelConverter2.SwapRgb24));
			dictionary.Add(ImageFormat3.Undefined, undefined);

			PixelFormatTable = dictionary;
		}

		/// <summary>
		/// Stores one 4-byte delay per frame in units of 10 ms, truncated: 100 ms becomes 10, 25 ms
		/// becomes 2.
		/// </summary>
		private void WriteFrameDurations(IEnumerable<TimeSpan> frameDelays)
		{
			int frameCount;
			// The value buffer is sized by the job's frame count when Frames is set; otherwise the
			// delays are buffered once and counted.
			if (GetSource().Frames != null)
				frameCount = GetSource().Frames.Count;
			else
			{
				var frameDelayArray = frameDelays.ToArray();
				frameCount = frameDelayArray.Length;
				frameDelays = frameDelayArray;
			}

			var xPropertyItem = (PropertyItem) FormatterServices.GetUninitializedObject(typeof(PropertyItem));
			xPropertyItem.Id = 20736;
			xPropertyItem.Type = 4;
			xPropertyItem.Len = frameCount * 4;
			xPropertyItem.Value = new byte[frameCount * 4];

			int i = default(int);
			using (var memory = new MemoryStream())
			{
				foreach (var frameDelay in frameDelays)
				{
					// BitConverter writes the delay in the machine's byte order.
					Array.Copy(BitConverter.GetBytes((uint) (frameDelay.TotalMilliseconds / 10)), 0, xPropertyItem.Value, i * 4, 4);
					i++;
				}

				CurrentBitmap.SetPropertyItem(xPropertyItem);
			}
		}

		/// <summary>
		/// A count of 1 writes nothing; any other non-zero count is stored one lower, so 3 is
		/// written as 2, and 0 is stored as 0.
		/// </summary>
		private void WriteLoopCount(ushort repeatCount)
		{
			if (repeatCount == 1)
				return;

			if(repeatCount != 0)
				repeatCount--;

			var xPropertyItem = (PropertyItem)FormatterServices.GetUninitializedObject(typeof(PropertyItem));
			xPropertyItem.Id = 20737;
			xPropertyItem.Type = 3;
			xPropertyItem.Len = 2;
			xPropertyItem.Value = BitConverter.GetBytes(repeatCount);

			CurrentBitmap.SetPropertyItem(xPropertyItem);
		}

		/// <summary>
		/// Writes the single byte passed in as a one-byte property on the first frame.
		/// </summary>
		private void WriteDisposal(byte transparentColorIndex)
		{
			var xPropertyItem = (PropertyItem)FormatterServices.GetUninitializedObject(typeof(PropertyItem));
			xPropertyItem.Id = 20739;
			xPropertyItem.Type = 1;
			xPropertyItem.Len = 1;
			xPropertyItem.Value = new byte[]
			{
				transparentColorIndex
			};
			CurrentBitmap.SetPropertyItem(xPropertyItem);
		}

		/// <summary>
		/// Packs each colour as three bytes red, green, blue with alpha dropped; 4 colours give 12
		/// bytes. A null table writes nothing.
		/// </summary>
		private void WritePalette(Brush4[] colorTable)
		{
			if (colorTable == null)
				return;

			byte[] globalColorTableBytes = new byte[colorTable.Length * 3];
			for (int i = 0, j = 0; i < colorTable.Length; i++, j += 3)
			{
				colorTable[i].TryGetArgb(out _, out var red, out var green, out var blue);
				globalColorTableBytes[j] = red;
				globalColorTableBytes[j + 1] = green;
				globalColorTableBytes[j + 2] = blue;
			}

			var xPropertyItem = (PropertyItem)FormatterServices.GetUninitializedObject(typeof(PropertyItem));
			xPropertyItem.Id = 20738;
			xPropertyItem.Type = 1;
			xPropertyItem.Len = globalColorTableBytes.Length;
			xPropertyItem.Value = globalColorTableBytes;

			CurrentBitmap.SetPropertyItem(xPropertyItem);
		}

		/// <summary>
		/// Saves the first frame with the MultiFrame flag to the output stream; the format comes
		/// from OpenReader and must be GIF or TIFF, otherwise InvalidOperationException.
		/// </summary>
		private void WriteMultiFrameHeader()
		{
			EncoderParameters xEncoderParameters;
			switch (OpenReader())
			{
				case ImageFormat3.Gif:
					xEncoderParameters = new EncoderParameters(1);
					break;
				case ImageFormat3.Tiff:
					xEncoderParameters = new EncoderParameters(2);
					xEncoderParameters.Param[1] = new EncoderParameter(Encoder.Quality, 2L);
					break;
				default:
					throw new InvalidOperationException();
			}
			xEncoderParameters.Param[0] = new EncoderParameter(Encoder.SaveFlag, (long) EncoderValue.MultiFrame);

			CurrentBitmap.Save(OpenStream(), EncoderByFormat[OpenReader()], xEncoderParameters);
		}

		/// <summary>
		/// Appends a later frame to the open multi-frame save, using the time dimension for GIF and
		/// the page dimension for TIFF.
		/// </summary>
		private void AppendFrame(Image xIMAGE)
		{
			EncoderValue xEncoderValue;
			switch (OpenReader())
			{
				case ImageFormat3.Gif:
					xEncoderValue = EncoderValue.FrameDimensionTime;
					break;
				case ImageFormat3.Tiff:
					xEncoderValue = EncoderValue.FrameDimensionPage;
					break;
				default:
					throw new InvalidOperationException();
			}
			var xEncoderParameters = new EncoderParameters(1);
			xEncoderParameters.Param[0] = new EncoderParameter(Encoder.SaveFlag, (int)xEncoderValue);

			CurrentBitmap.SaveAdd(xIMAGE, xEncoderParameters);
		}

		[SpecialName]
		protected override IDictionary<ImageFormat3, ResourceMap<PixelFormat3, PixelFormat>> GetSupportedFormats() => PixelFormatTable;

		protected override int GetBitsPerPixel(PixelFormat format)
		{
			return Image.GetPixelFormatSize(format);
		}

		/// <summary>
		/// Builds a GDI+ bitmap in destinationFormat for one frame, copies pixels laid out in
		/// sourceFormat into it, then either starts the output with it or appends it.
		/// </summary>
		protected override void LoadFrame(RasterImageFrame frame, ArraySegment<byte> pixels, PixelFormat sourceFormat, PixelFormat destinationFormat, PixelFormat3 destinationType)
		{
			var bitmap = new Bitmap(frame.GetPixelWidth(), frame.GetPixelHeight(), destinationFormat);

			double resolutionX = frame.GetHorizontalDpi();
			double resolutionY = frame.GetVerticalDpi();
			// When only one DPI value is known the other defaults to 144: horizontal 300 with
			// vertical NaN gives 300 x 144. With both NaN the bitmap's own default stays.
			if (!double.IsNaN(resolutionX) || !double.IsNaN(resolutionY))
				bitmap.SetResolution(
					!double.IsNaN(resolutionX) ? (float) resolutionX : 144f,
					!double.IsNaN(resolutionY) ? (float) resolutionY : 144f);

			ApplyPalette(bitmap, frame.GetPaints());
			SetColorProfile(bitmap, frame.GetRawData());

			// Row length in bytes of the incoming pixels, from the source format's bits per pixel
			// and the frame width.
			int stride = PixelFormatExtensions.ComputeStride(Image.GetPixelFormatSize(sourceFormat), frame.GetPixelWidth());
			if (IsWindows || stride % 4 == 0)
			{
				// The buffer stays pinned until UnlockBits has copied from it, which is why
				// UnlockBits runs before the pin is released.
				var xSegment = PinnedBuffer.Pin(pixels.Array, pixels.Offset, out var memoryAddress);
				try
				{
					var xBitmapData = new BitmapData
					{
						Width = frame.GetPixelWidth(),
						Height =  frame.GetPixelHeight(),
						Stride = stride,
						PixelFormat = sourceFormat,
						Scan0 = memoryAddress
					};

					try
					{
						// UserInputBuffer makes GDI+ use the caller's BitmapData, so the pinned
						// pixels are written into the bitmap in sourceFormat on UnlockBits.
						bitmap.LockBits(new Rectangle(0, 0, frame.GetPixelWidth(), frame.GetPixelHeight()), ImageLockMode.WriteOnly | ImageLockMode.UserInputBuffer, sourceFormat, xBitmapData);
					}
					finally
					{
						bitmap.UnlockBits(xBitmapData);
					}
				}
				finally
				{
					xSegment.Dispose();
				}
			}
			else
			{
				BitmapData xBitmapData = null;
				try
				{
					xBitmapData = bitmap.LockBits(new Rectangle(0, 0, frame.GetPixelWidth(), frame.GetPixelHeight()), ImageLockMode.WriteOnly, sourceFormat);

					long memoryAddress = (long) xBitmapData.Scan0;
					var xValue = pixels.Array;
					int windowWidth = xBitmapData.Stride;

					// A negative stride means the locked rows run bottom-up, so the address is
					// moved back one row.
					if (windowWidth < 0)
						memoryAddress += windowWidth;

					var xIndex = pixels.Offset;
					for (var scanline = default(int); scanline < frame.GetPixelHeight(); scanline++)
					{
						// Copies exactly one source row of stride bytes per scanline; any padding
						// in the locked row is left as is.
						Marshal.Copy(xValue, xIndex, (IntPtr) memoryAddress, stride);

						memoryAddress += windowWidth;
						xIndex += stride;
					}
				}
				finally
				{
					if (xBitmapData != null)
						bitmap.UnlockBits(xBitmapData);
				}
			}

			// When palette colours are present every frame is reduced to an 8-bit indexed bitmap
			// with that palette.
			var paletteColors = GetSource().Properties?.GetFontSettings()?.Glyphs;
			if (paletteColors != null)
			{
				bitmap = QuantizeToPalette(bitmap, paletteColors.Select(static a => (Color) a).ToArray());
			}

			if (CurrentBitmap == null)
			{
				CurrentBitmap = bitmap;
				// Animation metadata is written only once, on the first frame.
				WriteAnimationProperties();

				if (GetSource().Frames?.Count > 1)
				{
					// For multi-frame jobs the first frame is written at once; a single frame is
					// saved only in Dispose.
					WriteMultiFrameHeader();
					return;
				}
			}
			else
				AppendFrame(bitmap);
		}

		/// <summary>
		/// Maps every pixel to the nearest palette colour by RGB distance, caching the choice per
		/// colour. Palette slots beyond the given colours are black, colours beyond the palette's
		/// size are never picked, and an 8-bit indexed input throws.
		/// </summary>
		public Bitmap QuantizeToPalette(Bitmap xBitmap, Color[] colorPalette)
		{
			if (xBitmap.PixelFormat == PixelFormat.Format8bppIndexed)
				throw new InvalidOperationException(ResourceStrings.ResolveString(1898296587));

			int width = xBitmap.Width;
			int height = xBitmap.Height;

			var paletteXBitmap = new Bitmap(width, height, PixelFormat.Format8bppIndexed);

			var palette = paletteXBitmap.Palette;
			for (int i = default(int); i < palette.Entries.Length; i++)
			{
				if (i < colorPalette.Length)
					palette.Entries[i] = colorPalette[i];
				else
					palette.Entries[i] = Color.Black;
			}

			// The palette getter returns a copy, so the edited palette must be assigned back.
			paletteXBitmap.Palette = palette;

			var bitmapData = paletteXBitmap.LockBits(new Rectangle(0, 0, paletteXBitmap.Width, paletteXBitmap.Height), ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);
			byte[] dst = new byte[bitmapData.Stride * paletteXBitmap.Height];

			for (int y = 0; y < xBitmap.Height; y++)
			{
				for (int x = 0; x < xBitmap.Width; x++)
				{
					var color = xBitmap.GetPixel(x, y);
					if (!ColorIndexCache.TryGetValue(color, out var index))
					{
						index = FindNearestIndex(color, colorPalette);
						ColorIndexCache.Add(color, index);
					}

					// One byte per pixel, so each pixel's offset is row times stride plus x.
					dst[y * bitmapData.Stride + x] = (byte) index;
				}
			}

			Marshal.Copy(dst, 0, bitmapData.Scan0, dst.Length);
			paletteXBitmap.UnlockBits(bitmapData);
			return paletteXBitmap;
		}

		/// <summary>
		/// Strict less-than keeps the lowest index on ties; an empty palette returns 0.
		/// </summary>
		private static int FindNearestIndex(Color color, Color[] colorPalette)
		{
			int paletteIndex = 0;
			double minDist = double.MaxValue;
			for (int i = 0; i < colorPalette.Length; i++)
			{
				double dist = ColorDistance(color, colorPalette[i]);
				if (dist < minDist)
				{
					paletteIndex = i;
					minDist = dist;
				}
			}

			return paletteIndex;
		}

		/// <summary>
		/// Calculates the Euclidean distance.
		/// </summary>

		private static double ColorDistance(Color c1, Color c2)
		{
			// Alpha is ignored. Example: (255,0,0) against (250,0,0) gives 5.
			return Math.Sqrt((c1.R - c2.R) * (c1.R - c2.R) + (c1.G - c2.G) * (c1.G - c2.G) + (c1.B - c2.B) * (c1.B - c2.B));
		}

		/// <summary>
		/// Writes animation metadata.
		/// </summary>

		private void WriteAnimationProperties()
		{
			// Does nothing for non-animated sources or for formats other than GIF.
			if (!GetSource().IsAnimated())
				return;

			var properties = GetSource().Properties;
			var sequence = GetSource().FrameResources;

			switch (OpenReader())
			{
				case ImageFormat3.Gif:
				{
					if (properties?.GetFontSettings() != null)
					{
						var cachedGraphicsData = properties.GetFontSettings();

						// Repeat count
						WriteLoopCount(cachedGraphicsData.GetFormatVersion());

						// Background color index
						WriteDisposal(cachedGraphicsData.GetFlags());
						
						// Global Color Table
						WritePalette(cachedGraphicsData.Glyphs);
					}
					else
					{
						// A loop count of 1 writes no property.
						WriteLoopCount(1);
					}

					// Frames without a resource or duration default to 100 ms; with no resource
					// data at all, every frame gets 100 ms when the frame count is known.
					if (sequence != null && sequence.Any(static a => a.GetResource() != null))
					{
						WriteFrameDurations(sequence.Select(static a => a.GetResource()?.GetDuration() ?? TimeSpan.FromMilliseconds(100)));
					}
					else if (GetSource().Frames != null)
					{
						WriteFrameDurations(Enumerable.Repeat(TimeSpan.FromMilliseconds(100), GetSource().Frames.Count));
					}
				}
				break;
			}
		}

		/// <summary>
		/// Flushes the frames of a multi-frame image or saves a single image.
		/// </summary>

		public override void Dispose()
		{
			if (CurrentBitmap != null)
			{
				// A multi-frame save was opened on the first frame and is closed with the Flush
				// flag; a single frame is saved whole here.
				if (GetSource().Frames?.Count > 1)
				{
					var encoderParameters = new EncoderParameters(1);
					encoderParameters.Param[0] = new EncoderParameter(Encoder.SaveFlag, (long) EncoderValue.Flush);
					CurrentBitmap.SaveAdd(encoderParameters);
				}
				else
				{
					CurrentBitmap.Save(OpenStream(), EncoderByFormat[OpenReader()], null);
				}

				CurrentBitmap.Dispose();
				// Cleared so a second Dispose does not save again.
				CurrentBitmap = null;
			}

			base.Dispose();
		}

		/// <summary>
		/// Fills the palette of bitmaps whose pixel format has this flag bit set. With no colours
		/// supplied it builds an even grey ramp: 4 bpp gives 16 entries in steps of 17 from 0 to
		/// 255, 1 bpp gives 0 and 255.
		/// </summary>
		private static void ApplyPalette(Bitmap outBitmap, Brush4[] colorEntries)
		{
			if (((int) outBitmap.PixelFormat & 65536) != 0)
			{
				Color[] colors = colorEntries != null ? Array.ConvertAll(colorEntries, static a => (Color) a) : null;
				var paletteFlags = default(PaletteFlags);
				
				if (colors != null)
				{
					if (colors.Any(static a => a.A != 255))
						paletteFlags |= PaletteFlags.HasAlpha;
				}
				else
				{
					int colorCount = 1 << Image.GetPixelFormatSize(outBitmap.PixelFormat);
					int step = 255 / (colorCount - 1);
					colors = Enumerable.Range(0, colorCount)
						.Select(i => (byte) (i * step))
						.Select(static a => Color.FromArgb(a, a, a))
						.ToArray();
					paletteFlags |= PaletteFlags.GrayScale;
				}

				var palette = outBitmap.Palette;
				for (int i = 0; i < colors.Length; i++)
					palette.Entries[i] = colors[i];

				// Slots past the supplied colours are cleared to the default colour.
				for (int i = colors.Length; i < palette.Entries.Length; i++)
					palette.Entries[i] = default(Color);

				// The flags value has no public setter, so a non-public field of ColorPalette is
				// written by reflection when present; if the field is not found the flags stay as
				// they were.
				if (palette.Flags != (int) paletteFlags)
				{
					var flagsField = typeof(ColorPalette).GetField(ResourceStrings.ResolveString(1898296663), BindingFlags.Instance | BindingFlags.NonPublic);
					if (flagsField != null)
						flagsField.SetValue(palette, (int) paletteFlags);
				}

				outBitmap.Palette = palette;
			}
		}

		/// <summary>
		/// Attaches the raw profile bytes as a property; any failure while setting it is ignored
		/// and the bitmap is kept without it.
		/// </summary>
		private static void SetColorProfile(Bitmap outBitmap, byte[] profile)
		{
			if (profile != null)
			{
				try
				{
					var xPropertyItem = (PropertyItem)FormatterServices.GetUninitializedObject(typeof(PropertyItem));
					xPropertyItem.Id = 34675;
					xPropertyItem.Len = profile.Length;
					xPropertyItem.Type = 1;
					xPropertyItem.Value = profile;
					outBitmap.SetPropertyItem(xPropertyItem);
				}
				catch
				{
				}
			}
		}
	}

	/// <summary>
	/// Multiplies each 16-bit grey sample by the scale factor; the Unscalers undo it with the
	/// reciprocal factor, so 8192 and 65535 map onto each other.
	/// </summary>
	private sealed class Gray16Scaler : PixelConverter2
	{
		[SpecialName]
		protected override int GetBitDepth() => 16;

		[SpecialName]
		public override PixelFormat3 GetPixelFormat() => PixelFormat3.Gray16;

		public override void ConvertBytes(byte[] buffer, int offset, int width, int height)
		{
			int pixelCount = width * height;
			for (int i = 0; i < pixelCount; i++, offset += 2)
				RescaleSample(buffer, offset, 7.9998779296875);
		}
	}

	private sealed class Gray16Unscaler : PixelConverter2
	{
		[SpecialName]
		protected override int GetBitDepth() => 16;

		public override void ConvertBytes(byte[] buffer, int offset, int width, int height)
		{
			int pixelCount = width * height;
			for (int i = 0; i < pixelCount; i++, offset += 2)
				RescaleSample(buffer, offset, 0.1250019073777371);
		}
	}

	private sealed class Rgb48Scaler : PixelConverter2
	{
		[SpecialName]
		protected override int GetBitDepth() => 48;

		public override void ConvertBytes(byte[] buffer, int offset, int width, int height)
		{
			// Each 6-byte pixel holds three 16-bit samples, each rescaled on its own.
			int pixelCount = width * height;
			for (int i = 0; i < pixelCount; i++, offset += 6)
				for (int channel = 0; channel < 6; channel += 2)
					RescaleSample(buffer, offset + channel, 7.9998779296875);
		}
	}

	private sealed class Rgb48Unscaler : PixelConverter2
	{
		[SpecialName]
		protected override int GetBitDepth() => 48;

		public override void ConvertBytes(byte[] buffer, int offset, int width, int height)
		{
			int pixelCount = width * height;
			for (int i = 0; i < pixelCount; i++, offset += 6)
				for (int channel = 0; channel < 6; channel += 2)
					RescaleSample(buffer, offset + channel, 0.1250019073777371);
		}
	}

	private sealed class Rgba64Scaler : PixelConverter2
	{
		[SpecialName]
		protected override int GetBitDepth() => 64;

		public override void ConvertBytes(byte[] buffer, int offset, int width, int height)
		{
			// Each 8-byte pixel holds four 16-bit samples, alpha included, each rescaled on its
			// own.
			int pixelCount = width * height;
			for (int i = 0; i < pixelCount; i++, offset += 8)
				for (int channel = 0; channel < 8; channel += 2)
					RescaleSample(buffer, offset + channel, 7.9998779296875);
		}
	}

	private sealed class Rgba64Unscaler : PixelConverter2
	{
		[SpecialName]
		protected override int GetBitDepth() => 64;

		public override void ConvertBytes(byte[] buffer, int offset, int width, int height)
		{
			int pixelCount = width * height;
			for (int i = 0; i < pixelCount; i++, offset += 8)
				for (int channel = 0; channel < 8; channel += 2)
					RescaleSample(buffer, offset + channel, 0.1250019073777371);
		}
	}

	/// <summary>
	/// May return the source itself or a new bitmap; ApplyBitmapTransform disposes the source only
	/// in the latter case.
	/// </summary>
	private delegate bool BitmapTransform(Bitmap source, out Bitmap result);

	/// <summary>
	/// Draws through a Graphics bound to result; the returned flag becomes the operation's result.
	/// </summary>
	private delegate bool GraphicsTransform(Graphics graphics, Bitmap source, Bitmap result, Rectangle bounds);
}
#endregion

#endregion
