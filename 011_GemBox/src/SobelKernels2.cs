/// <summary>
/// Returns new 3x3 Sobel gradient kernels on each call; the horizontal kernel is the vertical one
/// transposed.
/// </summary>
internal static class SobelKernels2
{
    public static Matrix2D<float> HorizontalGradientKernel()
    {
        return new float[,] { { -1, 0, 1 }, { -2, 0, 2 }, { -1, 0, 1 } };
    }

    public static Matrix2D<float> VerticalGradientKernel()
    {
        return new float[,] { { -1, -2, -1 }, { 0, 0, 0 }, { 1, 2, 1 } };
    }
}
