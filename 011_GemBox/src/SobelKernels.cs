/// <summary>
/// Each call returns a new 3×3 float kernel. The eight kernels point their positive side in
/// 45-degree steps: top, top-left, left, bottom-left, bottom, bottom-right, right and top-right.
/// The "Inverted" kernels negate the plain Sobel ones. Every kernel's weights sum to zero, so a
/// flat region gives a response of 0.
/// </summary>
internal static class SobelKernels
{
	public static Matrix2D<float> GetSobelY()
	{
		return (Matrix2D<float>)new float[,] { { 1f, 2f, 1f }, { 0f, 0f, 0f }, { -1f, -2f, -1f } };
	}

	public static Matrix2D<float> GetDiagonalA()
	{
		return (Matrix2D<float>)new float[,] { { 2f, 1f, 0f }, { 1f, 0f, -1f }, { 0f, -1f, -2f } };
	}

	public static Matrix2D<float> GetSobelX()
	{
		return (Matrix2D<float>)new float[,] { { 1f, 0f, -1f }, { 2f, 0f, -2f }, { 1f, 0f, -1f } };
	}

	public static Matrix2D<float> GetDiagonalB()
	{
		return (Matrix2D<float>)new float[,] { { 0f, -1f, -2f }, { 1f, 0f, -1f }, { 2f, 1f, 0f } };
	}

	public static Matrix2D<float> GetSobelYInverted()
	{
		return (Matrix2D<float>)new float[,] { { -1f, -2f, -1f }, { 0f, 0f, 0f }, { 1f, 2f, 1f } };
	}

	public static Matrix2D<float> GetDiagonalC()
	{
		return (Matrix2D<float>)new float[,] { { -2f, -1f, 0f }, { -1f, 0f, 1f }, { 0f, 1f, 2f } };
	}

	public static Matrix2D<float> GetSobelXInverted()
	{
		return (Matrix2D<float>)new float[,] { { -1f, 0f, 1f }, { -2f, 0f, 2f }, { -1f, 0f, 1f } };
	}

	public static Matrix2D<float> GetDiagonalD()
	{
		return (Matrix2D<float>)new float[,] { { 0f, 1f, 2f }, { -1f, 0f, 1f }, { -2f, -1f, 0f } };
	}
}
