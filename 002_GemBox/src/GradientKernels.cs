/// <summary>
/// Provides two 3x3 diagonal-difference kernels with weights of ±6 in the corners and zeros
/// elsewhere; the second is the exact negation of the first.
/// </summary>
internal static class GradientKernels
{
    public static Matrix2<float> GetGradientKernelA()
    {
        return (Matrix2<float>)new float[,] { { 6f, 0f, -6f }, { 0f, 0f, 0f }, { -6f, 0f, 6f } };
    }

    public static Matrix2<float> GetGradientKernelB()
    {
        return (Matrix2<float>)new float[,] { { -6f, 0f, 6f }, { 0f, 0f, 0f }, { 6f, 0f, -6f } };
    }
}
