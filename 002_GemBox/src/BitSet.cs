/*
 * Stores a fixed number of bits packed into 64-bit words, with single-bit, range, whole-set and
 * cross-set copy operations. Bit i lives in words[i >> 6] at position i mod 64, because C# masks a
 * 64-bit shift count to its low six bits. No method checks an index against length, only against
 * the array bounds, so an index past length but inside the last word is accepted.
 */
using System.Runtime.CompilerServices;

internal sealed class BitSet
{
    public long[] words;
    public long length;
    public static int wordShift = 6;

    /// <summary>
    /// Shifting all-ones right by 58 leaves 63, the mask for a bit's position within its word.
    /// </summary>
    public static int wordMask = (int)(ulong.MaxValue >> (64 - wordShift));

    public BitSet(long length)
    {
        this.length = length;
        // Rounds up: length 65 gives one full word plus one, so two words in total.
        long count = length / 64;
        if ((uint)(length % 64) != 0)
        {
            count++;
        }
        words = new long[count];
    }

    public long GetLength()
    {
        return length;
    }

    public void SetAll(bool value)
    {
        if (value)
        {
            for (long i = 0L; i < words.Length; i++)
            {
                words[i] = -1L;
            }
            return;
        }
        for (long j = 0L; j < words.Length; j++)
        {
            words[j] = 0L;
        }
    }

    public void SetRange(long start, long end, bool value)
    {
        if (value)
        {
            for (long i = start; i < end; i++)
            {
                SetBit(i);
            }
            return;
        }
        for (long j = start; j < end; j++)
        {
            ClearBit(j);
        }
    }

    /// <summary>
    /// ORs count bits from source into this set, and bits already set here stay set. The source
    /// word is rotated by the index difference so each bit lands at its target position. A new
    /// source word is loaded whenever sourceIndex reaches a word boundary.
    /// </summary>
    public void CopyFrom(long targetIndex, BitSet source, long sourceIndex, long count)
    {
        long shift = targetIndex - sourceIndex;
        ulong word = (ulong)source.words[sourceIndex >> wordShift];
        word = (word << (int)shift) | (word >> 64 - (int)shift);
        if ((sourceIndex & wordMask) + count <= 64)
        {
            sourceIndex += shift;
            for (long i = 0L; i < count; i++)
            {
                words[targetIndex >> wordShift] |= (long)(word & (ulong)(1L << (int)sourceIndex));
                sourceIndex++;
                targetIndex++;
            }
            return;
        }
        for (long j = 0L; j < count; j++)
        {
            if ((sourceIndex & wordMask) == 0L)
            {
                word = (ulong)source.words[sourceIndex >> wordShift];
                word = (word << (int)shift) | (word >> 64 - (int)shift);
            }
            words[(long)((ulong)targetIndex >> wordShift)] |= (long)(word & (ulong)(1L << (int)(sourceIndex + shift)));
            sourceIndex++;
            targetIndex++;
        }
    }

    public void Set(long index, bool value)
    {
        if (value)
        {
            SetBit(index);
        }
        else
        {
            ClearBit(index);
        }
    }

    /// <summary>
    /// Example: index 70 sets bit 6 of words[1].
    /// </summary>
    public void SetBit(long index)
    {
        long wordIndex = (long)((ulong)index >> wordShift);
        words[wordIndex] |= (long)(1uL << (int)index);
    }

    public void ClearBit(long index)
    {
        long wordIndex = (long)((ulong)index >> wordShift);
        words[wordIndex] &= ~(long)(1uL << (int)index);
    }

    public bool GetBit(long index)
    {
        long wordIndex = (long)((ulong)index >> wordShift);
        return (words[wordIndex] & (long)(1uL << (int)index)) != 0;
    }
}
