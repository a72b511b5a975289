/*
 * Fills an int or byte array with one value: arrays under 8 elements are written element by
 * element, while longer ones get four seeded elements and then a prefix that doubles with each
 * Array.Copy.
 */
using System;
using System.Buffers.Binary;
using System.Diagnostics.CodeAnalysis;

internal sealed class ArrayFill
{
    public static void FillInt32(int[] array, int value)
    {
        int len = array.Length;
        if (len < 8)
        {
            for (int i = len - 1; i >= 0; i--)
                array[i] = value;
        }
        else
        {
            int half = len >> 1;
            int i = 0;
            for (; i < 4; i++)
                array[i] = value;
            // The loop runs only while i <= half, so the copy of i elements to i never passes len;
            // for len 20 it copies 4 to 4, then 8 to 8, stops at i 16, and the tail copy moves the
            // last 4.
            for (; i <= half; i = i << 1)
                Array.Copy(array, 0, array, i, i);
            if (i < len)
                Array.Copy(array, 0, array, i, len - i);
        }
    }

    public static void FillByte(byte[] array, byte value)
    {
        int len = array.Length;
        if (len < 8)
        {
            for (int i = len - 1; i >= 0; i--)
                array[i] = value;
        }
        else
        {
            int half = len >> 1;
            int i = 0;
            for (; i < 4; i++)
                array[i] = value;
            for (; i <= half; i = i << 1)
                Array.Copy(array, 0, array, i, i);
            if (i < len)
                Array.Copy(array, 0, array, i, len - i);
        }
    }
}
