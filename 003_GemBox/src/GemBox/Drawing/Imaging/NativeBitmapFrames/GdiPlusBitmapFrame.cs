/*
 * Holds a System.Drawing Bitmap as the native form of a frame. The static map chooses a GDI+ pixel
 * format and a converter chain for each library pixel format. TryLoadNativeBitmap builds a new
 * Bitmap from pixels already in that format, then applies resolution, palette and ICC profile.
 * GetNativePixelData copies the locked bitmap's bytes back into a pooled array. Dispose releases
 * the Bitmap.
 */
#pragma warning disable 7035

namespace GemBox.Drawing.Imaging.NativeBitmapFrames;

using System;
using System.Buffers;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using static System.Drawing.Image;
using Bitmap = System.Drawing.Bitmap;
using ColorPalette = System.Drawing.Imaging.ColorPalette;
using ImageLockMode = System.Drawing.Imaging.ImageLockMode;
using PaletteFlags = System.Drawing.Imaging.PaletteFlags;
using PixelFormat = System.Drawing.Imaging.PixelFormat;
using PropertyItem = System.Drawing.Imaging.PropertyItem;
using Rectangle = System.Drawing.Rectangle;
using GdiPlusBitmapProcessorImpl = Impl.GdiPlusBitmapProcessorImpl;

internal sealed class GdiPlusBitmapFrame : NativeBitmapFrame<PixelFormat>, IDisposable
{
	/// <summary>
	/// Formats GDI+ cannot hold directly, namely BlackWhite, gray and indexed, are widened to
	/// Format32bppArgb; the low-bit gray formats go through Gray8 first. Cmyk32 becomes
	/// Format24bppRgb through an RGB chain. The 16-bit-per-channel formats pass through linear
	/// gamma and the GdiPlusBitmapProcessorImpl converters before a channel swap. Bgra32 and
	/// Pbgra32 need no converter.
	/// </summary>
	private static readonly BitmapPixelFormatMap<D.Drawing.BitmapPixelFormat, PixelFormat> pixelFormatMap =
		new BitmapPixelFormatMap<D.Drawing.BitmapPixelFormat, PixelFormat>
		{
			{
				D.Drawing.BitmapPixelFormat.BlackWhite, System.Drawing.Imaging.PixelFormat.Format32bppArgb,
				BitmapPixelFormatConverter.Compose(
					BitmapPixelFormatConverter.BlackWhiteToGray8,
					BitmapPixelFormatConverter.Gray8ToBgra32)
			},
			{
				D.Drawing.BitmapPixelFormat.Gray2, System.Drawing.Imaging.PixelFormat.Format32bppArgb,
				BitmapPixelFormatConverter.Compose(
					BitmapPixelFormatConverter.Gray2ToGray8,
					BitmapPixelFormatConverter.Gray8ToBgra32)
			},
			{
				D.Drawing.BitmapPixelFormat.Gray4, System.Drawing.Imaging.PixelFormat.Format32bppArgb,
				BitmapPixelFormatConverter.Compose(
					BitmapPixelFormatConverter.Gray4ToGray8,
					BitmapPixelFormatConverter.Gray8ToBgra32)
			},
			{
				D.Drawing.BitmapPixelFormat.Gray8, System.Drawing.Imaging.PixelFormat.Format32bppArgb,
				BitmapPixelFormatConverter.Gray8ToBgra32
			},
			{
				D.Drawing.BitmapPixelFormat.Gray16, System.Drawing.Imaging.PixelFormat.Format32bppArgb,
				BitmapPixelFormatConverter.Compose(
					BitmapPixelFormatConverter.Gray16ToGray8,
					BitmapPixelFormatConverter.Gray8ToBgra32)
			},
			{
				D.Drawing.BitmapPixelFormat.Indexed1, System.Drawing.Imaging.PixelFormat.Format32bppArgb,
				BitmapPixelFormatConverter.Indexed1ToBgra32
			},
			{
				D.Drawing.BitmapPixelFormat.Indexed2, System.Drawing.Imaging.PixelFormat.Format32bppArgb,
				BitmapPixelFormatConverter.Indexed2ToBgra32
			},
			{
				D.Drawing.BitmapPixelFormat.Indexed4, System.Drawing.Imaging.PixelFormat.Format32bppArgb,
				BitmapPixelFormatConverter.Indexed4ToBgra32
			},
			{
				D.Drawing.BitmapPixelFormat.Indexed8, System.Drawing.Imaging.PixelFormat.Format32bppArgb,
				BitmapPixelFormatConverter.Indexed8ToBgra32
			},
			{
				D.Drawing.BitmapPixelFormat.Rgb24, System.Drawing.Imaging.PixelFormat.Format24bppRgb,
				BitmapPixelFormatConverter.Rb24Swap
			},
			{
				D.Drawing.BitmapPixelFormat.Bgra32, System.Drawing.Imaging.PixelFormat.Format32bppArgb
			},
			{ D.Drawing.BitmapPixelFormat.Pbgra32, System.Drawing.Imaging.PixelFormat.Format32bppPArgb },
			{
				D.Drawing.BitmapPixelFormat.Rgb48, System.Drawing.Imaging.PixelFormat.Format48bppRgb,
				BitmapPixelFormatConverter.Compose(
					BitmapPixelFormatConverter.Rgb48ToLinearGamma,
					GdiPlusBitmapProcessorImpl.Bgr16ToBgr13,
					BitmapPixelFormatConverter.Rb48Swap)
			},
			{
				D.Drawing.BitmapPixelFormat.Rgba64, System.Drawing.Imaging.PixelFormat.Format64bppArgb,
				BitmapPixelFormatConverter.Compose(
					BitmapPixelFormatConverter.Rgba64ToLinearGamma,
					GdiPlusBitmapProcessorImpl.Bgra16ToBgra13,
					BitmapPixelFormatConverter.Rb64Swap)
			},
			{
				D.Drawing.BitmapPixelFormat.Prgba64, System.Drawing.Imaging.PixelFormat.Format64bppArgb,
				BitmapPixelFormatConverter.Compose(
					BitmapPixelFormatConverter.Prgba64ToRgba64,
					BitmapPixelFormatConverter.Rgba64ToLinearGamma,
					GdiPlusBitmapProcessorImpl.Bgra16ToBgra13,
					BitmapPixelFormatConverter.Rb64Swap)
			},
			{
				D.Drawing.BitmapPixelFormat.Cmyk32, System.Drawing.Imaging.PixelFormat.Format24bppRgb,
				BitmapPixelFormatConverter.Compose(
					BitmapPixelFormatConverter.Cmyk32ToRgb32,
					BitmapPixelFormatConverter.Rgb32ToRgb24,
					BitmapPixelFormatConverter.Rb24Swap)
			},
		};

	#region Constructors

	public GdiPlusBitmapFrame() { }

	#endregion

	#region Properties

	protected override BitmapPixelFormatMap<D.Drawing.BitmapPixelFormat, PixelFormat> PixelFormatMap =>
		pixelFormatMap;

	public override int Width => this.Bitmap.Width;

	public override int Height => this.Bitmap.Height;

	public Bitmap Bitmap { get; set; }

	#endregion

	protected override IResizeableArray<byte> GetNativePixelData(ArrayPool<byte> arrayPool, int minimumSize)
	{
		var bounds = new Rectangle(0, 0, this.Width, this.Height);
		var bitmap = this.Bitmap;
		// Locks in the bitmap's own format, so the copied bytes keep GDI+ row padding. Example: a
		// 10-pixel-wide Format24bppRgb row holds 30 bytes but has a stride of 32, because GDI+
		// rounds rows up to 4 bytes.
		var bitmapData = bitmap.LockBits(bounds, ImageLockMode.ReadOnly, bitmap.PixelFormat);
		var pixels = bitmapData.Scan0;
		int byteCount = bitmapData.Stride * bitmap.Height;

		// The array is at least minimumSize long, so it can be larger than the copied bytes; bytes
		// past byteCount are not written here.
		var resizeableArray = ResizeableArray<byte>.Create(Math.Max(byteCount, minimumSize), arrayPool);
		Marshal.Copy(pixels, resizeableArray.Value.Array, 0, byteCount);

		bitmap.UnlockBits(bitmapData);

		return resizeableArray;
	}

	protected override bool TryLoadNativeBitmap(D.Drawing.Imaging.BitmapFrame bitmapFrame, ArraySegment<byte> pixels, int bytes)
	{
		var bitmap = new Bitmap(bitmapFrame.Width, bitmapFrame.Height, this.BitmapPixelFormatAdjusted.PixelFormat);

		var bounds = new Rectangle(0, 0, bitmapFrame.Width, bitmapFrame.Height);
		var bitmapData = bitmap.LockBits(bounds, ImageLockMode.WriteOnly, bitmap.PixelFormat);

		try
		{
			// There's no padding, so we can simply copy all bytes.
			if (bytes == bitmapData.Stride * bitmap.Height)
			{
				Marshal.Copy(pixels.Array, pixels.Offset, bitmapData.Scan0, bytes);
			}
			else
			{
				// Source rows are taken as packed at this computed stride, while destination rows
				// advance by the GDI+ stride. Example: with 30-byte source rows and a stride of
				// 32, 10 rows give 300 bytes, not 320, so each row is copied separately.
				int stride = BitmapPixelFormatExtensions.GetStride(
					GetPixelFormatSize(this.BitmapPixelFormatAdjusted.PixelFormat),
					bitmapFrame.Width);

				var ptr = bitmapData.Scan0;
				byte[] array = pixels.Array;
				int scanStride = bitmapData.Stride;
				int srcOffset = pixels.Offset;

				// Bottom-up images have a negative stride; Scan0 still points at the first row.

				for (int i = 0; i < bounds.Height; ++i)
				{
					Marshal.Copy(array, srcOffset, ptr, stride);

					ptr += scanStride;
					srcOffset += stride;
				}
			}
		}
		finally
		{
			// Unlocking in finally keeps the bitmap usable even when a copy throws; resolution,
			// palette and profile are set only after the unlock.
			bitmap.UnlockBits(bitmapData);
		}

		bitmap.SetResolution((float)bitmapFrame.DpiX.GetOrDefaultDpi(), (float)bitmapFrame.DpiY.GetOrDefaultDpi());
		SetPalette(bitmap, bitmapFrame.Palette);
		SetColorProfile(bitmap, bitmapFrame.ColorProfile);

		this.Bitmap = bitmap;

		return true;
	}

	public void Dispose() => this.Bitmap?.Dispose();

	/// <summary>
	/// Acts only on indexed GDI+ formats. A given palette sets HasAlpha when any entry's alpha is
	/// not 255. Without one, a gray ramp of 2^bits entries is built. Example: 4 bits gives 16
	/// entries with step 255/15 = 17, so 0, 17, … 255. Entries past the palette are cleared to the
	/// default Color.
	/// </summary>
	private static void SetPalette(Bitmap bitmap, D.Drawing.Color[] palette)
	{
		if ((bitmap.PixelFormat & System.Drawing.Imaging.PixelFormat.Indexed) != 0)
		{
			var paletteColors = palette != null ? Array.ConvertAll(palette, c => (System.Drawing.Color)c) : null;
			var paletteFlags = default(PaletteFlags);

			ColorPalette bitmapPalette;
			if (paletteColors != null)
			{
				if (paletteColors.Any(c => c.A != 255))
					paletteFlags |= PaletteFlags.HasAlpha;
			}
			else
			{
				// Set grayscale.
				int pixelFormatSize = 1 << GetPixelFormatSize(bitmap.PixelFormat);
				var step = 255 / (pixelFormatSize - 1);
				paletteColors = Enumerable.Range(0, pixelFormatSize)
					.Select(i => (byte)(i * step))
					.Select(i => System.Drawing.Color.FromArgb(i, i, i))
					.ToArray();

				paletteFlags |= PaletteFlags.GrayScale;
			}

			// Bitmap.Palette returns a copy, so the edited copy is assigned back at the end.
			bitmapPalette = bitmap.Palette;

			// Set palette.
			for (int index = 0; index < paletteColors.Length; index++)
				bitmapPalette.Entries[index] = paletteColors[index];

			for (int index = paletteColors.Length; index < bitmapPalette.Entries.Length; index++)
				bitmapPalette.Entries[index] = default(System.Drawing.Color);

			// Because setting of Entries doesn't set flags automatically, this has to be set explicitly.
			if (bitmapPalette.Flags != (int)paletteFlags)
			{
				string flagsFieldName = "_flags";
				// If the private field is not found, the flags are left unchanged.
				FieldInfo flagsField = typeof(ColorPalette).GetField(flagsFieldName, BindingFlags.Instance | BindingFlags.NonPublic);
				if (flagsField != null)
					flagsField.SetValue(bitmapPalette, (int)paletteFlags);
			}

			bitmap.Palette = bitmapPalette;
		}
	}

	private static void SetColorProfile(Bitmap bitmap, byte[] colorProfile)
	{
		if (colorProfile != null)
		{
			try
			{
				// PropertyItem has no public constructor, so an uninitialized instance is created
				// and filled in.
				var propertyItem = (PropertyItem)FormatterServices.GetUninitializedObject(typeof(PropertyItem));
				propertyItem.Id = 34675; // Id for ICC profile.
				propertyItem.Len = colorProfile.Length;
				propertyItem.Type = 1; // 1 = byte array.
				propertyItem.Value = colorProfile;

				bitmap.SetPropertyItem(propertyItem);
			}
			catch
			{
				// The color profile is optional, so a failure to set it is ignored.
			}
		}
	}
}
