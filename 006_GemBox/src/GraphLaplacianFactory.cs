/*
 * Builds an n by n float matrix for odd n of at least 3: after cfzt(-1) is called on it, only the
 * centre entry is set, to n*n - 1.
 */
#nullable disable

internal static class GraphLaplacianFactory
{
    public static Matrix2<float> CreateLaplacian(uint n)
    {
        Guard.MustBeGreaterThanOrEqualTo(n, 3U, ResourceStrings.GetString(-1865257538));
        Guard.IsFalse((n & 1U) == 0, ResourceStrings.GetString(-1865257538), ResourceStrings.GetString(-1865159219));

        var result = new Matrix2<float>((int)n);
        result.cfzt(-1);
        int index = (int)(n / 2);
        // For n = 5 the index is 2 and the entry 24; n*n is computed in uint, so it wraps for n
        // above 65535.
        result[index, index] = n * n - 1;
        return result;
    }
}
