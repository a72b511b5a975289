/*
 * Packs bits into a long array, 64 per word. Bit i lives in word i >> 6 at position i mod 64, and
 * every accessor finds it that way. CopyRange ORs bits in from another set by rotating whole
 * source words.
 */
#pragma warning disable MA0048

/// <summary>
/// Stores a large number of bits compactly inside a long array,
/// for use as a compact boolean array.
/// </summary>
internal sealed class BitSet
{
	public long[] words;
	public long length;

	public BitSet(long size)
	{
		this.length = size;
		// The word count rounds up, so a size of 130 gives 3 words, the last holding only 2 bits.
		var wordCount = size / 64;
		if (size % 64 != 0)
			wordCount++;
		this.words = new long[wordCount];
	}

	public static int WordShift = 6; // log2 of bitsPerWord;

	public static int WordMask = (int)(ulong.MaxValue >> (64 - WordShift)); // modulusMask - as "x % 2^n == x & (2^n - 1)" for x,n > 0

	public long GetLength()
	{
		return this.length;
	}

	public void SetAll(bool b)
	{
		if (b == true)
		{
			for (long i = 0; i < words.Length; i++)
				words[i] = -1; // (~0)
		}
		else
		{
			for (long i = 0; i < words.Length; i++)
				words[i] = 0;
		}
	}

	public void SetRange(long startIndex, long endIndex, bool value)
	{
		if (value == true)
		{
			for (var i = startIndex; i < endIndex; i++)
				this.SetBit(i);
		}
		else
		{
			for (var i = startIndex; i < endIndex; i++)
				this.ClearBit(i);
		}
	}

	public void CopyRange(long destStart, BitSet srcSet, long srcStart, long length)
	{
		// Rotating the source word left by shift moves source bit p to bit (p + shift) mod 64,
		// where it belongs in the destination. A shift of 0 leaves the word unchanged because both
		// shift counts wrap to 0.
		var shift = destStart - srcStart;
		var srcRotated = srcSet.words[srcStart >> WordShift];
		srcRotated = (srcRotated << (int)shift) | (long)((ulong)srcRotated >> (64 - (int)shift));

		// When the range fits inside one source word, one rotated word serves every bit. Otherwise
		// a fresh word is loaded and rotated each time srcStart reaches a 64-bit boundary.
		if ((srcStart & WordMask) + length <= 64)
		{
			srcStart += shift;

			for (long i = 0; i < length; i++)
			{
				words[destStart >> WordShift] |= srcRotated & (1L << (int)(srcStart));
				srcStart++;
				destStart++;
			}
		}
		else
		{
			for (long i = 0; i < length; i++)
			{
				if ((srcStart & WordMask) == 0)
				{
					srcRotated = srcSet.words[srcStart >> WordShift];
					srcRotated = (srcRotated << (int)(shift)) | (long)((ulong)srcRotated >> (64 - (int)shift));
				}

				words[destStart >> WordShift] |= (srcRotated & (1L << (int)(srcStart + shift)));
				srcStart++;
				destStart++;
			}
		}
	}

	public void SetBit(long index, bool value)
	{
		if (value == true)
			this.SetBit(index);
		else
			this.ClearBit(index);
	}

	public void SetBit(long bitParam)
	{
		var shiftParam = bitParam >> WordShift;
		// For a long, C# uses only the low 6 bits of the shift count, so 1L << bitParam picks bit
		// bitParam mod 64; index 70 sets bit 6 of word 1.
		words[shiftParam] |= (1L << (int)bitParam);
	}

	public void ClearBit(long bitParam)
	{
		var shiftParam = bitParam >> WordShift;
		words[shiftParam] &= ~(1L << (int)bitParam);
	}

	public bool GetBit(long bit)
	{
		var shiftParam = bit >> WordShift;
		return (words[shiftParam] & (1L << (int)bit)) != 0L;
	}
}
