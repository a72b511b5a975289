/*
 * Builds one-dimensional kernels of a given size from BitMath.Gaussian samples taken around the
 * middle index. In both methods the weights are divided by the sum of the raw samples.
 */
using System;

internal static class KernelMath
{
	/// <summary>
	/// Gets the radius of mask.
	/// </summary>
	internal static int ComputeKernelRadius(float sigma)
	{
		// Covers three sigma, rounded up: sigma 1.5 gives 4.5, which becomes 5.
		return (int)MathF.Ceiling(sigma * 3);
	}

	internal static float[] CreateGaussianKernel(int size, float sigma)
	{
		int index;

		float[] kernel = new float[size];

		float sum = 0f;

		float value;
		// For size 5 the center is 2. For size 4 it is 1.5, so samples are taken at ±0.5 and ±1.5.
		float center = (size - 1) / 2F;

		for (index = 0; index < size; index++)
		{
			value = BitMath.Gaussian(index - center, sigma);
			sum += value;
			kernel[index] = value;
		}

		// After the division the weights add up to 1.
		for (int normalizeIndex = 0; normalizeIndex < size; normalizeIndex++)
		{
			kernel[normalizeIndex] /= sum;
		}

		return kernel;
	}

	internal static float[] CreateSharpenKernel(int size, float sigma)
	{
		int index;

		float[] kernel = new float[size];

		int gaussIndex;
		float sum = 0f;

		int normalizeIndex;
		float center = (size - 1) / 2f;
		float value;
		for (gaussIndex = 0; gaussIndex < size; gaussIndex++)
		{
			value = BitMath.Gaussian(gaussIndex - center, sigma);
			sum += value;
			kernel[gaussIndex] = value;
		}

		// Truncation picks the lower of the two middle slots when size is even: size 4 gives 1.
		int centerIndex = (int)center;
		for (index = 0; index < size; index++)
		{
			if (index == centerIndex)
			{
				// The new weights add up to 2·sum − g_c − (sum − g_c) = sum, so after the division
				// below they total 1, with the center at 2 − g_c/sum.
				kernel[index] = 2 * sum - kernel[index];
			}
			else
			{
				kernel[index] = -kernel[index];
			}
		}

		for (normalizeIndex = 0; normalizeIndex < size; normalizeIndex++)
		{
			kernel[normalizeIndex] /= sum;
		}

		return kernel;
	}
}
