/// <summary>
/// Supplies two fixed 3x3 kernels with weights of plus and minus one. The X kernel's columns run
/// -1, 0, 1 and the Y kernel's rows run 1, 0, -1, and each is converted from its shared static
/// array through Matrix2's explicit conversion.
/// </summary>
internal static class SobelKernels2
{
	private static readonly float[,] sobelY;

	private static readonly float[,] sobelX;

	public static Matrix2<float> CreateSobelX()
	{
		return (Matrix2<float>)SobelKernels2.sobelX;
	}

	public static Matrix2<float> CreateSobelY()
	{
		return (Matrix2<float>)SobelKernels2.sobelY;
	}

	static SobelKernels2()
	{
		float[,] singleArray = new float[,] { { 1f, 1f, 1f }, { 0f, 0f, 0f }, { -1f, -1f, -1f } };
		SobelKernels2.sobelY = singleArray;
		float[,] singleArray1 = new float[,] { { -1f, 0f, 1f }, { -1f, 0f, 1f }, { -1f, 0f, 1f } };
		SobelKernels2.sobelX = singleArray1;
	}
}
