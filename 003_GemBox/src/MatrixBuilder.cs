/// <summary>
/// Builds a size×size kernel of -1 with size²−1 at the centre, so its entries sum to zero; size 3
/// gives a centre of 8.
/// </summary>
internal static class MatrixBuilder
{
	public static ConvolutionKernel<float> CreateSpectralMatrix(uint size)
	{
		Guard.rqe(size, 3u, StringTable.GetLabel(-535606297));
		Guard.rqh((size & 1) == 0, StringTable.GetLabel(-535606297), StringTable.GetLabel(-535573160));
		ConvolutionKernel<float> kernel = new ConvolutionKernel<float>((int)size);
		kernel.abjw(-1f);
		int center = (int)(size / 2);
		kernel[center, center] = (float)(size * size - 1);
		return kernel;
	}
}
