/*
 * Wraps a decoded frame's pixels in a WPF BitmapSource and copies them back out. Each format maps
 * to the WPF format of the same name, and no entry names a converter. The base class therefore
 * passes the frame's bytes through unchanged and keeps its pixel format. The pixel array is pinned
 * only for the duration of BitmapSource.Create. Reading pixels back uses BitmapSource.CopyPixels
 * with the stride of the frame's format.
 */
using System;
using System.Buffers;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using GemBox.Collections;
using GemBox.Spreadsheet.Drawing;

using WpfPixelFormat = System.Windows.Media.PixelFormat;
using WpfPixelFormats = System.Windows.Media.PixelFormats;

namespace GemBox.Drawing.Imaging.NativeBitmapFrames
{
	// Represents WPF PixelFormat and BitmapSource bitmap frame.
	internal sealed class WpfBitmapFrame : NativeBitmapFrame<WpfPixelFormat>
	{
		/// <summary>
		/// Without converters, both loading and reading back use the frame's own byte layout and
		/// stride.
		/// </summary>
		private static readonly BitmapPixelFormatMap<BitmapPixelFormat, WpfPixelFormat> pixelFormatMap = new()
		{
			// GemBox.Drawing.PixelFormat => WpfPixelFormat

			{ BitmapPixelFormat.BlackWhite, WpfPixelFormats.BlackWhite                          },
			{ BitmapPixelFormat.Gray2,      WpfPixelFormats.Gray2                               },
			{ BitmapPixelFormat.Gray4,      WpfPixelFormats.Gray4                               },
			{ BitmapPixelFormat.Gray8,      WpfPixelFormats.Gray8                               },
			{ BitmapPixelFormat.Gray16,     WpfPixelFormats.Gray16                              },

			{ BitmapPixelFormat.Indexed1,   WpfPixelFormats.Indexed1                            },
			{ BitmapPixelFormat.Indexed2,   WpfPixelFormats.Indexed2                            },
			{ BitmapPixelFormat.Indexed4,   WpfPixelFormats.Indexed4                            },
			{ BitmapPixelFormat.Indexed8,   WpfPixelFormats.Indexed8                            },

			{ BitmapPixelFormat.Rgb24,      WpfPixelFormats.Rgb24                               },

			{ BitmapPixelFormat.Bgra32,     WpfPixelFormats.Bgra32                              },
			{ BitmapPixelFormat.Pbgra32,    WpfPixelFormats.Pbgra32                             },

			{ BitmapPixelFormat.Rgb48,      WpfPixelFormats.Rgb48                               },
			{ BitmapPixelFormat.Rgba64,     WpfPixelFormats.Rgba64                              },
			{ BitmapPixelFormat.Prgba64,    WpfPixelFormats.Prgba64                             },
			{ BitmapPixelFormat.Cmyk32,     WpfPixelFormats.Cmyk32                              }
		};

		/// <summary>
		/// The base class reads this static map through this property when it looks up the frame's
		/// format.
		/// </summary>
		protected override BitmapPixelFormatMap<BitmapPixelFormat, WpfPixelFormat> PixelFormatMap => pixelFormatMap;

		/// <summary>
		/// Stays null until TryLoadNativeBitmap runs, so Width and Height throw a
		/// NullReferenceException before that.
		/// </summary>
		public BitmapSource? BitmapSource { get; set; }

		public override int Width => this.BitmapSource!.PixelWidth;

		public override int Height => this.BitmapSource!.PixelHeight;

		protected override IResizeableArray<byte> GetNativePixelData(ArrayPool<byte> arrayPool, int minimumSize)
		{
			// The rectangle covers the whole image, so all rows are copied.
			var rect   = new Int32Rect(0, 0, this.Width, this.Height);
			// PixelFormat is the frame's format, because the map never changes it. The stride
			// therefore matches the layout the bytes were loaded with.
			var stride = this.PixelFormat.GetStride(this.Width);

			// Create ResizeableArray with required length.
			var resizeableArray = ResizeableArray<byte>.Create(Math.Max(stride * this.Height, minimumSize), arrayPool);

			// Copy back to resizeableArray.
			this.BitmapSource!.CopyPixels(rect, resizeableArray.Value.Array!, stride, 0);

			// The array holds at least stride times height bytes, or minimumSize if that is
			// larger. With a stride of 30 and a height of 4, that is at least 120 bytes.
			return resizeableArray;
		}

		protected override bool TryLoadNativeBitmap(BitmapFrame bitmapFrame, ArraySegment<byte> pixels, int bytes)
		{
			WpfDispatcherHandler.Handle();

			// Disposing the pinner at the end of the method unpins the array. pixelsPtr already
			// includes the segment offset.
			using var bufferPinner = ArrayExtensions.PinBuffer(pixels.Array, pixels.Offset, out var pixelsPtr);

			// The frame's palette colors are cast one by one to WPF colors. A frame without a
			// palette passes null.
			var palette = bitmapFrame.Palette == null ? null : new BitmapPalette(bitmapFrame.Palette.Select(x => (System.Windows.Media.Color) x).ToArray());

			// The buffer size is the segment Count, and the stride comes from the frame's own
			// format, matching the unconverted bytes.
			this.BitmapSource = BitmapSource.Create(
				bitmapFrame.Width, bitmapFrame.Height,
				bitmapFrame.DpiX, bitmapFrame.DpiY,
				this.BitmapPixelFormatAdjusted.PixelFormat,
				palette,
				pixelsPtr, pixels.Count, bitmapFrame.PixelFormat.GetStride(bitmapFrame.Width)
			);

			// Returns true on every path. A failure inside Create surfaces as an exception, not as
			// false.
			return true;
		}
	}
}
