internal static class KernelFactory
{
    /// <summary>
    /// Both Gaussians come from the same builder; only the size, 3 or 5, differs.
    /// </summary>
    public static ConvolutionKernel<float> CreateSmallGaussian()
    {
        return MatrixBuilder.CreateSpectralMatrix(3U);
    }

    public static ConvolutionKernel<float> CreateLargeGaussian()
    {
        return MatrixBuilder.CreateSpectralMatrix(5U);
    }

    /// <summary>
    /// Weights sum to zero, so flat areas give zero and only edges respond.
    /// </summary>
    public static ConvolutionKernel<float> CreateLaplacian()
    {
        return (ConvolutionKernel<float>)new float[,]
        {
            {
             0,
             0,
             -1,
             0,
             0
            },
            {
             0,
             -1,
             -2,
             -1,
             0
            },
            {
             -1,
             -2,
             16,
             -2,
             -1
            },
            {
             0,
             -1,
             -2,
             -1,
             0
            },
            {
             0,
             0,
             -1,
             0,
             0
            }
        };
    }
}
