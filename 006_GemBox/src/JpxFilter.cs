/*
 * Provides a read-only JPXDecode filter that turns JPEG 2000 data into packed 8-bit samples. For
 * reading, it wraps the source in a seekable stream together with a JpxDecodeFilter step, and it
 * refuses writing. ConvertComponentsToBytes reads a Palette of integer samples and per-component
 * scales and converts them. JpxDecodeFilter rents the output buffer from the shared pool, writes
 * the bytes out and then returns the buffer.
 */
using System;
using System.Buffers;
using System.IO;
using System.Numerics;
internal sealed class JpxFilter : FilterBase
{
	internal JpxFilter(DocumentContext context, int number) : base(context, number)
	{
	}
	public override FilterName FilterType
	{
		get
		{
			return FilterName.JPXDecode;
		}
	}
	internal override Stream CreateDecodeStream(FileAccessMode mode, Stream stream, DecodeContext2 decodeContext)
	{
		Stream result;
		switch (mode)
		{
		case FileAccessMode.Read:
			result = new FilterBase.DecodeStream(StreamExtensions3.AsSeekable(stream), new JpxFilter.JpxDecodeFilter());
			break;
		case FileAccessMode.Write:
			// Write mode throws, and any mode other than Read or Write yields null instead of an
			// exception.
			throw base.CreateModeNotSupportedException(mode);
		default:
			result = null;
			break;
		}
		return result;
	}
	internal override bool SupportsMode(FileAccessMode mode)
	{
		return mode == FileAccessMode.Read;
	}
	/// <summary>
	/// Scales every integer sample by its component's factor and rounds. Adding 0.5 before the byte
	/// cast rounds half up, so scale 0.5 and sample 201 give 100.5 + 0.5 = 101. The output holds
	/// one byte per component per pixel. A rented array may be longer than that, so only the count
	/// of the returned segment is meaningful.
	/// </summary>
	internal static ArraySegment<byte> ConvertComponentsToBytes(Stream stream, ArrayPool<byte> pondHandle)
	{
		Palette palette = JpxReader.Read(stream, null);
		int bytesPerPixel = palette.GetDepth();
		int num = palette.GetWidth() * palette.GetHeight();
		int num2 = bytesPerPixel * num;
		int[] array = palette.GetData();
		double[] array2 = palette.GetScales();
		byte[] array3;
		// Without a pool a new array of exactly num2 bytes is allocated; with a pool the rented
		// array is at least that long.
		if (pondHandle == null)
		{
			array3 = new byte[num2];
		}
		else
		{
			array3 = pondHandle.Rent(num2);
		}
		byte[] array4 = array3;
		int i;
		int num5;
		double num4;
		switch (bytesPerPixel)
		{
		case 1:
			num4 = array2[0];
			for (i = 0; i < num; i++)
			{
				array4[i] = (byte)(num4 * (double)array[i] + 0.5);
			}
			break;
		// With three components, each pixel's components are written in reverse order, each with
		// its own scale, so samples (a, b, c) become bytes (c, b, a).
		case 3:
		{
			double num6 = array2[2];
			double num7 = array2[1];
			double num8 = array2[0];
			num5 = 0;
			i = 0;
			while (num5 < num)
			{
				array4[i] = (byte)(num6 * (double)array[i + 2] + 0.5);
				array4[i + 1] = (byte)(num7 * (double)array[i + 1] + 0.5);
				array4[i + 2] = (byte)(num8 * (double)array[i] + 0.5);
				num5++;
				i += 3;
			}
			break;
		}
		// Four components are reversed the same way, so (a, b, c, d) becomes (d, c, b, a).
		case 4:
		{
			double num9 = array2[3];
			double num10 = array2[2];
			double num11 = array2[1];
			double num12 = array2[0];
			int num13 = 0;
			num5 = 0;
			while (num13 < num)
			{
				array4[num5] = (byte)(num9 * (double)array[num5 + 3] + 0.5);
				array4[num5 + 1] = (byte)(num10 * (double)array[num5 + 2] + 0.5);
				array4[num5 + 2] = (byte)(num11 * (double)array[num5 + 1] + 0.5);
				array4[num5 + 3] = (byte)(num12 * (double)array[num5] + 0.5);
				num13++;
				num5 += 4;
			}
			break;
		}
		// Any other component count keeps component order and uses scale k for component k of
		// every pixel.
		default:
		{
			int num14 = 0;
			i = 0;
			while (num14 < num)
			{
				int num16 = 0;
				while (num16 < bytesPerPixel)
				{
					array4[i] = (byte)(array2[num16] * (double)array[i] + 0.5);
					num16++;
					i++;
				}
				num14++;
			}
			break;
		}
		}
		return new ArraySegment<byte>(array4, 0, num2);
	}
	private sealed class JpxDecodeFilter : FilterBase.DecodeParameters
	{
		public JpxDecodeFilter()
		{
		}
		/// <summary>
		/// The finally block returns the rented buffer even when decoding or writing throws. The
		/// null check covers a failure that happens before the segment is assigned.
		/// </summary>
		public void DecodeStreams(Stream input, Stream output)
		{
			ArraySegment<byte> array = default(ArraySegment<byte>);
			ArrayPool<byte> shared = ArrayPool<byte>.Shared;
			try
			{
				array = JpxFilter.ConvertComponentsToBytes(input, shared);
				BigEndianReader2.WriteBytes(output, array);
			}
			finally
			{
				bool flag = array.Array != null;
				if (flag)
				{
					shared.Return(array.Array, false);
				}
			}
		}
	}
}
