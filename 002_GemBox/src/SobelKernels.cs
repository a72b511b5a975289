/*
 * Builds 3×3 gradient kernels with weights 3 and 10; SobelY is SobelX transposed and negated, and
 * each call returns a new matrix.
 */
using System.Numerics;

internal static class SobelKernels
{
	public static Matrix2<float> SobelX()
	{
		return (Matrix2<float>)new float[,]
		{
			{ -3f, 0f, 3f},
			{ -10f, 0f, 10f},
			{ -3f, 0f, 3f},
		};
	}

	public static Matrix2<float> SobelY()
	{
		return (Matrix2<float>)new float[,]
		{
			{ 3f, 10f, 3f },
            { 0f, 0f, 0f },
			{ -3f, -10f, -3f},
		};
	}
}
