/*
 * Writes image pixel data to a stream at a chosen bit depth. The constructor takes the depth, a
 * flag and a context type from the options. WritePixels switches on the depth to a per-depth
 * writer: the 1-, 4- and 8-bit writers receive the whole image, and the higher depths receive its
 * pixel buffer.
 */
using System;
using System.Collections.Generic;
using System.Buffers;
using System.Buffers.Binary;
using System.Runtime.InteropServices;
using System.IO;

internal sealed partial class PixelDataWriter
	: kpt
{
	public PixelDataWriter(IOptionalValue a, MemoryAllocator b) 
	{
		this.allocator = b;
		this.bitDepth = a.GetValue();
		this.optionFlag = a.HasValue();
		this.contextType = a.GetOwner() ?? bvk.advi();
	}
	private void WritePixels<TPixel>(Stream a, PixelImage<TPixel> b) where TPixel : unmanaged, IPixel<TPixel>
	{
		PixelBuffer2<TPixel> dejs = b.dejs;
		BitDepth? valueType = this.bitDepth;
		// With no depth set, or a depth outside the listed cases, nothing is written.
		if (valueType != null) 
		{
			switch (valueType.GetValueOrDefault()) 
			{
			case BitDepth.Pixel1:
				this.btqi(a, b);
				return;
			case BitDepth.Pixel4:
				this.btqh(a, b);
				return;
			case BitDepth.Pixel8:
				this.btqe(a, b);
				return;
			case BitDepth.Pixel16:
				this.btqd(a, dejs);
				return;
			case BitDepth.Pixel24:
				this.btqc(a, dejs);
				return;
			case BitDepth.Pixel32:
				this.btqb(a, dejs);
				return;
			}
		}
	}
	private IMemoryOwner<byte> RentRowBuffer(int a, int b) 
	{
		return iad.brqi(this.allocator, a, b, this.padding);
	}
	private void WriteGrayscale8<TPixel>(Stream a, PixelImage<TPixel> b, Span<byte> c) where TPixel : unmanaged, IPixel<TPixel>
	{
		int i;
		// Fills a 256-entry palette of 4 bytes each (gray, gray, gray, 0), so c needs at least
		// 1024 bytes. All of c is then written.
		for (i = 0; i <= 255; i++)
		{
			int num = i * 4;
			byte b2 = (byte)i;
			c[num] = b2;
			c[num + 1] = b2;
			c[num + 2] = b2;
			c[num + 3] = 0;
		}
		StreamHelper.aqeo(a, c);
		PixelBuffer2<TPixel> dejs = b.dejs;
		// Rows are written from the last row to the first, each followed by padding zero bytes.
		for (i = b.bruq() - 1; i >= 0; i--)
		{
			ReadOnlySpan<byte> buffer = MemoryMarshal.AsBytes<TPixel>(dejs.cfkg(i));
			StreamHelper.aqeo(a, buffer);
			for (int j = 0; j < this.padding; j++)
			{
				a.WriteByte(0);
			}
		}
	}
	private void WriteRow32<TPixel>(Stream a, ReadOnlySpan<TPixel> b, Span<byte> c) where TPixel : unmanaged, IPixel<TPixel>
	{
		int num = b.Length * 4;
		gzr<TPixel>.deez.__n30ba33990dc085a64f64155d(this.configuration, b, MemoryMarshal.Cast<byte, fgk>(c.Slice(0, num)));
		Span<uint> span = MemoryMarshal.Cast<byte, uint>(c);
		for (int i = 0; i < span.Length; i++)
		{
			// Clears the top 8 bits of each 32-bit word, which on little-endian hardware is the
			// fourth byte of each group.
			span[i] &= 16777215u;
		}
		StreamHelper.aqeo(a, c);
	}
	private static void WritePackedBits(Stream a, int b, int c, ReadOnlySpan<byte> d) 
	{
		int num = 7;
		byte b2 = 0;
		for (int i = b; i < c; i++)
		{
			// Packs the lowest bit of each byte in d[b..c) into one byte, starting at the high
			// bit. For example, {1, 0, 1} gives 1010_0000, which is 160.
			b2 = (byte)(b2 | (byte)((d[i] & 1) << num));
			num--;
		}
		a.WriteByte(b2);
	}
	private int padding;
	private readonly MemoryAllocator allocator;
	private Configuration configuration;
	private BitDepth? bitDepth;
	private readonly bool optionFlag;
	private readonly ContextType contextType;
}
