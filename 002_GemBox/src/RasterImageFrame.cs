/*
 * Describes one decoded raster frame through abstract accessors for size, resolution, pixel
 * format, palette, raw data and colour profile, plus a ReadPixels call that lends pixel bytes to a
 * callback. Create, WithTransform and Resized all produce the pooled subclass. That subclass
 * stores these values and owns an optional pixel buffer, which its Dispose releases. WithTransform
 * decodes into a buffer rented through ImageExtensions5, while Resized only wraps a supplied
 * buffer under new dimensions. Both keep the palette only for palettized target formats, and keep
 * the raw data only when the colour space stays the same.
 */
using System;
using System.Buffers;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;
using GemBox.Drawing;
using GemBox.Drawing.Imaging;

internal abstract class RasterImageFrame
{
	public abstract ImageDecoder3 GetColorTable();

	public abstract int GetPixelWidth();

	public abstract int GetPixelHeight();

	public abstract double GetHorizontalDpi();

	public abstract double GetVerticalDpi();

	public abstract PixelFormat3 GetPixelFormat();

	public abstract Brush4[] GetPaints();

	public abstract byte[] GetRawData();

	public abstract ResourceHolder2 ColorProfile { get; }

	/// <summary>
	/// The segment handed to action is valid only during the call; the pooled implementation may
	/// pass a rented array that goes back to the pool as soon as action returns.
	/// </summary>
	public abstract void ReadPixels(Action<ArraySegment<byte>> action, PixelFormat3 format = PixelFormat3.Default, PixelConverter2 alphaFilter = null, DecodeOptions bounds = default(DecodeOptions), ArrayPool<byte> pool = null);

	protected RasterImageFrame()
	{
	}

	/// <summary>
	/// Nothing is copied or validated; the new frame takes ownership of bufferOwner and disposes
	/// it, alpha becomes its raw data and acceleration its colour profile.
	/// </summary>
	public static RasterImageFrame Create(int width, int height, PixelFormat3 format, PixelBuffer<byte> bufferOwner, Brush4[] palette, byte[] alpha, double horizontalDpi, double verticalDpi, ResourceHolder2 acceleration = null)
	{
		return new RasterImageFrame.PooledRasterFrame(width, height, horizontalDpi, verticalDpi, format, palette, alpha, acceleration, bufferOwner);
	}

	public RasterImageFrame WithTransform(bool resolveColor = true, PixelFormat3 targetFormat = PixelFormat3.Default, PixelConverter2 alphaFilter = null, DecodeOptions bounds = default(DecodeOptions), ArrayPool<byte> pool = null)
	{
		PixelBuffer<byte> bitmapBufferOwner = null;
		// With resolveColor false no pixels are decoded and the new frame has no buffer, so its
		// ReadPixels works from a default segment.
		bool flag = resolveColor;
		if (flag)
		{
			bitmapBufferOwner = ImageExtensions5.RentDecodedBuffer(this, null, targetFormat, alphaFilter, bounds);
		}
		// The decode above already ran with the caller's format, possibly Default; only afterwards
		// is Default replaced by this frame's format for the new frame's metadata.
		bool flag2 = targetFormat == PixelFormat3.Default;
		if (flag2)
		{
			targetFormat = this.GetPixelFormat();
		}
		return RasterImageFrame.Create(this.GetPixelWidth(), this.GetPixelHeight(), targetFormat, bitmapBufferOwner, PixelFormatExtensions.IsPalettized(targetFormat) ? this.GetPaints() : null, (PixelFormatExtensions.GetColorSpace(targetFormat) == PixelFormatExtensions.GetColorSpace(this.GetPixelFormat())) ? this.GetRawData() : null, this.GetHorizontalDpi(), this.GetVerticalDpi(), this.ColorProfile);
	}

	/// <summary>
	/// No pixels are resampled here: the result only reports the new size and wraps buffer as
	/// given. Example: Resized(width: 200) on a 100×80 frame yields a 200×80 frame of the same
	/// format with no buffer.
	/// </summary>
	public RasterImageFrame Resized(int? width = null, int? height = null, PixelFormat3? format = null, PixelBuffer<byte> buffer = null)
	{
		PixelFormat3? requestedFormat = format;
		PixelFormat3 targetFormat;
		// A null or Default format falls back to this frame's own format.
		if (!(requestedFormat == PixelFormat3.Default) && requestedFormat != null)
		{
			targetFormat = requestedFormat.GetValueOrDefault();
		}
		else
		{
			targetFormat = this.GetPixelFormat();
		}
		int? num = width;
		int width2;
		if (num == null)
		{
			width2 = this.GetPixelWidth();
		}
		else
		{
			width2 = num.GetValueOrDefault();
		}
		num = height;
		int height2;
		if (num == null)
		{
			height2 = this.GetPixelHeight();
		}
		else
		{
			height2 = num.GetValueOrDefault();
		}
		return RasterImageFrame.Create(width2, height2, targetFormat, buffer, PixelFormatExtensions.IsPalettized(targetFormat) ? this.GetPaints() : null, (PixelFormatExtensions.GetColorSpace(targetFormat) == PixelFormatExtensions.GetColorSpace(this.GetPixelFormat())) ? this.GetRawData() : null, this.GetHorizontalDpi(), this.GetVerticalDpi(), this.ColorProfile);
	}

	public override string ToString()
	{
		// Invariant culture keeps the dpi values formatted the same everywhere; a missing palette,
		// raw data or profile becomes a null argument.
		return string.Format(NumberFormatInfo.InvariantInfo, ResourceStrings.ResolveString(1898295899), new object[]
		{
			this.GetPixelWidth(),
			this.GetPixelHeight(),
			this.GetPixelFormat(),
			this.GetPaints()?.Length,
			this.GetRawData()?.Length,
			this.GetHorizontalDpi(),
			this.GetVerticalDpi(),
			this.ColorProfile?.GetType().Name
		});
	}

	/// <summary>
	/// Immutable after construction; the only resource it holds is the pixel buffer, which Dispose
	/// releases.
	/// </summary>
	private sealed class PooledRasterFrame : RasterImageFrame, IDisposable
	{
		internal PooledRasterFrame(int width, int height, double horizontalDpi, double verticalDpi, PixelFormat3 format, Brush4[] palette, byte[] rawData, ResourceHolder2 colorProfile, PixelBuffer<byte> pixelBuffer)
		{
			this.width = width;
			this.height = height;
			this.horizontalDpi = horizontalDpi;
			this.verticalDpi = verticalDpi;
			this.format = format;
			this.palette = palette;
			this.rawData = rawData;
			this.colorProfile = colorProfile;
			this.pixelBuffer = pixelBuffer;
		}

		[SpecialName]
		public override ImageDecoder3 GetColorTable()
		{
			return null;
		}

		[SpecialName]
		public override int GetPixelWidth()
		{
			return this.width;
		}

		[SpecialName]
		public override int GetPixelHeight()
		{
			return this.height;
		}

		[SpecialName]
		public override double GetHorizontalDpi()
		{
			return this.horizontalDpi;
		}

		[SpecialName]
		public override double GetVerticalDpi()
		{
			return this.verticalDpi;
		}

		[SpecialName]
		public override PixelFormat3 GetPixelFormat()
		{
			return this.format;
		}

		[SpecialName]
		public override Brush4[] GetPaints()
		{
			return this.palette;
		}

		[SpecialName]
		public override byte[] GetRawData()
		{
			return this.rawData;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public override ResourceHolder2 ColorProfile
		{
			get
			{
				return this.colorProfile;
			}
		}

		public void Dispose()
		{
			// A frame created without a buffer has nothing to release.
			this.pixelBuffer?.Dispose();
		}

		public override void ReadPixels(Action<ArraySegment<byte>> callback, PixelFormat3 format = PixelFormat3.Default, PixelConverter2 alphaFilter = null, DecodeOptions bounds = default(DecodeOptions), ArrayPool<byte> pool = null)
		{
			// Without a buffer the source is a default segment whose Array is null, so no copy
			// happens below.
			ArraySegment<byte> source = (this.pixelBuffer != null) ? this.pixelBuffer.bqvr : default(ArraySegment<byte>);
			PixelConverter2 converter = PixelConverter2.muz(PixelConverter2.muy(this.GetPixelFormat(), format), alphaFilter);
			// When no converter results and bounds.vyf() is true, the stored bytes go to the
			// callback directly, with no renting or copying.
			bool flag = converter == null && bounds.vyf();
			if (flag)
			{
				callback(source);
			}
			else
			{
				// Palettized sources hand their palette to the converter, and the converter
				// returned is used from here on.
				bool flag2 = PixelFormatExtensions.IsPalettized(this.GetPixelFormat()) && converter != null;
				if (flag2)
				{
					converter = converter.__n59fb6538c1f843b443ffc971(this.GetPaints());
				}
				bool flag3 = pool == null;
				if (flag3)
				{
					pool = ArrayPool<byte>.Shared;
				}
				bool cropped = false;
				// When bounds.vyf() is true the bounds become the full frame, so the width and
				// height used below come from the frame itself.
				bool flag5 = bounds.vyf();
				if (flag5)
				{
					bounds = new DecodeOptions(0, 0, this.GetPixelWidth(), this.GetPixelHeight());
				}
				else
				{
					cropped = true;
				}
				// The rented array must hold both the copied source and the converter's output.
				// Uncropped example: source.Count 4000 and a converter needing 120 bytes per row
				// over 50 rows gives Max(4000, 6000) = 6000; the pool may return a longer array.
				int length = cropped ? (Math.Max(PixelFormatExtensions.ComputeStride(this.GetPixelFormat(), bounds.vxz()), (converter != null) ? converter.__nbbdf2a024dbae70bcabea48d(bounds.vxz()) : 0) * this.GetPixelHeight()) : (Math.Max(source.Count, ((converter != null) ? converter.__nbbdf2a024dbae70bcabea48d(bounds.vxz()) : 0) * bounds.vyb()));
				byte[] array = pool.Rent(length);
				try
				{
					bool flag6 = source.Array != null;
					if (flag6)
					{
						if (cropped)
						{
							// Cropped reads copy only the bounds region via BitmapCopier.ypj,
							// which is given the full source width and the bits per pixel.
							BitmapCopier.ypj(source.Array, source.Offset, array, 0, this.GetPixelWidth(), bounds, PixelFormatExtensions.GetBitsPerPixel(this.GetPixelFormat()));
						}
						else
						{
							Buffer.BlockCopy(source.Array, source.Offset, array, 0, source.Count);
						}
					}
					bool flag7 = converter != null;
					if (flag7)
					{
						// Conversion runs in place in the rented array over the bounds' width and
						// height.
						converter.__n95c783527dccd66863631b6b(array, 0, bounds.vxz(), bounds.vyb());
					}
					bool flag8 = format == PixelFormat3.Default;
					if (flag8)
					{
						format = this.GetPixelFormat();
					}
					// The segment length is the output format's stride for the bound width times
					// the bound height, often shorter than the rented array.
					callback(new ArraySegment<byte>(array, 0, PixelFormatExtensions.ComputeStride(format, bounds.vxz()) * bounds.vyb()));
				}
				finally
				{
					// Returned even when the callback throws, and without clearing, so the
					// callback must not keep the segment.
					pool.Return(array, false);
				}
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PixelBuffer<byte> pixelBuffer;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly int width;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly int height;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly double horizontalDpi;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly double verticalDpi;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PixelFormat3 format;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Brush4[] palette;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly byte[] rawData;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly ResourceHolder2 colorProfile;
	}
}
