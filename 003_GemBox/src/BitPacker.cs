/*
 * Quantizes each source byte by dividing it by coef and rounding, then packs the low bitsPerPixel
 * bits of each result into dest, filling each byte from its most significant bits down.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal static class BitPacker
{
	public static void QuantizeToBits(ReadOnlySpan<byte> source, Span<byte> dest, int bitsPerPixel, float coef)
	{
		ref byte data = ref MemoryMarshal.GetReference(source);
		ref byte data2 = ref MemoryMarshal.GetReference(dest);
		int num = 8 - bitsPerPixel;
		byte b = (byte)(255 >> num);
		byte b2 = (byte)num;
		int num2 = 0;
		int num3 = 0;
		for (int i = 0; i < source.Length; i++)
		{
			float num4 = MathF.Round(Unsafe.Add(ref data, i) / coef);
			int num5 = (int)num4 & b;
			num2 |= num5 << num;
			if (num == 0)
			{
				num = b2;
				Unsafe.Add(ref data2, num3) = (byte)num2;
				num3++;
				num2 = 0;
			}
			else
			{
				num -= bitsPerPixel;
			}
		}
		// A shift that differs from its start value means a partly filled last byte is still
		// pending; its unused low bits stay zero.
		if (num != b2)
		{
			Unsafe.Add(ref data2, num3) = (byte)num2;
		}
	}
}
