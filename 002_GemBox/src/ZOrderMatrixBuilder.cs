/*
 * Builds an n-by-n matrix that numbers its cells 0 to n² - 1 in a bit-interleaved order. Each cell
 * first gets InterleaveBits of its row and column, and the values are then compacted by rank,
 * which closes the gaps left when n is not a power of two.
 */
using System.Runtime.CompilerServices;

internal static class ZOrderMatrixBuilder
{

    public static Matrix2<uint> BuildInterleavedMatrix(uint var0)
    {
        int x, y;
        // The loop below finds the smallest b of at least 1 with 2^b ≥ n: n = 3 and n = 4 both
        // give b = 2 and maxValue 4.
        uint offsetBits = 0;
        uint maxValue;
        while (var0 > (maxValue = 1U << (int) ++offsetBits)) ;

        Matrix2<uint> rjNumber = new Matrix2<uint>((int) var0);
        uint counter = 0;
        for (x = 0; x < var0; x++)
        {
            for (y = 0; y < var0; y++)
            {
                rjNumber[x, y] = InterleaveBits(counter / var0, counter % var0, offsetBits);
                counter++;
            }
        }
        // Scans every possible value in rising order, with offset counting the ones absent so far,
        // so the values present map onto 0 to n² - 1. Interleaving is one-to-one, so each value is
        // found at most once.
        uint maxSize = maxValue * maxValue;
        uint offset = 0;
        for (uint value = 0; value < maxSize; value++)
        {
            bool found = false;
            for (x = 0; x < var0; x++)
            {
                for (y = 0; y < var0; y++)
                {
                    if (rjNumber[x, y] == value)
                    {
                        rjNumber[x, y] -= offset;
                        found = true;
                        break;
                    }
                }
            }
            if (!found)
                offset++;
        }

        return rjNumber;
    }


    /// <summary>
    /// Bits of u and v are taken lowest first while earlier pairs shift up, so the lowest input
    /// bits land highest. With moveBits 1, (0,0) gives 0, (0,1) gives 2, (1,0) gives 3 and (1,1)
    /// gives 1.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static uint InterleaveBits(uint u, uint v, uint moveBits)
    {
        uint result = 0;
        for (uint i = 0; i < moveBits; i++)
        {
            // The bitwise XOR (^) gives the same result as addition modulo 2.
            uint H0 = (u & 1) ^ (v & 1);
            uint H1 = (u & 1);

            result <<= 1;

            result |= H0;
            result <<= 1;

            result |= H1;

            u >>= 1;
            v >>= 1;
        }
        return result;
    }
}
