/*
 * Samples image rows into Vector4 spans for tile processing, mirroring coordinates that fall
 * outside the image. It also updates bin counters from those rows. The constructor checks the bit
 * pixel count range before storing it. Rows fully inside the image take a bulk conversion path,
 * while rows crossing an edge are converted pixel by pixel. FillContext and RangeInfo only hold
 * values passed to their constructors.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;

internal sealed class TileSampler<T> : TileProcessorBase<T> where T : unmanaged, IPixel<T>
{
	private readonly Int32 _bitPixelCount;

	public TileSampler(RenderState pixelFormat, Int32 fileByteCount, Boolean isBigEndian, Int32 pixelRowPadding, Int32 bitPixelCount, PixelInfo<T> imageDataModel, ImageInfo colorimetricManager)
		: base(pixelFormat, fileByteCount, isBigEndian, pixelRowPadding, imageDataModel, colorimetricManager)
	{
		// Bit pixel count must lie from 2 to 100 inclusive.
		CodecSettings.IsGreaterThanOrEquals(bitPixelCount, 2, StringLookup.GetString(-1295016125));
		CodecSettings.IsLessThanOrEquals(bitPixelCount, 100, StringLookup.GetString(-1295016125));
		_bitPixelCount = bitPixelCount;
	}

	private Int32 GetBitPixelCount()
	{
		return _bitPixelCount;
	}

	private void ReadPixelRow(ImageSource<T> image, Span<Vector4> imageRow, Int32 x, Int32 y, Int32 width, RenderState pixelFormat)
	{
		// Rows past the bottom edge are mirrored back; with height 10, y = 11 gives diff 1 and row
		// 8.
		if (y < 0) y = IndexHelper.Reflect(y);
		else if (y >= image.GetHeight())
		{
			Int32 diff = y - image.GetHeight();
			y = image.GetHeight() - diff - 1;
		}

		// When x is negative, every column index in the span, in-range ones included, goes through
		// Reflect.
		if (x < 0)
		{
			imageRow.Clear();

			Int32 i = 0;

			for (Int32 j = x; j < x + width; j++)
			{
				ref Vector4 imageRowPixel = ref imageRow[i];
				T imagePixel = image[IndexHelper.Reflect(j), y];

				imageRowPixel = imagePixel.ToVector4();
				i++;
			}
		}
		else if (x + width > image.GetWidth())
		{
			imageRow.Clear();

			Int32 i = 0;

			for (Int32 j = x; j < x + width; j++)
			{
				if (j >= image.GetWidth())
				{
					// Columns past the right edge mirror like rows; with width 10, column 10 maps
					// to 9 and column 12 to 7.
					Int32 diff = j - image.GetWidth();

					ref Vector4 imageRowPixel = ref imageRow[i];
					T imagePixel = image[image.GetWidth() - diff - 1, y];

					imageRowPixel = imagePixel.ToVector4();
				}
				else
				{
					ref Vector4 imageRowPixel = ref imageRow[i];
					T imagePixel = image[j, y];

					imageRowPixel = imagePixel.ToVector4();
				}

				i++;
			}
		}
		else ReadPixelRowInternal(image.DataModel, imageRow, x, y, width, pixelFormat);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private void ReadPixelRowInternal(ImageBuffer<T> imageDataArea, Span<Vector4> imageRow, Int32 x, Int32 y, Int32 width, RenderState pixelFormat)
	{
		// The caller must keep x to x + width within the row, because only this path slices the
		// buffer directly.
		ReadOnlySpan<T> imageDataAreaRow = imageDataArea.GetArea(y).Slice(x, width);

		// The conversion honors the render state passed in, which the edge paths do not use.
		ComparerBase<T>.Instance.ReadPixels(pixelFormat, imageDataAreaRow, imageRow);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private unsafe void IncrementArray(ref Vector4 pixelRow, ref Int32 table, Int32 mask, Int32 count)
	{
		for (nint currentValue = 0; currentValue < count; currentValue += 1)
		{
			Int32 bitValue = BinIndexer.GetBinIndex(ref Unsafe.Add(ref pixelRow, currentValue), mask);
			ref Int32 pixelTable = ref Unsafe.Add(ref table, bitValue);

			pixelTable++;
		}
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private void DecrementArray(ref Vector4 pixelRow, ref Int32 table, Int32 mask, Int32 count)
	{
		for (Int32 i = 0; i < count; i++)
		{
			Int32 bitValue = BinIndexer.GetBinIndex(ref Unsafe.Add(ref pixelRow, i), mask);
			ref Int32 pixelTable = ref Unsafe.Add(ref table, bitValue);

			pixelTable--;
		}
	}

	/// <summary>
	/// Bundles the arguments of a fill step into one immutable value.
	/// </summary>
	private readonly struct FillContext
	{
		private readonly RenderState _pixelFormat;
		private readonly TileSampler<T> _sampler;
		private readonly ImageSource<T> _image;
		private readonly TileRegion _region;
		private readonly ImageBuffer<T> _target;
		private readonly RangeInfo _range;
		private readonly Int32 _start;
		private readonly Int32 _count;
		private readonly Boolean _flag;

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public FillContext(RenderState pixelFormat, TileSampler<T> sampler, ImageSource<T> image, TileRegion region, ImageBuffer<T> target, RangeInfo range, Int32 start, Int32 count, Boolean flag)
		{
			_pixelFormat = pixelFormat;
			_sampler = sampler;
			_image = image;
			_region = region;
			_target = target;
			_range = range;
			_start = start;
			_count = count;
			_flag = flag;
		}
	}

	/// <summary>
	/// Holds five integers, each returned unchanged by the getter of the same name.
	/// </summary>
	private sealed class RangeInfo
	{
		private readonly Int32 _first;
		private readonly Int32 _second;
		private readonly Int32 _fifth;
		private readonly Int32 _third;
		private readonly Int32 _fourth;

		public RangeInfo(Int32 first, Int32 second, Int32 third, Int32 fourth, Int32 fifth)
		{
			_first = first;
			_second = second;
			_third = third;
			_fourth = fourth;
			_fifth = fifth;
		}

		public Int32 GetFirstValue()
		{
			return _first;
		}

		public Int32 GetSecondValue()
		{
			return _second;
		}

		public Int32 GetFifthValue()
		{
			return _fifth;
		}

		public Int32 GetThirdValue()
		{
			return _third;
		}

		public Int32 GetFourthValue()
		{
			return _fourth;
		}
	}
}
