/// <summary>
/// Supplies two 3×3 float kernels with ±6 at opposite corners and zeros elsewhere, the second being
/// the first negated.
/// </summary>
internal static class SobelMatrices
{
	public static ConvolutionKernel<float> CornerKernel() => (ConvolutionKernel<float>)new float[,]
	{
		{ 6, 0, -6 },
		{ 0, 0, 0 },
		{ -6, 0, 6 }
	};
	public static ConvolutionKernel<float> InvertedCornerKernel() => (ConvolutionKernel<float>)new float[,]
	{
		{ -6, 0, 6 },
		{ 0, 0, 0 },
		{ 6, 0, -6 }
	};
}
