// The missing piece of Adler32 that UpdateSums calls: adds the bytes to the two running sums, modulo 65521.
using System;

internal static partial class Adler32
{
    private static void Accumulate(ref uint a, ref uint b, ReadOnlySpan<byte> data)
    {
        foreach (byte value in data)
        {
            a = (a + value) % 65521u;
            b = (b + a) % 65521u;
        }
    }
}
