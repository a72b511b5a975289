/*
 * Builds one-dimensional kernels from samples of AlphaPremultiplier.acyn taken at each index's
 * distance from the centre. The Gaussian kernel is divided by its sum so it totals 1; the
 * Laplacian one flips off-centre signs first.
 */
using System;

static class GaussianKernels
{
    /// <summary>
    /// Three sigma rounded up, e.g. sigma 1.2 gives 3.6 and radius 4.
    /// </summary>
    internal static int GetKernelRadius(float sigma) => (int)MathF.Ceiling(sigma * 3);

    internal static float[] CreateGaussianKernel(int size, float sigma)
    {
        var kernel = new float[size];
        var sum = 0f;
        // Size 5 gives centre 2; an even size such as 4 gives 1.5, so no sample lies at distance
        // 0.
        var middle = (size - 1) / 2f;
        for (var i = 0; i < size; i++)
        {
            var val = AlphaPremultiplier.acyn(i - middle, sigma);
            sum += val;
            kernel[i] = val;
        }

        for (var i = 0; i < size; i++)
            kernel[i] /= sum;

        return kernel;
    }

    internal static float[] CreateLaplacianKernel(int size, float sigma)
    {
        var kernel = new float[size];
        var sum = 0f;
        var middle = (size - 1) / 2f;
        for (var i = 0; i < size; i++)
        {
            var val = AlphaPremultiplier.acyn(i - middle, sigma);
            sum += val;
            kernel[i] = val;
        }

        // The cast truncates, so size 4 puts the centre term at index 1.
        var intMiddle = (int)middle;
        for (var i = 0; i < size; i++)
        {
            // The new values total 2*sum - c - (sum - c) = sum, so after division this kernel also
            // totals 1.
            if (i == intMiddle)
                kernel[i] = 2 * sum - kernel[i];
            else
                kernel[i] = -kernel[i];
        }

        for (var i = 0; i < size; i++)
            kernel[i] /= sum;

        return kernel;
    }
}
