internal sealed class AlphaMultiplier : BitmapFilter
{
	private readonly double opacityMultiplier;

	public AlphaMultiplier(double opacityMultiplier)
	{
		this.opacityMultiplier = opacityMultiplier;
	}

	public override PixelFormat2 GetPixelFormat()
	{
		return PixelFormat2.Bgra32;
	}

	protected override int GetBitsPerPixel()
	{
		return 32;
	}

	/// <summary>
	/// Scales the alpha byte of width*height Bgra32 pixels with no row padding, rounding half up
	/// and clamping to 0..255.
	/// </summary>
	public override void Process(byte[] data, int offset, int width, int height)
	{
		offset += 3; //We use + 3 to skip B, G, and R values and go straight to A (alpha)

		int i = 0;
		int upperBound = (width * height);

		while (i < upperBound)
		{
			ref byte alpha = ref data[offset];
			alpha = (byte)IntRange.ByteRange.Clamp((int)((alpha * opacityMultiplier) + 0.5));

			i++;
			offset += 4;
		}
	}
}
