/// <summary>
/// Stores two float kernels and a flag for a pixel operation over an image region, and exposes them
/// through getters once construction has run.
/// </summary>
internal sealed class DualKernelOperation<T0> : PixelOperationBase<T0> where T0 : unmanaged, IPixel<T0>
{
	private readonly to<float> firstKernel;

	private readonly to<float> secondKernel;

	private readonly bool flag;

	public DualKernelOperation(ComputeStream c, in to<float> n, in to<float> o, bool s, PixelImage<T0> x, PixelBounds y) : base(c, x, y)
	{
		var size = n.jhf;
		// The comparison of the two kernels' jhf values is passed to ImageOps.gim, along with two
		// looked-up strings, before any field is assigned.
		ImageOps.gim(size.Equals(o.jhf), ResourceLookup.jym(-59196239), ResourceLookup.jym(-59196241));
		firstKernel = n;
		secondKernel = o;
		flag = s;
	}

	public to<float> GetFirstKernel()
	{
		return firstKernel;
	}

	public to<float> GetSecondKernel()
	{
		return secondKernel;
	}

	public bool GetFlag()
	{
		return flag;
	}
}
