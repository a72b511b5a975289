/*
 * Builds one-dimensional kernels from Gaussian samples centered on the middle of the array,
 * normalized so their entries sum to 1.
 */
using System;

internal static class KernelFactory
{
    internal static int GetRadius(float sigma)
    {
        // Three standard deviations, rounded up: sigma 1.5 gives 4.5 and a radius of 5.
        return (int)MathF.Ceiling(sigma * 3);
    }

    internal static float[] CreateGaussianKernel(int size, float sigma) // Gauss kernel
    {
        float[] kernel = new float[size];
        float sum = 0;
        float value;

        float half = (size - 1) / 2f;
        for (int i = 0; i < size; i++)
        {
            value = AbsDifferenceSums.Gaussian(i - half, sigma);
            sum += value;
            kernel[i] = value;
        }
        for (int i = 0; i < size; i++)
            kernel[i] /= sum;
        return kernel;
    }

    internal static float[] CreateLaplacianKernel(int size, float sigma)
    {
        float[] kernel = new float[size];
        float sum = 0;
        float value;

        float half = (size - 1) / 2f;
        for (int i = 0; i < size; i++)
        {
            value = AbsDifferenceSums.Gaussian(i - half, sigma);
            sum += value;
            kernel[i] = value;
        }
        // Every entry is negated except the center, which becomes 2·sum minus itself, so after
        // division by sum the kernel still totals 2 − 1 = 1. For an even size the center index is
        // truncated: size 4 gives half 1.5 and n = 1.
        int n = (int)half;
        for (int i = 0; i < size; i++)
        {
            if (i == n) // Mid part
                kernel[i] = 2 * sum - kernel[i];
            else
                kernel[i] = -kernel[i];
        }
        for (int i = 0; i < size; i++)
            kernel[i] /= sum;
        return kernel;
    }
}
