/// <summary>
/// Supplies the 3x3 Sobel kernels as float convolution kernels. X responds to horizontal intensity
/// change, and Y is its transpose, responding to vertical change; each call builds a new array.
/// </summary>
internal static class SobelKernels
{
    public static ConvolutionKernel<float> SobelKernelX()
    {
        return (ConvolutionKernel<float>)new float[,]
        {
            { -1, 0, 1 },
            { -2, 0, 2 },
            { -1, 0, 1 }
        };
    }

    public static ConvolutionKernel<float> SobelKernelY()
    {
        return (ConvolutionKernel<float>)new float[,]
        {
            { -1, -2, -1 },
            { 0, 0, 0 },
            { 1, 2, 1 }
        };
    }
}
