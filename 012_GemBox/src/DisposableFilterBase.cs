internal abstract partial class DisposableFilterBase< TPixel > : PixelFilterBase< TPixel > where TPixel : unmanaged, IPixel< TPixel >
{
	protected DisposableFilterBase(PixelRegion< TPixel > region, FilterSettings settings, ComputeStream stream, FilterContext context) : base(region, settings, stream, context)
	{
	}

	protected override void Dispose2(bool disposing)
	{
		// Disposes ownedResource if one is set; the disposing flag is not checked, so both call
		// paths release it.
		ownedResource?.Dispose();
	}
}
