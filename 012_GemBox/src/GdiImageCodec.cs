/*
 * Wraps a System.Drawing Bitmap as a frame and pixel-format source for the codec. Static tables
 * translate GDI+ raw-format GUIDs to file formats and GDI+ pixel formats to the library's pixel
 * kinds. Another table maps kinds back to GDI+ formats together with byte-level converters. Frames
 * from every frame dimension are flattened into one lazily cached list of (dimension, index)
 * pairs, and RunCritical selects the requested frame before running a reader against the bitmap.
 * Every bitmap access goes through DisposedCheckedBitmap, so after Dispose has released the bitmap
 * and the frame cache, further reads throw ObjectDisposedException.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

internal sealed partial class GdiImageCodec : BitmapSourceBase
{
	private sealed partial class GdiBitmapSource : PixelFormatSourceBase<PixelFormat>
	{
		/// <summary>
		/// MemoryBmp reports as Bmp and Exif as Jpeg. A GUID missing from this table makes FormatOf
		/// return Unknown.
		/// </summary>
		private static readonly Dictionary<Guid, ImageFileFormat> formatByGuid = new()
		{
			{ ImageFormat.Bmp.Guid, ImageFileFormat.Bmp },
			{ ImageFormat.Gif.Guid, ImageFileFormat.Gif },
			{ ImageFormat.Icon.Guid, ImageFileFormat.Icon },
			{ ImageFormat.Jpeg.Guid, ImageFileFormat.Jpeg },
			{ ImageFormat.Png.Guid, ImageFileFormat.Png },
			{ ImageFormat.Tiff.Guid, ImageFileFormat.Tiff },
			{ ImageFormat.MemoryBmp.Guid, ImageFileFormat.Bmp },
			{ ImageFormat.Exif.Guid, ImageFileFormat.Jpeg },
			{ ImageFormat.Emf.Guid, ImageFileFormat.Emf },
			{ ImageFormat.Wmf.Guid, ImageFileFormat.Wmf },
		};

		/// <summary>
		/// Several GDI+ formats share a kind. 16bpp RGB 555 and 565 and 32bpp RGB all read as
		/// Rgb24, and 16bpp ARGB 1555 reads as Bgra32.
		/// </summary>
		private static readonly Dictionary<PixelFormat, PixelFormatKind> pixelFormatMap = new()
		{
			{ PixelFormat.Format1bppIndexed, PixelFormatKind.Indexed1 },
			{ PixelFormat.Format4bppIndexed, PixelFormatKind.Indexed4 },
			{ PixelFormat.Format8bppIndexed, PixelFormatKind.Indexed8 },
			{ PixelFormat.Format16bppGrayScale, PixelFormatKind.Gray16 },
			{ PixelFormat.Format16bppRgb555, PixelFormatKind.Rgb24 },
			{ PixelFormat.Format16bppRgb565, PixelFormatKind.Rgb24 },
			{ PixelFormat.Format16bppArgb1555, PixelFormatKind.Bgra32 },
			{ PixelFormat.Format24bppRgb, PixelFormatKind.Rgb24 },
			{ PixelFormat.Format32bppRgb, PixelFormatKind.Rgb24 },
			{ PixelFormat.Format32bppArgb, PixelFormatKind.Bgra32 },
			{ PixelFormat.Format32bppPArgb, PixelFormatKind.Pbgra32 },
			{ PixelFormat.Format48bppRgb, PixelFormatKind.Rgb48 },
			{ PixelFormat.Format64bppArgb, PixelFormatKind.Rgba64 },
			{ PixelFormat.Format64bppPArgb, PixelFormatKind.Prgba64 },
		};

		private static readonly BiDirectionalMap<PixelFormatKind, PixelFormat> pixelFormatConverters;

		/// <summary>
		/// Holds the single pair exposed through PixelFormatPairs.
		/// </summary>
		private static readonly HashSet<PixelFormatPair> alphaPairs = new()
		{
			new PixelFormatPair(PixelFormat.Format32bppPArgb, PixelFormat.Format24bppRgb),
		};

		/// <summary>
		/// Index into FrameDimensions of the frame currently selected on the bitmap; it is 0 at
		/// construction.
		/// </summary>
		private int currentFrameIndex;
		private Bitmap sourceBitmap;
		private ValueTuple<FrameDimension, int>[] frameDimensionCache;

		static GdiBitmapSource()
		{
			var converters = new BiDirectionalMap<PixelFormatKind, PixelFormat>();
			// Some kinds are registered with no converter and others with a chain built by
			// Combine. Prgba64 maps to the non-premultiplied 64bpp format with an added
			// Premultiply64 step. Cmyk32 is carried in 24bpp RGB.
			converters.Add(PixelFormatKind.Gray16, PixelFormat.Format16bppGrayScale, PixelConverters.Combine(GdiImageCodec.Gray16Scale, PixelConverters.SwapBytes16));
			converters.Add(PixelFormatKind.Indexed1, PixelFormat.Format1bppIndexed);
			converters.Add(PixelFormatKind.Indexed4, PixelFormat.Format4bppIndexed);
			converters.Add(PixelFormatKind.Indexed8, PixelFormat.Format8bppIndexed);
			converters.Add(PixelFormatKind.Rgb24, PixelFormat.Format24bppRgb, PixelConverters.SwapRedBlue24);
			converters.Add(PixelFormatKind.Bgra32, PixelFormat.Format32bppArgb);
			converters.Add(PixelFormatKind.Pbgra32, PixelFormat.Format32bppPArgb);
			converters.Add(PixelFormatKind.Rgb48, PixelFormat.Format48bppRgb, PixelConverters.Combine(GdiImageCodec.Rgb48Scale, PixelConverters.SwapBytes48, PixelConverters.SwapRedBlue48));
			converters.Add(PixelFormatKind.Rgba64, PixelFormat.Format64bppArgb, PixelConverters.Combine(GdiImageCodec.Rgba64Scale, PixelConverters.SwapBytes64, PixelConverters.SwapRedBlue64));
			converters.Add(PixelFormatKind.Prgba64, PixelFormat.Format64bppArgb, PixelConverters.Combine(GdiImageCodec.Rgba64Scale, PixelConverters.SwapBytes64, PixelConverters.SwapRedBlue64, PixelConverters.Premultiply64));
			converters.Add(PixelFormatKind.Cmyk32, PixelFormat.Format24bppRgb, PixelConverters.Combine(PixelConverters.SwapRedBlue24, PixelConverters.RgbToCmyk, PixelConverters.CmykInvert));
			pixelFormatConverters = converters;
		}

		internal GdiBitmapSource(Stream stream, ImageFileFormat format, Bitmap bitmap) : base(stream, format) => this.sourceBitmap = bitmap;

		/// <summary>
		/// Gets the file format for the specified image.
		/// </summary>
		/// <param name="bitmap">A bitmap image.</param>
		/// <returns>An image format.</returns>
		internal static ImageFileFormat FormatOf(Bitmap bitmap) => formatByGuid.TryGetValue(bitmap.RawFormat.Guid, out var format) ? format : ImageFileFormat.Unknown;

		/// <summary>
		/// Returns the live bitmap, or throws ObjectDisposedException once Dispose has cleared it.
		/// </summary>
		private Bitmap DisposedCheckedBitmap() => this.sourceBitmap ?? throw new ObjectDisposedException(this.GetType().FullName);

		/// <summary>
		/// The frame list is built on first use and cleared by Dispose.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ValueTuple<FrameDimension, int>[] FrameDimensions => this.frameDimensionCache ?? (this.frameDimensionCache = GetFrameDimensions(this.DisposedCheckedBitmap()));

		/// <summary>
		/// Lists every frame of every dimension, one dimension after another, so two dimensions
		/// with 2 and 3 frames give 5 entries. A null dimension list gives an empty array.
		/// </summary>
		private static ValueTuple<FrameDimension, int>[] GetFrameDimensions(Bitmap bitmap)
		{
			var frameDimensionIdList = bitmap.FrameDimensionsList;

			if (frameDimensionIdList is not null)
			{
				var frameDimensions = new List<ValueTuple<FrameDimension, int>>();

				for (int i = 0; i < frameDimensionIdList.Length; i++)
				{
					var frameDimension = new FrameDimension(frameDimensionIdList[i]);
					var frameCount = bitmap.GetFrameCount(frameDimension);

					for (int j = 0; j < frameCount; j++)
						frameDimensions.Add(ValueTuple.Create(frameDimension, j));
				}

				return frameDimensions.ToArray();
			}
			else
			{
				return Array.Empty<ValueTuple<FrameDimension, int>>();
			}
		}

		protected override int FrameCount()
		{
			var frameDimensions = this.FrameDimensions;

			// A bitmap with no listed dimensions still counts as one frame.
			return frameDimensions.Length is 0 ? 1 : frameDimensions.Length;
		}

		protected override IDictionary<PixelFormat, PixelFormatKind> GetPixelFormatMap() => pixelFormatMap;

		protected override BiDirectionalMap<PixelFormatKind, PixelFormat> GetConverters() => pixelFormatConverters;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override HashSet<PixelFormatPair> PixelFormatPairs => alphaPairs;

		/// <summary>
		/// Tag ids are checked against PropertyIdList first, so a missing tag returns null without
		/// calling GetPropertyItem.
		/// </summary>
		private static PropertyItem GetPropertyItem(Bitmap bitmap, int propertyId) => bitmap.PropertyIdList is not null && bitmap.PropertyIdList.Contains(propertyId) ? bitmap.GetPropertyItem(propertyId) : null;

		protected override int GetPixelFormatSize(PixelFormat pixelFormat) => Image.GetPixelFormatSize(pixelFormat);

		/// <summary>
		/// The bitmap is released only once, but the base Dispose runs on every call.
		/// </summary>
		public override void Dispose()
		{
			if (this.sourceBitmap is not null)
			{
				this.sourceBitmap.Dispose();
				this.sourceBitmap = null;
				this.frameDimensionCache = null;
			}

			base.Dispose();
		}

		/// <summary>
		/// Runs func with frameIndex active. If it is already the current frame nothing is
		/// selected, so index 0 works even when the dimension list is empty. Otherwise the
		/// (dimension, index) pair is looked up, selected with SelectActiveFrame and recorded
		/// before func runs.
		/// </summary>
		private TResult RunCritical<TResult>(int frameIndex, Func<GdiBitmapSource, TResult> func)
		{
			var currFrameIndex = this.currentFrameIndex;
			TResult returnValue;

			if (frameIndex == currFrameIndex)
			{
				returnValue = func(this);
			}
			else
			{
				var frameDimensions = this.FrameDimensions;
				var bitmap = this.DisposedCheckedBitmap();

				var frameDimension = frameDimensions[frameIndex];
				bitmap.SelectActiveFrame(frameDimension.Item1, frameDimension.Item2);

				this.currentFrameIndex = frameIndex;
				returnValue = func(this);
			}

			return returnValue;
		}

		/// <summary>
		/// This accessor keeps no state: every call reads from the bitmap of the source passed in,
		/// and Default is the shared instance.
		/// </summary>
		[Serializable]
		internal sealed class BitmapInfoProvider
		{
			internal static readonly BitmapInfoProvider Default = new BitmapInfoProvider();

			internal Size GetSize(GdiBitmapSource source) => source.DisposedCheckedBitmap().Size;

			/// <summary>
			/// Returns the bitmap's DPI only when GDI+ flags it as real; otherwise both values are
			/// NaN. A zero or negative axis alone becomes NaN, so (96, 0) gives (96, NaN).
			/// </summary>
			internal ValueTuple<double, double> GetResolution(GdiBitmapSource source)
			{
				var bitmap = source.DisposedCheckedBitmap();

				if ((bitmap.Flags & (int)ImageFlags.HasRealDpi) != 0)
				{
					double horizontal = bitmap.HorizontalResolution;
					double vertical = bitmap.VerticalResolution;

					if (!(horizontal > 0d))
						horizontal = double.NaN;

					if (!(vertical > 0d))
						vertical = double.NaN;

					return ValueTuple.Create(horizontal, vertical);
				}

				return ValueTuple.Create(double.NaN, double.NaN);
			}

			internal PixelFormat GetPixelFormat(GdiBitmapSource source) => source.DisposedCheckedBitmap().PixelFormat;

			internal ColorPalette GetPalette(GdiBitmapSource source) => source.DisposedCheckedBitmap().Palette;

			internal Color32 ToColor32(Color color) => (Color32)color;

			/// <summary>
			/// Reads property tag 0x8773 and returns null if the bitmap lacks it.
			/// </summary>
			internal PropertyItem GetColorProfile(GdiBitmapSource source) => GetPropertyItem(source.DisposedCheckedBitmap(), 0x8773);
		}

		internal sealed partial class BitmapCloner
		{
			/// <summary>
			/// Clones the full bitmap into this cloner's pixel format and wraps the clone with the
			/// source's stream and file format. Any exception yields null instead.
			/// </summary>
			internal GdiBitmapSource Clone(GdiBitmapSource image)
			{
				try
				{
					var bitmap = image.DisposedCheckedBitmap();
					bitmap = bitmap.Clone(new Rectangle(default(Point), bitmap.Size), this.pixelFormat);
					_ = bitmap.PixelFormat;
					return new GdiBitmapSource(this.source.GetStream(), this.source.GetFileFormat(), bitmap);
				}
				catch
				{
					return null;
				}
			}
		}
	}
}
