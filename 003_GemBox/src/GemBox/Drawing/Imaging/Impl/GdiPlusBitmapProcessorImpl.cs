/*
 * Connects the library's bitmap processor contract to System.Drawing (GDI+), covering decoding,
 * encoding, in-place frame edits (crop, resize, rotate/flip, merge, pixel removal), shrinking and
 * metafile rasterization. The nested decoder wraps one Bitmap and lists its frames across all
 * frame dimensions only when first needed. It switches the active frame before each per-frame
 * query. Pixels move between caller buffers and GDI+ through LockBits, in native formats chosen by
 * static maps whose converter chains fix channel order, gamma and 16-bit range. The nested encoder
 * builds one Bitmap per frame and saves only in Dispose, so Dispose must follow the last frame
 * write.
 */
using GemBox.Drawing.Imaging.NativeBitmapFrames;
using GemBox.Drawing.Imaging.NativeBitmapPixelFormatConverters;
using GemBox.Drawing.Imaging.Options;
using System;
using System.Buffers;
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

namespace GemBox.Drawing.Imaging.Impl
{
	
	/// <summary>
	/// Edit operations share one rule: a GDI+ frame's Bitmap is swapped for the operation's result,
	/// and the old instance is disposed only when it was actually replaced.
	/// </summary>
	internal sealed class GdiPlusBitmapProcessorImpl : BitmapProcessorImpl
	{
		/// <summary>
		/// Property id used both to read the embedded color profile in GetColorProfile and to write
		/// it in SetColorProfile.
		/// </summary>
		private const int TiffTagIccProfile = 34675;

		/// <summary>
		/// Builds a fresh canvas with the target size, the source's pixel format and its
		/// resolution, cleared to transparent. When drawInitialImage is set, the source is drawn
		/// stretched onto it. The graphic operation then draws on the canvas. Because outBitmap is
		/// always a new instance here, the other overload disposes the frame's previous bitmap.
		/// </summary>
		private bool TryExecuteOperation(IBitmapFrameContainer bitmapFrameContainer, bool drawInitialImage, int targetWidth, int targetHeight, TryExecuteGraphicOperationDelegate graphicOperation)
		{
			return TryExecuteOperation(bitmapFrameContainer, (Bitmap bitmap, out Bitmap outBitmap) =>
			{
				outBitmap = new Bitmap(targetWidth, targetHeight, bitmap.PixelFormat);
				outBitmap.SetResolution(bitmap.HorizontalResolution, bitmap.VerticalResolution);
				
				// The Graphics is disposed when the lambda returns, after graphicOperation, so all
				// drawing is complete before the canvas becomes the frame's bitmap.
				using var graphics = Graphics.FromImage(outBitmap);

				graphics.InterpolationMode = InterpolationMode.Default;
				graphics.Clear(System.Drawing.Color.Transparent);

				var bounds = new Rectangle(0, 0, targetWidth, targetHeight);
				if (drawInitialImage)
					graphics.DrawImage(bitmap, 0, 0, targetWidth, targetHeight);
				
				return graphicOperation(graphics, bitmap, outBitmap, bounds);
			});
		}

		/// <summary>
		/// Returns false without touching anything when the container holds no GDI+ frame.
		/// Otherwise the frame always receives outBitmap, even when the operation reports false.
		/// </summary>
		private bool TryExecuteOperation(IBitmapFrameContainer bitmapFrameContainer, TryExecuteDelegate bitmapOperation)
		{
			if (!bitmapFrameContainer.TryGetAs<GdiPlusBitmapFrame>(out var frame))
				return false;

			var bitmap = frame.Bitmap;

			var result = bitmapOperation(bitmap, out var outBitmap);
			// This is a reference comparison. In-place operations such as TryRotateFlip hand back
			// the same instance, and disposing it would leave the frame holding a dead bitmap.
			if (bitmap != outBitmap)
				bitmap.Dispose();

			frame.Bitmap = outBitmap;

			return result;
		}

		/// <summary>
		/// Colors with no ARGB form become opaque magenta instead of failing.
		/// </summary>
		private System.Drawing.Color GetColor(Impl.Color color)
		{
			if (!color.TryGetArgb(out byte alpha, out byte red, out byte green, out byte blue))
				return System.Drawing.Color.Magenta;

			return System.Drawing.Color.FromArgb(alpha, red, green, blue);
		}

		private SolidBrush GetBrush(Impl.Color color) => new SolidBrush(GetColor(color));
		private Pen GetPen(Impl.Color color, float thickness) => new Pen(GetBrush(color), thickness);
		/// <summary>
		/// Point coordinates are narrowed to float for GDI+ drawing calls.
		/// </summary>
		private PointF[] GetPoints(IList<Impl.Point> points) => points.Select(x => new PointF((float)x.X, (float)x.Y)).ToArray();

		private delegate bool TryExecuteDelegate(Bitmap bitmap, out Bitmap outBitmap);
		private delegate bool TryExecuteGraphicOperationDelegate(Graphics graphics, Bitmap bitmap, Bitmap outBitmap, Rectangle resultArea);

		
		/// <summary>
		/// Serves one decoded Bitmap frame by frame. Every per-frame query runs through
		/// InvokeForFrame, which keeps the Bitmap's active frame in step with the requested index.
		/// </summary>
		private sealed class GdiPlusBitmapDecoder : BitmapDecoder<PixelFormat>
		{
			
			/// <summary>
			/// Maps a GDI+ format GUID to the library's format. MemoryBmp counts as Bmp and Exif
			/// counts as Jpeg. The encoder's codec tables also key their entries through this map.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal static readonly Dictionary<Guid, BitmapEncodingFormat> encodingFormatMap = new()
			{
				{ ImageFormat.Bmp.Guid, BitmapEncodingFormat.Bmp },
				{ ImageFormat.Gif.Guid, BitmapEncodingFormat.Gif },
				{ ImageFormat.Icon.Guid, BitmapEncodingFormat.Icon },
				{ ImageFormat.Jpeg.Guid, BitmapEncodingFormat.Jpeg },
				{ ImageFormat.Png.Guid, BitmapEncodingFormat.Png },
				{ ImageFormat.Tiff.Guid, BitmapEncodingFormat.Tiff },
				{ ImageFormat.MemoryBmp.Guid, BitmapEncodingFormat.Bmp },
				{ ImageFormat.Exif.Guid, BitmapEncodingFormat.Jpeg },
				{ ImageFormat.Emf.Guid, BitmapEncodingFormat.Emf },
				{ ImageFormat.Wmf.Guid, BitmapEncodingFormat.Wmf },
			};

			
			/// <summary>
			/// Several native formats collapse into one library format. For example, 16bppRgb555,
			/// 16bppRgb565 and 32bppRgb all report Rgb24, and 16bppArgb1555 reports Bgra32.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private static readonly Dictionary<PixelFormat, BitmapPixelFormat> fromNativePixelFormatMap = new()
			{
				{ PixelFormat.Format1bppIndexed, BitmapPixelFormat.Indexed1 },
				{ PixelFormat.Format4bppIndexed, BitmapPixelFormat.Indexed4 },
				{ PixelFormat.Format8bppIndexed, BitmapPixelFormat.Indexed8 },
				{ PixelFormat.Format16bppGrayScale, BitmapPixelFormat.Gray16 },
				{ PixelFormat.Format16bppRgb555, BitmapPixelFormat.Rgb24 },
				{ PixelFormat.Format16bppRgb565, BitmapPixelFormat.Rgb24 },
				{ PixelFormat.Format16bppArgb1555, BitmapPixelFormat.Bgra32 },
				{ PixelFormat.Format24bppRgb, BitmapPixelFormat.Rgb24 },
				{ PixelFormat.Format32bppRgb, BitmapPixelFormat.Rgb24 },
				{ PixelFormat.Format32bppArgb, BitmapPixelFormat.Bgra32 },
				{ PixelFormat.Format32bppPArgb, BitmapPixelFormat.Pbgra32 },
				{ PixelFormat.Format48bppRgb, BitmapPixelFormat.Rgb48 },
				{ PixelFormat.Format64bppArgb, BitmapPixelFormat.Rgba64 },
				{ PixelFormat.Format64bppPArgb, BitmapPixelFormat.Prgba64 },
			};

			
			/// <summary>
			/// For each library pixel format, gives the native format that pixels are locked in,
			/// plus an optional converter chain built with Compose. For example, Cmyk32 is read as
			/// 24bppRgb and expanded through 32-bit RGB to CMYK. Prgba64 is listed as 64bppArgb
			/// with a premultiply step, but Clone substitutes 64bppPArgb.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal static readonly BitmapPixelFormatMap<BitmapPixelFormat, PixelFormat> toNativePixelFormatMap = new()
			{
				{ BitmapPixelFormat.Gray16, PixelFormat.Format16bppGrayScale, BitmapPixelFormatConverter.Compose(Gray13ToGray16, BitmapPixelFormatConverter.Gray16FromLinearGamma) },
				{ BitmapPixelFormat.Indexed1, PixelFormat.Format1bppIndexed },
				{ BitmapPixelFormat.Indexed4, PixelFormat.Format4bppIndexed },
				{ BitmapPixelFormat.Indexed8, PixelFormat.Format8bppIndexed },
				{ BitmapPixelFormat.Rgb24, PixelFormat.Format24bppRgb, BitmapPixelFormatConverter.Rb24Swap },
				{ BitmapPixelFormat.Bgra32, PixelFormat.Format32bppArgb },
				{ BitmapPixelFormat.Pbgra32, PixelFormat.Format32bppPArgb },
				{ BitmapPixelFormat.Rgb48, PixelFormat.Format48bppRgb, BitmapPixelFormatConverter.Compose(Bgr13ToBgr16, BitmapPixelFormatConverter.Rgb48FromLinearGamma, BitmapPixelFormatConverter.Rb48Swap) },
				{ BitmapPixelFormat.Rgba64, PixelFormat.Format64bppArgb, BitmapPixelFormatConverter.Compose(Bgra13ToBgra16, BitmapPixelFormatConverter.Rgba64FromLinearGamma, BitmapPixelFormatConverter.Rb64Swap) },
				{ BitmapPixelFormat.Prgba64, PixelFormat.Format64bppArgb, BitmapPixelFormatConverter.Compose(Bgra13ToBgra16, BitmapPixelFormatConverter.Rgba64FromLinearGamma, BitmapPixelFormatConverter.Rb64Swap, BitmapPixelFormatConverter.Rgba64ToPrgba64) },
				{ BitmapPixelFormat.Cmyk32, PixelFormat.Format24bppRgb, BitmapPixelFormatConverter.Compose(BitmapPixelFormatConverter.Rb24Swap, BitmapPixelFormatConverter.Rgb24ToRgb32, BitmapPixelFormatConverter.Rgb32ToCmyk32) },
			};

			
			/// <summary>
			/// Exposed to the base class through BuggyNativePixelFormatConversions. It holds a
			/// single pair: 32bppPArgb to 24bppRgb.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private static readonly HashSet<Mapping> buggyNativePixelFormatConversions = new()
			{
				new Mapping(PixelFormat.Format32bppPArgb, PixelFormat.Format24bppRgb),
			};

			
			/// <summary>
			/// Starts at 0, the frame a freshly loaded Bitmap has active. Reading frame 0 therefore
			/// never needs SelectActiveFrame, and never indexes NativeFrames.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private int activeFrameIndex;
			
			/// <summary>
			/// Owned by this decoder. It is null after Dispose, and from then on NativeBitmap
			/// throws ObjectDisposedException.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private Bitmap? nativeBitmap;
			
			/// <summary>
			/// Flattened list of (frame dimension, index within that dimension). It is built on
			/// first use and cleared by Dispose.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private (FrameDimension Key, int Value)[]? nativeFrames;

			/// <summary>
			/// Formats whose GUID is not in the map report BitmapEncodingFormat.Unknown.
			/// </summary>
			internal static BitmapEncodingFormat GetEncodingFormat(Bitmap bitmap)
				=> encodingFormatMap.TryGetValue(bitmap.RawFormat.Guid, out var value) ? value : BitmapEncodingFormat.Unknown;

			private Bitmap NativeBitmap => nativeBitmap ?? throw new ObjectDisposedException(nameof(GdiPlusBitmapDecoder));

			private (FrameDimension Key, int Value)[] NativeFrames => nativeFrames ??= GetNativeFrames(NativeBitmap);

			/// <summary>
			/// Concatenates the frames of every dimension in FrameDimensionsList order. For
			/// example, a TIFF with one page dimension of three frames yields (page, 0), (page, 1),
			/// (page, 2). A null dimension list yields an empty array.
			/// </summary>
			private static (FrameDimension Key, int Value)[] GetNativeFrames(Bitmap bitmap)
			{
				var frameDimensionsList = bitmap.FrameDimensionsList;
				
				if (frameDimensionsList == null)
					return Empty<(FrameDimension, int)>.Array;
				
				
				var result = new List<(FrameDimension, int)>();

				for (var frameDimensionIndex = 0; frameDimensionIndex < frameDimensionsList.Length; frameDimensionIndex++)
				{
					var frameDimension = new FrameDimension(frameDimensionsList[frameDimensionIndex]);
					var numberFames = bitmap.GetFrameCount(frameDimension);

					for (var frameIndex = 0; frameIndex < numberFames; frameIndex++)
						result.Add((frameDimension, frameIndex));
				}

				return result.ToArray();
			}

			
			internal GdiPlusBitmapDecoder(Stream stream, BitmapEncodingFormat encodingFormat, Bitmap nativeBitmap)
				: base(stream, encodingFormat)
			{
				this.nativeBitmap = nativeBitmap;
			}

			/// <summary>
			/// An empty frame list still reports one frame, so images without frame dimensions
			/// expose frame 0.
			/// </summary>
			protected override int FrameCount
			{
				get
				{
					var nativeFrames = NativeFrames;
					return nativeFrames.Length == 0 ? 1 : nativeFrames.Length;
				}
			}

			protected override IDictionary<PixelFormat, BitmapPixelFormat> FromNativePixelFormatMap => fromNativePixelFormatMap;
			protected override BitmapPixelFormatMap<BitmapPixelFormat, PixelFormat> ToNativePixelFormatMap => toNativePixelFormatMap;
			protected override HashSet<Mapping> BuggyNativePixelFormatConversions => buggyNativePixelFormatConversions;

			protected override void GetSize(int frameIndex, out int width, out int height)
			{
				var size = InvokeForFrame(frameIndex, decoder => decoder.NativeBitmap.Size);

				width = size.Width;
				height = size.Height;
			}

			/// <summary>
			/// DPI values are trusted only when the HasRealDpi flag is set. Otherwise both axes are
			/// NaN, which callers such as WriteFrameNative treat as unknown.
			/// </summary>
			protected override void GetResolution(int frameIndex, out double dpiX, out double dpiY)
			{
				(double dpiX, double dpiY) resolution = InvokeForFrame(frameIndex, decoder =>
				{
					var bitmap = decoder.NativeBitmap;
					var flags = bitmap.Flags;
					
					if ((flags & (int)ImageFlags.HasRealDpi) != 0)
					{
						double dpiX = bitmap.HorizontalResolution;
						double dpiY = bitmap.VerticalResolution;

						// The negated comparison also catches NaN, so a zero, negative or NaN
						// resolution all become NaN.
						if (!(dpiX > 0))
							dpiX = double.NaN;
						
						if (!(dpiY > 0))
							dpiY = double.NaN;

						return (dpiX, dpiY);
					}

					return (double.NaN, double.NaN);
				});

				dpiX = resolution.dpiX;
				dpiY = resolution.dpiY;
			}

			protected override PixelFormat GetNativePixelFormat(int frameIndex) => InvokeForFrame(frameIndex, decoder => decoder.NativeBitmap.PixelFormat);

			/// <summary>
			/// Returns null for non-indexed or palette-less frames instead of an empty array. Each
			/// GDI+ color goes through the explicit cast to the library color.
			/// </summary>
			protected override Impl.Color[]? GetPalette(int frameIndex)
			{
				var colorPalette = InvokeForFrame(frameIndex, decoder => decoder.NativeBitmap.Palette);
				var palette = colorPalette?.Entries;

				return palette != null && palette.Length > 0 ? Array.ConvertAll(palette, (System.Drawing.Color color) => (Impl.Color)color) : null;
			}

			/// <summary>
			/// Checks the id list first because GetPropertyItem throws for an id the image lacks. A
			/// frame without a profile returns null.
			/// </summary>
			protected override byte[]? GetColorProfile(int frameIndex)
			{
				var propertyItem = InvokeForFrame(frameIndex, decoder =>
				{
					var bitmap = decoder.NativeBitmap;

					if (!(bitmap.PropertyIdList?.Contains(TiffTagIccProfile) == true))
						return null;

					return bitmap.GetPropertyItem(TiffTagIccProfile);
				});

				return propertyItem?.Value;
			}

			/// <summary>
			/// Returns nothing unless ReadMetadata is enabled. Each property item is keyed by its
			/// boxed numeric Id, and the PropertyItem itself is the value.
			/// </summary>
			protected override ICollection<KeyValuePair<object, object>>? GetMetadata(int frameIndex)
			{
				if (!ReadMetadata)
					return null;

				return InvokeForFrame(frameIndex, decoder =>
				{
					var propertyItems = decoder.NativeBitmap.PropertyItems;

					if (propertyItems == null || propertyItems.Length == 0)
						return null;

					return Array.ConvertAll(propertyItems, (PropertyItem pi) => new KeyValuePair<object, object>(pi.Id, pi));
				});
			}

			protected override int GetBitsPerPixel(PixelFormat pixelFormat) => Image.GetPixelFormatSize(pixelFormat);
			
			/// <summary>
			/// Copies the requested rectangle into the caller's buffer, or the whole frame when the
			/// rectangle is empty. Rows are packed at the stride from GetStride, in the given
			/// native pixel format. On Windows, or when that stride is a multiple of 4, GDI+ writes
			/// straight into the pinned buffer. Otherwise GDI+ locks into its own memory and rows
			/// are copied out one by one.
			/// </summary>
			protected override bool ReadPixelsNative(int frameIndex, ArraySegment<byte> buffer, PixelFormat pixelFormat, Int32Rect rect, ArrayPool<byte> arrayPool)
			{
				return InvokeForFrame(frameIndex, decoder =>
				{
					// A zero (default) encoding format is rejected before any pixel is read.
					if (EncodingFormat == 0)
						throw new NotSupportedException($"{decoder.nativeBitmap!.RawFormat} is not supported as a bitmap format.");

					var bitmap = decoder.NativeBitmap;
					var area = !rect.IsEmpty ? new Rectangle(rect.X, rect.Y, rect.Width, rect.Height) : new Rectangle(new System.Drawing.Point(), bitmap.Size);
					
					// The stride is computed from the requested format, not the bitmap's own. For
					// example, with a 15-byte row, 15 % 4 = 3, so off Windows the row-copy branch
					// runs.
					int stride = BitmapPixelFormatExtensions.GetStride(Image.GetPixelFormatSize(pixelFormat), area.Width);

					
					BitmapData? bitmapData = null;
					
					if (isWindows || stride % 4 == 0)
					{
						// The pin is released when this block ends, which is after UnlockBits in
						// the finally. The buffer therefore stays fixed for as long as GDI+ may
						// write into it.
						using var bufferPinner = PinBuffer(buffer.Array!, buffer.Offset, out var scan0);

						bitmapData = new BitmapData
						{
							Width = area.Width,
							Height = area.Height,
							PixelFormat = pixelFormat,
							Stride = stride,
							Scan0 = scan0,
						};

						try
						{
							// UserInputBuffer makes GDI+ fill the memory at Scan0 using the
							// caller's stride, converting to pixelFormat as it goes.
							bitmap.LockBits(area, ImageLockMode.ReadOnly | ImageLockMode.UserInputBuffer, pixelFormat, bitmapData);
						}
						finally
						{
							bitmap.UnlockBits(bitmapData);
						}
					}
					else
					{
						try
						{
							// Here GDI+ owns the locked memory. Its Stride may include padding or
							// be negative.
							bitmapData = bitmap.LockBits(area, ImageLockMode.ReadOnly, pixelFormat);

							long source = (long)bitmapData.Scan0;
							var destArray = buffer.Array!;
							// Despite its name, this holds the step between source rows, not a
							// position.
							int sourceOffset = bitmapData.Stride;
							int destOffset = buffer.Offset;

							// If the bitmap has a bottom-up orientation, flip it to top-down by copying backwards.
							if (sourceOffset < 0)
								source += sourceOffset;

							// Each row copies exactly stride bytes, so any padding in the GDI+
							// rows is dropped and the destination stays tightly packed.
							for (int height = 0; height < area.Height; height++)
							{
								Marshal.Copy((IntPtr)source, destArray, destOffset, stride);
								source += sourceOffset;
								destOffset += stride;
							}
						}
						finally
						{
							// The null check covers a LockBits call that threw before returning
							// data.
							if (bitmapData != null)
								bitmap!.UnlockBits(bitmapData);
						}
					}

					return true;
				});
			}

			
			/// <summary>
			/// Creates an independent decoder over a copy of one frame, converted to the native
			/// format for pixelFormat. It returns null when the format is unmapped or the GDI+
			/// clone throws. The new decoder shares this decoder's stream but owns its own bitmap.
			/// </summary>
			internal override BitmapDecoder? Clone(int frameIndex, BitmapPixelFormat pixelFormat)
			{
				if (!toNativePixelFormatMap.TryGetValue(pixelFormat, out var nativePixelFormatAdjusted))
					return null;

				PixelFormat nativePixelFormat = nativePixelFormatAdjusted.PixelFormat;
				// The map lists 64bppArgb for Prgba64, but the clone is made directly in
				// premultiplied 64-bit form.
				if (pixelFormat == BitmapPixelFormat.Prgba64)
					nativePixelFormat = PixelFormat.Format64bppPArgb;

				return InvokeForFrame(frameIndex, decoder =>
				{
					try
					{
						var bitmap = decoder.NativeBitmap;

						bitmap = bitmap.Clone(new Rectangle(new System.Drawing.Point(), bitmap.Size), nativePixelFormat);

						return new GdiPlusBitmapDecoder(Stream!, EncodingFormat, bitmap);
					}
					catch (Exception)
					{
						return null;
					}
				});
			}

			
			/// <summary>
			/// Safe to repeat: after the first call the bitmap is null, so later calls only reach
			/// the base Dispose.
			/// </summary>
			public override void Dispose()
			{
				if (nativeBitmap != null)
				{
					nativeBitmap.Dispose();
					nativeBitmap = null;
					nativeFrames = null;
				}

				base.Dispose();
			}

			/// <summary>
			/// Calls SelectActiveFrame only when the index changes, and remembers the choice.
			/// Consecutive queries on the same frame therefore do not reselect it. An index outside
			/// NativeFrames throws when the array is indexed.
			/// </summary>
			private TResult InvokeForFrame<TResult>(int frameIndex, Func<GdiPlusBitmapDecoder, TResult> func)
			{
				if (frameIndex != activeFrameIndex)
				{
					var tuple = NativeFrames[frameIndex];
					NativeBitmap.SelectActiveFrame(tuple.Key, tuple.Value);
					activeFrameIndex = frameIndex;
				}

				return func(this);
			}
		}

		
		/// <summary>
		/// Collects frames into a single GDI+ Bitmap and writes it to the stream when disposed.
		/// </summary>
		internal sealed class GdiPlusBitmapEncoder : BitmapEncoder<PixelFormat>
		{
			
			/// <summary>
			/// Built once from the installed GDI+ encoders, keyed through the decoder's GUID map.
			/// ToDictionary throws if two codecs resolve to the same format. The indexer throws if
			/// a codec's FormatID is missing from that map. CanEncodeTo and TryEncode rely on these
			/// keys.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal static readonly Dictionary<BitmapEncodingFormat, ImageCodecInfo> encodingFormatMap = 
				Enumerable.ToDictionary(ImageCodecInfo.GetImageEncoders(), (ImageCodecInfo imageCodecInfo) => GdiPlusBitmapDecoder.encodingFormatMap[imageCodecInfo.FormatID]);
			
			/// <summary>
			/// The same construction over the installed decoders. TryDecode uses it to refuse
			/// formats GDI+ cannot read on the first try.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal static readonly Dictionary<BitmapEncodingFormat, ImageCodecInfo> decodingFormatMap = 
				Enumerable.ToDictionary(ImageCodecInfo.GetImageDecoders(), (ImageCodecInfo imageCodecInfo) => GdiPlusBitmapDecoder.encodingFormatMap[imageCodecInfo.FormatID]);

			
			/// <summary>
			/// Per-format tables for Bmp, Jpeg, Png and Tiff, plus a general table under the
			/// default format key. For PNG, Rgb48 is narrowed to 24bppRgb, while the general table
			/// keeps 48bppRgb with gamma and 13-bit scaling. Indexed8 is widened to 32bppArgb in
			/// the general table, and Tiff widens Indexed1 the same way.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal static readonly Dictionary<BitmapEncodingFormat, BitmapPixelFormatMap<BitmapPixelFormat, PixelFormat>> toNativePixelFormatMap = new()
			{
				{
					BitmapEncodingFormat.Bmp,
					new()
					{
						{ BitmapPixelFormat.Pbgra32, PixelFormat.Format32bppArgb, BitmapPixelFormatConverter.Pbgra32ToBgra32 },
						{ BitmapPixelFormat.Rgba64, PixelFormat.Format32bppArgb, BitmapPixelFormatConverter.Compose(BitmapPixelFormatConverter.Rgba64ToRgba32, BitmapPixelFormatConverter.Rb32Swap) },
						{ BitmapPixelFormat.Prgba64, PixelFormat.Format32bppArgb, BitmapPixelFormatConverter.Compose(BitmapPixelFormatConverter.Prgba64ToRgba64, BitmapPixelFormatConverter.Rgba64ToRgba32, BitmapPixelFormatConverter.Rb32Swap) },
					}
				},
				{
					BitmapEncodingFormat.Jpeg,
					new()
					{
						{ BitmapPixelFormat.Pbgra32, PixelFormat.Format32bppArgb, BitmapPixelFormatConverter.Pbgra32ToBgra32 },
					}
				},
				{
					BitmapEncodingFormat.Png,
					new()
					{
						{ BitmapPixelFormat.Rgb48, PixelFormat.Format24bppRgb, BitmapPixelFormatConverter.Compose(BitmapPixelFormatConverter.Rgb48ToRgb24, BitmapPixelFormatConverter.Rb24Swap) },
						{ BitmapPixelFormat.Rgba64, PixelFormat.Format32bppArgb, BitmapPixelFormatConverter.Compose(BitmapPixelFormatConverter.Rgba64ToRgba32, BitmapPixelFormatConverter.Rb32Swap) },
						{ BitmapPixelFormat.Prgba64, PixelFormat.Format32bppArgb, BitmapPixelFormatConverter.Compose(BitmapPixelFormatConverter.Prgba64ToRgba64, BitmapPixelFormatConverter.Rgba64ToRgba32, BitmapPixelFormatConverter.Rb32Swap) },
					} 
				},
				{
					BitmapEncodingFormat.Tiff,
					new()
					{
						{ BitmapPixelFormat.Indexed1, PixelFormat.Format32bppArgb, BitmapPixelFormatConverter.Indexed1ToBgra32 },
					} 
				},
				{
					default(BitmapEncodingFormat),
					new()
					{
						{ BitmapPixelFormat.BlackWhite, PixelFormat.Format1bppIndexed },
						{ BitmapPixelFormat.Gray2, PixelFormat.Format4bppIndexed, BitmapPixelFormatConverter.Gray2ToGray4 },
						{ BitmapPixelFormat.Gray4, PixelFormat.Format4bppIndexed },
						{ BitmapPixelFormat.Gray8, PixelFormat.Format24bppRgb, BitmapPixelFormatConverter.Compose(BitmapPixelFormatConverter.Gray8ToBgra32, BitmapPixelFormatConverter.Rgb32ToRgb24) },
						{ BitmapPixelFormat.Gray16, PixelFormat.Format24bppRgb, BitmapPixelFormatConverter.Compose(BitmapPixelFormatConverter.Gray16ToGray8, BitmapPixelFormatConverter.Gray8ToBgra32, BitmapPixelFormatConverter.Rgb32ToRgb24) },
						{ BitmapPixelFormat.Indexed1, PixelFormat.Format1bppIndexed },
						{ BitmapPixelFormat.Indexed2, PixelFormat.Format4bppIndexed, BitmapPixelFormatConverter.Indexed2ToIndexed4 },
						{ BitmapPixelFormat.Indexed4, PixelFormat.Format4bppIndexed },
						{ BitmapPixelFormat.Indexed8, PixelFormat.Format32bppArgb, BitmapPixelFormatConverter.Indexed8ToBgra32 },
						{ BitmapPixelFormat.Rgb24, PixelFormat.Format24bppRgb, BitmapPixelFormatConverter.Rb24Swap },
						{ BitmapPixelFormat.Bgra32, PixelFormat.Format32bppArgb },
						{ BitmapPixelFormat.Pbgra32, PixelFormat.Format32bppPArgb },
						{ BitmapPixelFormat.Rgb48, PixelFormat.Format48bppRgb, BitmapPixelFormatConverter.Compose(BitmapPixelFormatConverter.Rgb48ToLinearGamma, GdiPlusBitmapProcessorImpl.Bgr16ToBgr13, BitmapPixelFormatConverter.Rb48Swap) },
						{ BitmapPixelFormat.Rgba64, PixelFormat.Format64bppArgb, BitmapPixelFormatConverter.Compose(BitmapPixelFormatConverter.Rgba64ToLinearGamma, GdiPlusBitmapProcessorImpl.Bgra16ToBgra13, BitmapPixelFormatConverter.Rb64Swap) },
						{ BitmapPixelFormat.Prgba64, PixelFormat.Format64bppArgb, BitmapPixelFormatConverter.Compose(BitmapPixelFormatConverter.Prgba64ToRgba64, BitmapPixelFormatConverter.Rgba64ToLinearGamma, GdiPlusBitmapProcessorImpl.Bgra16ToBgra13, BitmapPixelFormatConverter.Rb64Swap) },
						{ BitmapPixelFormat.Cmyk32, PixelFormat.Format24bppRgb, BitmapPixelFormatConverter.Compose(BitmapPixelFormatConverter.Cmyk32ToRgb32, BitmapPixelFormatConverter.Rgb32ToRgb24, BitmapPixelFormatConverter.Rb24Swap) },
					} 
				},
			};

			
			/// <summary>
			/// Holds the first written frame, which later frames are appended to. It is saved and
			/// disposed in Dispose.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private Bitmap? nativeBitmap;

			
			internal GdiPlusBitmapEncoder(Stream stream, BitmapEncodingFormat encodingFormat)
				: base(stream, encodingFormat)
			{
			}

			
			protected override IDictionary<BitmapEncodingFormat, BitmapPixelFormatMap<BitmapPixelFormat, PixelFormat>> ToNativePixelFormatMap => toNativePixelFormatMap;

			protected override int GetBitsPerPixel(PixelFormat pixelFormat) => Image.GetPixelFormatSize(pixelFormat);

			/// <summary>
			/// Creates a bitmap in destinationPixelFormat and sets its resolution, palette and
			/// color profile. It then writes the buffer locked as sourcePixelFormat, so GDI+
			/// converts into the bitmap's own format on unlock. Writing and copying follow the same
			/// two branches as ReadPixelsNative, but in the opposite direction.
			/// </summary>
			protected override void WriteFrameNative(BitmapFrame bitmapFrame, ArraySegment<byte> buffer, PixelFormat sourcePixelFormat, PixelFormat destinationPixelFormat)
			{
				int width = bitmapFrame.Width;
				int height = bitmapFrame.Height;
				var currentBitmap = new Bitmap(width, height, destinationPixelFormat);
				double dpiX = bitmapFrame.DpiX;
				double dpiY = bitmapFrame.DpiY;

				// Resolution is set only when at least one axis is known, and the unknown axis
				// gets 144. For example, DpiX 300 with DpiY NaN gives SetResolution(300, 144).
				// When both are NaN, the bitmap keeps its default.
				if (!double.IsNaN(dpiX) || !double.IsNaN(dpiY))
					currentBitmap.SetResolution(!double.IsNaN(dpiX) ? (float)dpiX : 144.0f, !double.IsNaN(dpiY) ? (float)dpiY : 144.0f);

				SetPalette(currentBitmap, bitmapFrame.Palette);
				SetColorProfile(currentBitmap, bitmapFrame.ColorProfile);

				// The stride uses the source format because the buffer is laid out in that format.
				int stride = BitmapPixelFormatExtensions.GetStride(Image.GetPixelFormatSize(sourcePixelFormat), width);

				if (isWindows || stride % 4 == 0)
				{
					// The buffer stays pinned until this block ends, after UnlockBits has consumed
					// it.
					using var bufferPinner = PinBuffer(buffer.Array!, buffer.Offset, out var scan0);
					BitmapData bitmapData = new BitmapData { Width = width, Height = height, Stride = stride, PixelFormat = sourcePixelFormat, Scan0 = scan0 };

					try
					{
						currentBitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly | ImageLockMode.UserInputBuffer, sourcePixelFormat, bitmapData);
					}
					finally
					{
						currentBitmap.UnlockBits(bitmapData);
					}
				}
				else
				{
					BitmapData? bitmapData = null;

					try
					{
						bitmapData = currentBitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, sourcePixelFormat);

						// Here GDI+ owns the locked memory, and its Stride may include padding or
						// be negative.
						long destination = (long)bitmapData.Scan0;
						var sourceArray = buffer.Array!;
						int destinationOffset = bitmapData.Stride;
						int sourceOffset = buffer.Offset;

						// If the bitmap has a bottom-up orientation, flip it to top-down by copying backwards.
						if (destinationOffset < 0)
							destination += destinationOffset;

						// Each iteration copies one tightly packed source row of stride bytes into
						// a GDI+ row, then steps by that row's own Stride.
						for (int y = 0; y < height; y++)
						{
							Marshal.Copy(sourceArray, sourceOffset, (IntPtr)destination, stride);
							destination += destinationOffset;
							sourceOffset += stride;
						}
					}
					finally
					{
						if (bitmapData != null)
							currentBitmap.UnlockBits(bitmapData);
					}
				}

				// Once its pixels are written, the first frame is kept to be saved on Dispose. Later
				// frames are appended to it through SaveAdd.
				if (nativeBitmap == null)
				{
					nativeBitmap = currentBitmap;
				}
				else
				{
					// Chooses between two SaveAdd parameter sets by how many frame dimensions the
					// kept bitmap reports. The numeric flag values are passed through unchanged.
					if (nativeBitmap.FrameDimensionsList.Length == 1)
					{
						var saveFlagParameter = new EncoderParameters(2);
						saveFlagParameter.Param[0] = new EncoderParameter(Encoder.SaveFlag, 18L);
						saveFlagParameter.Param[1] = new EncoderParameter(Encoder.Quality, 2L);
						nativeBitmap.SaveAdd(currentBitmap, saveFlagParameter);
					}
					else
					{
						var saveFlagParameter = new EncoderParameters(1);
						saveFlagParameter.Param[0] = new EncoderParameter(Encoder.SaveFlag, 23L);
						nativeBitmap.SaveAdd(currentBitmap, saveFlagParameter);
					}
				}
			}

			
			/// <summary>
			/// Saving happens here, with the codec mapped to EncodingFormat. If no frame was ever
			/// written, nothing is saved. Nulling the field makes a second call skip the save.
			/// </summary>
			public override void Dispose()
			{
				if (nativeBitmap != null)
				{
					nativeBitmap.Save(Stream, encodingFormatMap[EncodingFormat], null);
					nativeBitmap.Dispose();
					nativeBitmap = null;
				}

				base.Dispose();
			}

			/// <summary>
			/// Only indexed bitmaps get a palette. A supplied palette sets HasAlpha if any entry is
			/// not fully opaque. Without one, a gray ramp is built and GrayScale is set. Entries
			/// past the supplied colors are reset to default.
			/// </summary>
			private static void SetPalette(Bitmap bitmap, Impl.Color[]? palette)
			{
				var pixelFormat = bitmap.PixelFormat;
				
				if ((pixelFormat & PixelFormat.Indexed) == 0)
					return;
				
				System.Drawing.Color[]? nativePalette = palette != null ? Array.ConvertAll(palette, (Impl.Color c) => (System.Drawing.Color)c) : null;
				PaletteFlags flags = 0;

				if (nativePalette != null)
				{
					if (nativePalette.Any(c => c.A != byte.MaxValue))
						flags |= PaletteFlags.HasAlpha;
				}
				else
				{
					// For example, 4bpp gives 16 colors with step 255 / 15 = 17, so entries run 0,
					// 17, 34 … 255. 1bpp gives 2 colors with step 255, so entries are black and
					// white.
					int numberColors = 1 << Image.GetPixelFormatSize(pixelFormat);
					int step = byte.MaxValue / (numberColors - 1);
					nativePalette = Enumerable.Range(0, numberColors).Select(i => (byte)(i * step)).Select(i => System.Drawing.Color.FromArgb(i, i, i)).ToArray();
					flags |= PaletteFlags.GrayScale;
				}

				// The Palette getter returns a copy, which is why the edited copy is assigned back
				// at the end.
				var colorPalette = bitmap.Palette;

				for (int i = 0; i < nativePalette.Length; i++)
					colorPalette.Entries[i] = nativePalette[i];

				for (int i = nativePalette.Length; i < colorPalette.Entries.Length; i++)
					colorPalette.Entries[i] = default;

				// ColorPalette exposes Flags read-only, so its private field is written by
				// reflection. If the field is not found, the flags stay as they were.
				if (colorPalette.Flags != (int)flags)
				{
					const string valueFieldName = "_flags";
					var valueField = typeof(ColorPalette).GetField(valueFieldName, BindingFlags.Instance | BindingFlags.NonPublic);
					if (valueField != null)
						valueField.SetValue(colorPalette, (int)flags);
				}

				bitmap.Palette = colorPalette;
			}

			/// <summary>
			/// PropertyItem has no public constructor, so an uninitialized instance is created and
			/// filled in. Type 1 marks the value as a byte array. Any failure is swallowed, and the
			/// frame is written without a profile.
			/// </summary>
			private static void SetColorProfile(Bitmap bitmap, byte[]? colorProfile)
			{
				if (colorProfile != null)
				{
					try
					{
						var propertyItem = (PropertyItem)FormatterServices.GetUninitializedObject(typeof(PropertyItem));
						propertyItem.Id = TiffTagIccProfile;
						propertyItem.Len = colorProfile.Length;
						propertyItem.Type = 1;
						propertyItem.Value = colorProfile;
						bitmap.SetPropertyItem(propertyItem);
					}
					catch
					{
					}
				}
			}
		}

		/// <summary>
		/// Rescales, in place, every little-endian 16-bit gray sample by 65535/8192, then rounds by
		/// adding 0.5 and truncating. For example, 8192 becomes 65535 and 4096 becomes 32767.5 +
		/// 0.5, which is 32768.
		/// </summary>
		private sealed class Gray13ToGray16Converter : BitmapPixelFormatConverter
		{
			protected override int BitsPerPixel => 16;
			public override BitmapPixelFormat ResultBitmapPixelFormat => BitmapPixelFormat.Gray16;

			public override void Convert(byte[] p, int offset, int width, int height)
			{
				for (int i = 0, length = width * height; i < length; i++, offset += 2)
				{
					// The ref locals alias the array, so writing them stores the result in place.
					// The high byte is at offset + 1 and the low byte at offset.
					ref byte p1 = ref p[offset + 1];
					ref byte p2 = ref p[offset];
					ushort value = (ushort)((p1 << 8 | p2) * 7.9998779296875 + 0.5);
					p2 = (byte)value;
					p1 = (byte)(value >> 8);
				}
			}
		}

		/// <summary>
		/// Inverse of the converter above, scaling by 8192/65535. For example, 65535 gives 8192.0 +
		/// 0.5, which is 8192, and 32768 gives 4096.06 + 0.5, which is 4096.
		/// </summary>
		private sealed class Gray16ToGray13Converter : BitmapPixelFormatConverter
		{
			protected override int BitsPerPixel => 16;

			public override void Convert(byte[] p, int offset, int width, int height)
			{
				for (int i = 0, length = width * height; i < length; i++, offset += 2)
				{
					ref byte p1 = ref p[offset + 1];
					ref byte p2 = ref p[offset];
					ushort value = (ushort)((p1 << 8 | p2) * 0.1250019073777371 + 0.5);
					p2 = (byte)value;
					p1 = (byte)(value >> 8);
				}
			}
		}

		/// <summary>
		/// Applies the same 65535/8192 rescale to each of the three 16-bit channels in every 6-byte
		/// pixel.
		/// </summary>
		private sealed class Bgr13ToBgr16Converter : BitmapPixelFormatConverter
		{
			protected override int BitsPerPixel => 48;

			public override void Convert(byte[] p, int offset, int width, int height)
			{
				for (int i = 0, length = width * height; i < length; i++, offset += 6)
				{
					ref byte p11 = ref p[offset + 1];
					ref byte p21 = ref p[offset];
					ushort value1 = (ushort)((p11 << 8 | p21) * 7.9998779296875 + 0.5);
					p21 = (byte)value1;
					p11 = (byte)(value1 >> 8);
					ref byte p12 = ref p[offset + 3];
					ref byte p22 = ref p[offset + 2];
					ushort value2 = (ushort)((p12 << 8 | p22) * 7.9998779296875 + 0.5);
					p22 = (byte)value2;
					p12 = (byte)(value2 >> 8);
					ref byte p13 = ref p[offset + 5];
					ref byte p23 = ref p[offset + 4];
					ushort value3 = (ushort)((p13 << 8 | p23) * 7.9998779296875 + 0.5);
					p23 = (byte)value3;
					p13 = (byte)(value3 >> 8);
				}
			}
		}

		/// <summary>
		/// Applies the 8192/65535 rescale to each of the three 16-bit channels in every 6-byte
		/// pixel.
		/// </summary>
		private sealed class Bgr16ToBgr13Converter : BitmapPixelFormatConverter
		{
			protected override int BitsPerPixel => 48;

			public override void Convert(byte[] p, int offset, int width, int height)
			{
				for (int i = 0, length = width * height; i < length; i++, offset += 6)
				{
					ref byte p11 = ref p[offset + 1];
					ref byte p21 = ref p[offset];
					ushort value1 = (ushort)((p11 << 8 | p21) * 0.1250019073777371 + 0.5);
					p21 = (byte)value1;
					p11 = (byte)(value1 >> 8);
					ref byte p12 = ref p[offset + 3];
					ref byte p22 = ref p[offset + 2];
					ushort value2 = (ushort)((p12 << 8 | p22) * 0.1250019073777371 + 0.5);
					p22 = (byte)value2;
					p12 = (byte)(value2 >> 8);
					ref byte p13 = ref p[offset + 5];
					ref byte p23 = ref p[offset + 4];
					ushort value3 = (ushort)((p13 << 8 | p23) * 0.1250019073777371 + 0.5);
					p23 = (byte)value3;
					p13 = (byte)(value3 >> 8);
				}
			}
		}

		/// <summary>
		/// Applies the 65535/8192 rescale to all four 16-bit channels in every 8-byte pixel, alpha
		/// included.
		/// </summary>
		private sealed class Bgra13ToBgra16Converter : BitmapPixelFormatConverter
		{
			protected override int BitsPerPixel => 64;

			public override void Convert(byte[] p, int offset, int width, int height)
			{
				for (int i = 0, length = width * height; i < length; i++, offset += 8)
				{
					ref byte p11 = ref p[offset + 1];
					ref byte p21 = ref p[offset];
					ushort value1 = (ushort)((p11 << 8 | p21) * 7.9998779296875 + 0.5);
					p21 = (byte)value1;
					p11 = (byte)(value1 >> 8);
					ref byte p12 = ref p[offset + 3];
					ref byte p22 = ref p[offset + 2];
					ushort value2 = (ushort)((p12 << 8 | p22) * 7.9998779296875 + 0.5);
					p22 = (byte)value2;
					p12 = (byte)(value2 >> 8);
					ref byte p13 = ref p[offset + 5];
					ref byte p23 = ref p[offset + 4];
					ushort value3 = (ushort)((p13 << 8 | p23) * 7.9998779296875 + 0.5);
					p23 = (byte)value3;
					p13 = (byte)(value3 >> 8);
					ref byte p14 = ref p[offset + 7];
					ref byte p24 = ref p[offset + 6];
					ushort value4 = (ushort)((p14 << 8 | p24) * 7.9998779296875 + 0.5);
					p24 = (byte)value4;
					p14 = (byte)(value4 >> 8);
				}
			}
		}

		/// <summary>
		/// Applies the 8192/65535 rescale to all four 16-bit channels in every 8-byte pixel, alpha
		/// included.
		/// </summary>
		private sealed class Bgra16ToBgra13Converter : BitmapPixelFormatConverter
		{
			protected override int BitsPerPixel => 64;

			public override void Convert(byte[] p, int offset, int width, int height)
			{
				for (int i = 0, length = width * height; i < length; i++, offset += 8)
				{
					ref byte p11 = ref p[offset + 1];
					ref byte p21 = ref p[offset];
					ushort value1 = (ushort)((p11 << 8 | p21) * 0.1250019073777371 + 0.5);
					p21 = (byte)value1;
					p11 = (byte)(value1 >> 8);
					ref byte p12 = ref p[offset + 3];
					ref byte p22 = ref p[offset + 2];
					ushort value2 = (ushort)((p12 << 8 | p22) * 0.1250019073777371 + 0.5);
					p22 = (byte)value2;
					p12 = (byte)(value2 >> 8);
					ref byte p13 = ref p[offset + 5];
					ref byte p23 = ref p[offset + 4];
					ushort value3 = (ushort)((p13 << 8 | p23) * 0.1250019073777371 + 0.5);
					p23 = (byte)value3;
					p13 = (byte)(value3 >> 8);
					ref byte p14 = ref p[offset + 7];
					ref byte p24 = ref p[offset + 6];
					ushort value4 = (ushort)((p14 << 8 | p24) * 0.1250019073777371 + 0.5);
					p24 = (byte)value4;
					p14 = (byte)(value4 >> 8);
				}
			}
		}

		/// <summary>
		/// Shared, stateless converter instances referenced by the decoder and encoder pixel format
		/// maps.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly BitmapPixelFormatConverter Gray13ToGray16 = new Gray13ToGray16Converter();
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly BitmapPixelFormatConverter Gray16ToGray13 = new Gray16ToGray13Converter();
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly BitmapPixelFormatConverter Bgr13ToBgr16 = new Bgr13ToBgr16Converter();
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly BitmapPixelFormatConverter Bgr16ToBgr13 = new Bgr16ToBgr13Converter();
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly BitmapPixelFormatConverter Bgra13ToBgra16 = new Bgra13ToBgra16Converter();
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
		internal static readonly BitmapPixelFormatConverter Bgra16ToBgra13 = new Bgra16ToBgra13Converter();
		/// <summary>
		/// Evaluated once. Together with stride alignment, it picks the user-buffer LockBits branch
		/// or the row-copy branch when reading and writing pixels.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly bool isWindows = RuntimeInformation.IsOSPlatform(OSPlatform.Windows);

		
		public override string Name => "System.Drawing";
		
		public override string Link => "https://docs.microsoft.com/en-us/dotnet/api/system.drawing";

		/// <summary>
		/// GIF is always refused. On the first try (TryCount 0), the format also needs a GDI+
		/// decoder and its own per-format table containing the requested pixel format, so the
		/// general table does not count. For example, JPEG passes for Pbgra32 but fails for Bgra32,
		/// and Icon always fails. Later tries skip these checks.
		/// </summary>
		public override bool TryDecode(DecodeImageOptions options, out BitmapDecoder? result)
		{
			result = null;

			if (options.BitmapEncodingFormat == BitmapEncodingFormat.Gif)
				return false;

			if (options.TryCount == 0)
			{
				if (!GdiPlusBitmapEncoder.decodingFormatMap.TryGetValue(options.BitmapEncodingFormat, out ImageCodecInfo? imageCodecInfo))
					return false;

				if (!GdiPlusBitmapEncoder.toNativePixelFormatMap.TryGetValue(options.BitmapEncodingFormat, out var map))
					return false;

				if (!map.TryGetValue(options.BitmapPixelFormat, out var nativePixelFormatAdjusted))
					return false;
			}

			result = CreateDecoder(options.InputStream);

			return true;

		}

		/// <summary>
		/// Loads the image without color management. The decoder takes ownership of the bitmap and
		/// keeps the stream, because a Bitmap built from a stream reads from it for its whole
		/// lifetime.
		/// </summary>
		public override BitmapDecoder CreateDecoder(Stream stream)
		{
			var bitmap = new Bitmap(stream, false);
			var encodingFormat = GdiPlusBitmapDecoder.GetEncodingFormat(bitmap);
			return new GdiPlusBitmapDecoder(stream, encodingFormat, bitmap);
		}
		
		/// <summary>
		/// More than one frame is accepted only for GIF or TIFF, and every container must hold a
		/// GDI+ frame. A single frame is saved directly. Several frames go through a clone of the
		/// first: Save as multi-frame, SaveAdd for each later frame along the page or time
		/// dimension, then Flush. With no containers, frames[0] throws.
		/// </summary>
		public override bool TryEncode(EncodeImageOptions options)
		{
			if (options.BitmapFrameContainers.Count > 1 && options.BitmapEncodingFormat != BitmapEncodingFormat.Gif && options.BitmapEncodingFormat != BitmapEncodingFormat.Tiff)
				return false;
			
			var frames = new List<GdiPlusBitmapFrame>();
			foreach (var frameContainer in options.BitmapFrameContainers)
			{
				if (!frameContainer.TryGetAs<GdiPlusBitmapFrame>(out var frame))
					return false;
			
				frames.Add(frame);
			}
			
			var baseFrame = frames[0];
			// The indexer throws KeyNotFoundException when GDI+ has no encoder for the format.
			var imageCodecInfo = GdiPlusBitmapEncoder.encodingFormatMap[options.BitmapEncodingFormat];
			
			
			if (frames.Count == 1)
			{
				baseFrame.Bitmap.Save(options.OutputStream, imageCodecInfo, null);
				return true;
			}
			
			var saveFlagParameterForFirst = new EncoderParameters(2);
			saveFlagParameterForFirst.Param[0] = new EncoderParameter(Encoder.Compression, (long)EncoderValue.CompressionNone);
			saveFlagParameterForFirst.Param[1] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.MultiFrame);
			
			var saveFlagParameterMiddle = new EncoderParameters(2);
			var saveFlagMiddle = options.BitmapEncodingFormat switch
			{
				BitmapEncodingFormat.Tiff => EncoderValue.FrameDimensionPage,
				BitmapEncodingFormat.Gif => EncoderValue.FrameDimensionTime,
				_ => throw new NotSupportedException()
			}; 
			
			saveFlagParameterMiddle.Param[0] = new EncoderParameter(Encoder.Compression, (long)EncoderValue.CompressionNone);
			saveFlagParameterMiddle.Param[1] = new EncoderParameter(Encoder.SaveFlag, (long)saveFlagMiddle);
			
			var saveFlagParameterLast = new EncoderParameters(1);
			saveFlagParameterLast.Param[0] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.Flush);
			
			// Multi-frame saving works on a clone, so the first frame's own bitmap is left
			// untouched. The clone is disposed in the finally.
			var bitmap2 = (Bitmap)baseFrame.Bitmap.Clone();
			
			try
			{
				bitmap2.Save(options.OutputStream, imageCodecInfo, saveFlagParameterForFirst);

				foreach (var frame in frames.Skip(1))
					bitmap2.SaveAdd(frame.Bitmap, saveFlagParameterMiddle);

				bitmap2.SaveAdd(saveFlagParameterLast);
				
				return true;
			}
			finally
			{
				bitmap2?.Dispose();
			}
		}
		
		/// <summary>
		/// Clones the target rectangle in the same pixel format. The old bitmap is disposed once
		/// the crop replaces it.
		/// </summary>
		public override bool TryCrop(CropImageOptions options)
		{
			return TryExecuteOperation(options.BitmapFrameContainer, (Bitmap bitmap, out Bitmap outBitmap) =>
			{
				var outputArea = new Rectangle(options.TargetX, options.TargetY, options.TargetWidth, options.TargetHeight);

				outBitmap = bitmap.Clone(outputArea, bitmap.PixelFormat);

				return true;
			});
		}
		
		/// <summary>
		/// Draws the image onto a same-size canvas, fills the polygon in magenta, then makes
		/// magenta transparent. Any pixel that was already exactly magenta also becomes
		/// transparent.
		/// </summary>
		public override bool TryRemovePixels(RemovePixelsImageOptions options)
		{
			return TryExecuteOperation(options.BitmapFrameContainer, true, options.BitmapFrameContainer.BitmapFrame.Width, options.BitmapFrameContainer.BitmapFrame.Height, (Graphics graphics, Bitmap bitmap, Bitmap outBitmap, Rectangle _) =>
			{
				var backgroundColor = System.Drawing.Color.Magenta;
				var points = GetPoints(options.Points);

				using var backgroundBrush = GetBrush((Impl.Color)backgroundColor);

				graphics.FillPolygon(backgroundBrush, points);
				outBitmap.MakeTransparent(backgroundColor);

				return true;
			});
		}
		
		/// <summary>
		/// Both images are drawn at the origin onto a blank canvas of the base size. The added
		/// frame is composited over the base, and anything outside the canvas is clipped. The added
		/// frame is only read, never disposed.
		/// </summary>
		public override bool TryMerge(MergeImageOptions options)
		{
			if (!options.BitmapFrameContainerToAdd.TryGetAs<GdiPlusBitmapFrame>(out var frame))
				return false;

			return TryExecuteOperation(options.BitmapFrameContainer, drawInitialImage: false, options.BitmapFrameContainer.BitmapFrame.Width, options.BitmapFrameContainer.BitmapFrame.Height, (Graphics graphics, Bitmap bitmap, Bitmap _, Rectangle _) =>
			{
				graphics.DrawImage(bitmap, 0, 0, bitmap.Width, bitmap.Height);
				graphics.DrawImage(frame.Bitmap, 0, 0, frame.Width, frame.Height);

				return true;
			});
		}
		
		/// <summary>
		/// Scales through the Bitmap(Image, width, height) constructor. When the result's pixel
		/// format differs from the source's, it is cloned back into the source format.
		/// </summary>
		public override bool TryResize(ResizeImageOptions options)
		{
			return TryExecuteOperation(options.BitmapFrameContainer, (Bitmap bitmap, out Bitmap outBitmap) =>
			{
				outBitmap = new Bitmap(bitmap, options.TargetWidth, options.TargetHeight);
				if (outBitmap.PixelFormat == bitmap.PixelFormat)
					return true;

				// The using captures the intermediate bitmap before outBitmap is reassigned, so
				// the intermediate is disposed and the converted clone is returned.
				using (outBitmap)
				{
					var outputArea = new Rectangle(0, 0, options.TargetWidth, options.TargetHeight);
					outBitmap = outBitmap.Clone(outputArea, bitmap.PixelFormat);
					return true;
				}
			});
		}
		
		/// <summary>
		/// Mutates the bitmap in place and returns the same instance, so TryExecuteOperation does
		/// not dispose it.
		/// </summary>
		public override bool TryRotateFlip(RotateFlipImageOptions options)
		{
			return TryExecuteOperation(options.BitmapFrameContainer, (Bitmap bitmap, out Bitmap outBitmap) =>
			{
				bitmap.RotateFlip(options.RotateFlipType);
				
				outBitmap = bitmap;
				return true;
			});
		}

		public override bool CanEncodeTo(BitmapEncodingFormat encodingFormat) => GdiPlusBitmapEncoder.encodingFormatMap.ContainsKey(encodingFormat);

		public override BitmapEncoder CreateEncoder(Stream stream, BitmapEncodingFormat encodingFormat) => new GdiPlusBitmapEncoder(stream, encodingFormat);

		/// <summary>
		/// The stream is rewound after loading, so either returned stream starts at position 0.
		/// When ShouldShrink approves, the image is redrawn as 32bpp ARGB at the target size and
		/// dpi, then saved in the source's raw format. For example, a ratio of 0.8 uses Bilinear,
		/// while 0.25 uses HighQualityBilinear.
		/// </summary>
		public override Stream? Shrink(Stream stream, double width, double height, double dpi)
		{
			using var sourceImage = new Bitmap(stream, true);
			stream.Position = 0;

			if (ShouldShrink(sourceImage.Width, sourceImage.Height, width, height, dpi, out var targetWidth, out var targetHeight, out var ratio))
			{
				using var resultImage = new Bitmap(targetWidth, targetHeight, PixelFormat.Format32bppArgb);
				resultImage.SetResolution((float)dpi, (float)dpi);

				using var resultGraphics = Graphics.FromImage(resultImage);
				resultGraphics.InterpolationMode = ratio > 0.5 ? InterpolationMode.Bilinear : InterpolationMode.HighQualityBilinear;
				resultGraphics.Clear(System.Drawing.Color.Transparent);
				resultGraphics.DrawImage(sourceImage, 0, 0, targetWidth, targetHeight);

				var memoryStream = new MemoryStream();
				resultImage.Save(memoryStream, sourceImage.RawFormat);

				memoryStream.Position = 0;
				return memoryStream;
			}

			return stream;
		}
		
		/// <summary>
		/// Rasterizes a metafile to PNG at 96 dpi. Pixel size is Width / HorizontalResolution × 96
		/// × scaleFactor, rounded. For example, 1000 at 300 dpi with scale 2 gives 1000 / 300 × 96
		/// × 2 + 0.5, truncated to 640. Any exception returns false with a null stream, and the
		/// bitmap is always disposed.
		/// </summary>
		public override bool TryRasterizeMetafile(Stream stream, double scaleFactor, out Stream? outStream)
		{
			if (stream.CanSeek)
				stream.Seek(0L, SeekOrigin.Begin);

			Bitmap? bitmap = null;
			try
			{
				using (var metafile = new Metafile(stream))
				{
					int width, height;
					float defaultDpiX = 96.0f;
					float defaultDpiY = 96.0f;

					width = (int)(metafile.Width / metafile.HorizontalResolution * defaultDpiX * scaleFactor + 0.5);
					height = (int)(metafile.Height / metafile.VerticalResolution * defaultDpiY * scaleFactor + 0.5);

					bitmap = new Bitmap(width, height);
					bitmap.SetResolution(defaultDpiX, defaultDpiY);

					using (Graphics graphics = Graphics.FromImage(bitmap))
						graphics.DrawImage(metafile, new Rectangle(0, 0, width, height));
				}

				outStream = new MemoryStream();
				bitmap.Save(outStream, ImageFormat.Png);
				// Rewound so the caller reads the PNG from the start.
				outStream.Position = 0L;
				return true;
			}
			catch
			{
				outStream = null;
				return false;
			}
			finally
			{
				bitmap?.Dispose();
			}
		}
	}
}
