/*
 * Packs a fixed number of boolean flags into 64-bit words, with flag i held in word i / 64 at
 * position i % 64. Single-bit calls find the word with a right shift by RShift. They rely on C#
 * masking a long shift count to its low six bits, so no explicit modulo is needed.
 */
using System;

/// <summary>
/// Represents an efficient <see cref="Boolean"/> collection class.
/// </summary>
internal sealed class BitSet
{
	public long[] regions;
	public long size;

	public BitSet(long size)
	{
		this.size = size;
		// Rounds up: size 130 gives 2 whole words plus 1 word for the remaining 2 bits, so 3
		// words.
		var regionCount = size / 64;

		if (size % 64 != 0)
			regionCount++;

		regions = new long[regionCount];
	}

	public long GetLength()
	{
		return size;
	}

	public void SetAll(bool value)
	{
		if (value)
		{
			for (long i = 0; i < regions.Length; i++)
			{
				// -1 sets all 64 bits, including any bits past size in the last word.
				regions[i] = -1;
			}
		}
		else
		{
			for (long i = 0; i < regions.Length; i++)
			{
				regions[i] = 0;
			}
		}
	}

	public void SetRange(long start, long end, bool value)
	{
		if (value)
		{
			// The range is half-open: start is included and end is not.
			for (long i = start; i < end; i++)
			{
				SetBit(i);
			}
		}
		else
		{
			for (long i = start; i < end; i++)
			{
				ClearBit(i);
			}
		}
	}

	public static int RShift = 6;
	/// <summary>
	/// Shifting ulong.MaxValue right by 58 leaves the low six bits, so LongMod is 63, the mask for
	/// a bit's position inside its word.
	/// </summary>
	public static int LongMod = (int)(ulong.MaxValue >> 64 - RShift);

	public void CopyBits(long indexIn, BitSet arrayList, long start, long length)
	{
		var change = indexIn - start;
		var nextElem = arrayList.regions[start >> RShift];
		// Rotates the source word left by the offset so the bit at source position start lands on
		// position indexIn within a word. Bits are only ORed in, so target bits that are already
		// set stay set.
		nextElem = nextElem << (int)change | (long)((ulong)nextElem >> 64 - (int)change);

		if (((start & LongMod) + length) <= 64)
		{
			start += change;
			for (long i = 0; i < length; i++)
			{
				regions[indexIn >> RShift] |= nextElem & (1L << (int)start);
				start++;
				indexIn++;
			}
		}
		else
		{
			for (long i = 0; i < length; i++)
			{
				// On the slow path a new source word is loaded and rotated each time start reaches
				// a word boundary.
				if ((start & LongMod) == 0L)
				{
					nextElem = arrayList.regions[start >> RShift];
					nextElem = nextElem << (int)change | (long)((ulong)nextElem >> 64 - (int)change);
				}
				regions[indexIn >> RShift] |= nextElem & (1L << (int)(start + change));
				start++;
				indexIn++;
			}
		}
	}

	public void SetBitValue(long index, bool value)
	{
		if (value)
			SetBit(index);
		else
			ClearBit(index);
	}

	public void SetBit(long index)
	{
		long segment = index >> RShift;
		// For index 70 the segment is 1 and the shift uses 70 & 63 = 6, so bit 6 of word 1 is set.
		regions[segment] |= (1L << (int)index);
	}

	public void ClearBit(long index)
	{
		long segment = index >> RShift;
		regions[segment] &= ~(1L << (int)index);
	}

	public bool GetBit(long index)
	{
		long segment = index >> RShift;
		return (regions[segment] & (1L << (int)index)) != 0;
	}
}
