using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;

internal sealed class ArrayFiller
{
	public static void Fill(int[] dst, int val)
	{
		int length = dst.Length;

		// Arrays shorter than 8 are filled element by element; the doubling path needs at least
		// four seeded slots plus room to copy them.
		if (length < 8)
			for (int i = length - 1; i >= 0; --i)
				dst[i] = val;
		else
		{
			// Fills by doubling: the first four slots are set directly, then each copy duplicates
			// the filled prefix, so the filled length goes 4, 8, 16... while it stays at or below
			// half the array. Example: length 20 gives mid 10; copies fill up to 8 and then 16,
			// and the tail copy fills the last 4.
			int mid = length >> 1;

			int i = 0;
			for (; i < 4; ++i)
				dst[i] = val;

			for (; i <= mid; i <<= 1)
				System.Array.Copy(dst, 0, dst, i, i);

			// When the loop ends, i is the filled prefix length and is above mid, so the remaining
			// length - i elements are never more than i and fit in one copy from the start of the
			// array.
			if (i < length)
				System.Array.Copy(dst, 0, dst, i, length - i);
		}
	}

	public static void Fill(byte[] dst, byte val)
	{
		int length = dst.Length;

		if (length < 8)
			for (int i = length - 1; i >= 0; --i)
				dst[i] = val;
		else
		{
			// Same doubling fill as the int overload; an 11-element array fills 4, then 8, then
			// copies the last 3 from the start.
			int mid = length >> 1;

			int i = 0;
			for (; i < 4; ++i)
				dst[i] = val;

			for (; i <= mid; i <<= 1)
				System.Array.Copy(dst, 0, dst, i, i);

			if (i < length)
				System.Array.Copy(dst, 0, dst, i, length - i);
		}
	}
}
