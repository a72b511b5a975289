/*
 * Fills an int or byte array with one value. It writes a small prefix and then doubles the filled
 * prefix with Array.Copy.
 */
using System;

#pragma warning disable 612, 618
internal sealed class ArrayFiller
{
	public static void FillInts(int[] array, int value)
	{
		int index;
		int length = array.Length;
		if (length < 8)
		{
			for (index = length - 1; index >= 0; index--)
				array[index] = value;
			return;
		}
		int half = length >> 1;
		for (index = 0; index < 4; index++)
			array[index] = value;
		// The first index elements are always filled, and index ≤ half keeps each copy inside the
		// array. For length 20, four are set, then copies of 4 and 8 fill 16, and the final copy
		// adds 4.
		for (; index <= half; index <<= 1)
			Array.Copy(array, 0, array, index, index);
		if (index < length)
			Array.Copy(array, 0, array, index, length - index);
	}
	public static void FillBytes(byte[] array, byte value)
	{
		int index;
		int length = array.Length;
		if (length < 8)
		{
			for (index = length - 1; index >= 0; index--)
				array[index] = value;
			return;
		}
		int half = length >> 1;
		for (index = 0; index < 4; index++)
			array[index] = value;
		for (; index <= half; index <<= 1)
			Array.Copy(array, 0, array, index, index);
		if (index < length)
			Array.Copy(array, 0, array, index, length - index);
	}
}
#pragma warning restore 612, 618
