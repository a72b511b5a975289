/// <summary>
/// CreateColor passes bep.RGB and source.bfhb() to ctiv; the pixel format goes to hel.
/// </summary>
internal sealed class RgbPixelSource<TSourcePixel> : hel<TSourcePixel> where TSourcePixel : unmanaged, IItemKey<TSourcePixel>
{
	public RgbPixelSource(fex pixelFormat) : base(pixelFormat)
	{
	}

	protected override f CreateColor(fmg source, eau info)
	{
		return f.ctiv(bep.RGB, source.bfhb());
	}
}
