using System;

/// <summary>Memset-like array filling using the doubling copy technique.</summary>
internal sealed class ArrayFiller
{
    public ArrayFiller() { }

    public static void Fill(int[] array, int value)
    {
        int i;
        int pow = array.Length;

        // For short arrays a plain loop is used; the doubling path needs at least 8 elements for
        // its four seed values.
        if (pow < 8)
        {
            for (i = pow - 1; i >= 0; --i)
            {
                array[i] = value;
            }
        }
        else
        {
            int spow = pow >> 1;

            for (i = 0; i < 4; ++i)
            {
                array[i] = value;
            }

            // Each copy doubles the filled prefix: 4, 8, 16 and so on while i is at most half the
            // length; for length 20 it fills to 16.
            for (; i <= spow; i <<= 1)
            {
                System.Array.Copy(array, 0, array, i, i);
            }

            // The remaining tail is copied from the start, e.g. 4 more elements for length 20.
            if (i < pow)
            {
                System.Array.Copy(array, 0, array, i, pow - i);
            }
        }
    }

    public static void Fill(byte[] array, byte value)
    {
        int i;
        int pow = array.Length;

        if (pow < 8)
        {
            for (i = pow - 1; i >= 0; --i)
            {
                array[i] = value;
            }
        }
        else
        {
            int spow = pow >> 1;

            for (i = 0; i < 4; ++i)
            {
                array[i] = value;
            }

            for (; i <= spow; i <<= 1)
            {
                System.Array.Copy(array, 0, array, i, i);
            }

            if (i < pow)
            {
                System.Array.Copy(array, 0, array, i, pow - i);
            }
        }
    }
}
