/*
 * Quantizes each input byte by dividing it by maxValue, rounding and masking it to bitsPerIndex
 * bits, then packs the results most-significant-bit first into data. A byte is written each time
 * shift reaches exactly 0, so widths that divide 8 keep the output byte-aligned.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace GemBox.Presentation
{
	internal static class BitDepthPacker
	{
		public static void QuantizeAndPack(ReadOnlySpan<byte> indexes, Span<byte> data, int bitsPerIndex, float maxValue)
		{
			ref var indexesRef = ref MemoryMarshal.GetReference(indexes);
			ref var dataRef = ref MemoryMarshal.GetReference(data);

			int shift = 8 - bitsPerIndex;
			byte mask = (byte)(255 >> shift);
			var nextShift = (byte)shift;

			int bitIndex = 0;
			int dataIndex = 0;

			for (int i = 0; i < indexes.Length; i++)
			{
				int index = (int)MathF.Round(Unsafe.Add(ref indexesRef, i) / maxValue) & mask;

				bitIndex |= index << shift;
				if (shift == 0)
				{
					shift = nextShift;

					Unsafe.Add(ref dataRef, dataIndex) = (byte)bitIndex;
					dataIndex++;

					bitIndex = 0;
				}
				else
				{
					shift -= bitsPerIndex;
				}
			}

			// A shift still below nextShift means a partial byte is pending. For example, with 2
			// bits per value, five values leave shift at 4, so the fifth value goes out alone in
			// the top bits of a last byte.
			if (shift != nextShift)
			{
				Unsafe.Add(ref dataRef, dataIndex) = (byte)bitIndex;
			}
		}
	}
}
