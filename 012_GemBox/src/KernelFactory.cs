/// <summary>
/// Validates size through Guard, calls nhe(-1) on a square size×size matrix, then sets the center
/// cell at index size/2 to size²−1, for example 8 at [1,1] when size is 3.
/// </summary>
internal static class KernelFactory
{
    public static Matrix2<float> CreateLaplacianKernel(uint size)
    {
        Guard.hnw(size, 3, StringResources.GetString(1104335224));
        Guard.hnz((size & 1u) == 0u, StringResources.GetString(1104335224), StringResources.GetString(1104310123));

        var result = new Matrix2<float>((int)size);
        result.nhe(-1f);
        int center = (int)(unchecked(size / 2u));
        result[center, center] = (float)((size * size) - 1u);
        return result;
    }
}
