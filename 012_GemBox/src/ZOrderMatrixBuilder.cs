using System.Runtime.CompilerServices;

internal static class ZOrderMatrixBuilder
{
    /// <summary>
    /// Creates ordered dither values.
    /// </summary>
    /// <param name="n">Size of the matrix.</param>
    /// <returns>Dither values.</returns>
    public static Matrix2<uint> BuildZOrderMatrix(uint n)
    {
        bool found;

        uint order = 0;
        uint p;
        // Picks the smallest power of two p = 2^order with order >= 1 and p >= n. E.g. n = 5 gives
        // order 3 and p = 8, and n = 1 still gives p = 2.
        do
        {
            ++order;
            p = 1u << (int)order;
        }
        while (n > p);

        // Index space of the full p-by-p curve. When n < p, the n-by-n matrix leaves gaps in it.
        uint num_holes = p * p;

        var bnm = new Matrix2<uint>((int)n);
        uint counter = 0;

        // Generate unique indices.
        for (int y = 0; y < n; ++y)
        {
            for (int x = 0; x < n; ++x, ++counter)
            {
                // counter runs row-major, so counter / n is y and counter % n is x. For n = 2 this
                // yields [[0, 2], [3, 1]].
                bnm[y, x] = ClayIndex(counter / n, counter % n, order);
            }
        }

        // Reduce indices to continuous sequence modulo number of holes.
        uint num_values = 0;
        // Each index becomes its rank: the number of unused values below it is subtracted, giving
        // 0..n*n-1 in curve order. Indices are distinct, so breaking after a match only skips the
        // rest of that row.
        for (uint h = 0; h < num_holes; ++h)
        {
            found = false;

            for (int y = 0; y < n; ++y)
            {
                for (int x = 0; x < n; ++x)
                {
                    if (bnm[y, x] == h)
                    {
                        bnm[y, x] -= num_values;
                        found = true;

                        break;
                    }
                }
            }

            if (!found)
            {
                ++num_values;
            }
        }

        return bnm;
    }

    /// <summary>
    /// Computes the index of the Morton space filling curve of <paramref name="u"/> and <paramref name="v"/> coordinates with interlacing.
    /// </summary>
    /// <param name="depth">Number of bits to process.</param>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static uint ClayIndex(uint u, uint v, uint depth)
    {
        uint index = 0;

        for (uint i = 0; i < depth; ++i)
        {
            // Each level emits two bits, with the XOR bit above the u bit. The lowest input bits
            // end up most significant, so indices stay below 4^depth.
            uint xi = u & 1 ^ v & 1;
            uint yi = u & 1;
            index = (((index << 1) | xi) << 1) | yi;

            u >>= 1;
            v >>= 1;
        }

        return index;
    }
}
