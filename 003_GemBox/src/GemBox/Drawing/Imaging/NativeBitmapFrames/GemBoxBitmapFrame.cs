/*
 * Keeps a frame's pixels in a managed pooled array instead of a platform bitmap. The static map
 * keeps most formats as they are. It widens BlackWhite and the low-bit gray formats to Gray8,
 * expands the indexed formats to Bgra32, and attaches converters for the premultiplied and Cmyk32
 * formats. TryLoadNativeBitmap stores a copy of the converted pixels. Dispose returns that array
 * to the frame's pool.
 */
namespace GemBox.Drawing.Imaging.NativeBitmapFrames;

using System;
using System.Buffers;

internal sealed class GemBoxBitmapFrame : NativeBitmapFrame<BitmapPixelFormat>, IDisposable
{
	private static readonly BitmapPixelFormatMap<BitmapPixelFormat, BitmapPixelFormat> pixelFormatMap =
		new BitmapPixelFormatMap<BitmapPixelFormat, BitmapPixelFormat>
		{
			{
				BitmapPixelFormat.BlackWhite, BitmapPixelFormat.Gray8,
				BitmapPixelFormatConverter.BlackWhiteToGray8
			},
			{
				BitmapPixelFormat.Gray2, BitmapPixelFormat.Gray8,
				BitmapPixelFormatConverter.Gray2ToGray8
			},
			{
				BitmapPixelFormat.Gray4, BitmapPixelFormat.Gray8,
				BitmapPixelFormatConverter.Gray4ToGray8
			},
			{ BitmapPixelFormat.Gray8, BitmapPixelFormat.Gray8 },
			{ BitmapPixelFormat.Gray16, BitmapPixelFormat.Gray16 },
			{
				BitmapPixelFormat.Indexed1, BitmapPixelFormat.Bgra32,
				BitmapPixelFormatConverter.Indexed1ToBgra32
			},
			{
				BitmapPixelFormat.Indexed2, BitmapPixelFormat.Bgra32,
				BitmapPixelFormatConverter.Indexed2ToBgra32
			},
			{
				BitmapPixelFormat.Indexed4, BitmapPixelFormat.Bgra32,
				BitmapPixelFormatConverter.Indexed4ToBgra32
			},
			{
				BitmapPixelFormat.Indexed8, BitmapPixelFormat.Bgra32,
				BitmapPixelFormatConverter.Indexed8ToBgra32
			},
			{ BitmapPixelFormat.Rgb24, BitmapPixelFormat.Rgb24 },
			{ BitmapPixelFormat.Bgra32, BitmapPixelFormat.Bgra32 },
			{
				BitmapPixelFormat.Pbgra32, BitmapPixelFormat.Pbgra32,
				BitmapPixelFormatConverter.Pbgra32ToBgra32
			},
			{ BitmapPixelFormat.Rgb48, BitmapPixelFormat.Rgb48 },
			{ BitmapPixelFormat.Rgba64, BitmapPixelFormat.Rgba64 }, 
			{
				BitmapPixelFormat.Prgba64, BitmapPixelFormat.Prgba64,
				BitmapPixelFormatConverter.Prgba64ToRgba64
			},
			{
				BitmapPixelFormat.Cmyk32, BitmapPixelFormat.Cmyk32,
				BitmapPixelFormatConverter.Compose(
					BitmapPixelFormatConverter.Cmyk32ToRgb32,
					BitmapPixelFormatConverter.Rb32Swap)
			},
		};

	/// <summary>
	/// Guards Dispose so the same array is never returned to the pool twice, which would let two
	/// renters share it.
	/// </summary>
	private bool disposed;

	#region Constructors

	public GemBoxBitmapFrame() { }

	#endregion

	#region Properties

	protected override BitmapPixelFormatMap<BitmapPixelFormat, BitmapPixelFormat> PixelFormatMap => pixelFormatMap;

	public override int Width => Data.Width;

	public override int Height => Data.Height;

	public BitmapData Data { get; set; }

	#endregion

	#region BitmapData class

	internal class BitmapData
	{
		#region Properties

		public int Width { get; set; }

		public int Height { get; set; }

		public ArraySegment<byte> Pixels { get; set; }

		public BitmapPixelFormat PixelFormat { get; set; }

		#endregion
	}

	#endregion

	/// <summary>
	/// Clones the stored pixels into an array sized to the larger of their count and minimumSize.
	/// Example: 100 stored bytes with a minimum of 400 give a 400-byte result.
	/// </summary>
	protected override IResizeableArray<byte> GetNativePixelData(ArrayPool<byte> arrayPool, int minimumSize) =>
		ResizeableArray<byte>.Create(this.Data.Pixels, arrayPool, false).Clone(Math.Max(this.Data.Pixels.Count, minimumSize));

	protected override bool TryLoadNativeBitmap(D.Drawing.Imaging.BitmapFrame bitmapFrame, ArraySegment<byte> pixels, int bytes)
	{
		this.Data = new BitmapData
		{
			Height = bitmapFrame.Height,
			Width = bitmapFrame.Width,
			Pixels = ResizeableArray<byte>.Create(pixels, this.ArrayPool, false).Clone().Value,
			PixelFormat = this.BitmapPixelFormatAdjusted.AdjustingConverter != null && this.BitmapPixelFormatAdjusted.AdjustingConverter.ResultBitmapPixelFormat != default(BitmapPixelFormat) ?
				this.BitmapPixelFormatAdjusted.AdjustingConverter.ResultBitmapPixelFormat :
				this.PixelFormat
		};

		return true;
	}
	
	public void Dispose()
	{
		if (this.disposed)
			return;

		this.disposed = true;
		// Assumes Data was set by TryLoadNativeBitmap; its array goes back to the same pool it was
		// cloned with.
		this.ArrayPool.Return(this.Data.Pixels.Array);
	}
}
