/// <summary>
/// Holds a pixel format, which defaults to BitDepth3.Pixel24, and a depth byte, which defaults to
/// 0; Clone returns a new instance that carries both values.
/// </summary>
internal sealed class ImageSettings : IChainable
{
	private byte depth;
	private BitDepth3 pixelFormat = BitDepth3.Pixel24;

	public ImageSettings()
	{ }

	private ImageSettings(ImageSettings a)
	{
		SetPixelFormat(a.GetPixelFormat());
		SetDepth(a.GetDepth());
	}

	public BitDepth3 GetPixelFormat()
	{
		return pixelFormat;
	}

	public void SetPixelFormat(BitDepth3 a)
	{
		pixelFormat = a;
	}

	public byte GetDepth()
	{
		return depth;
	}

	public void SetDepth(byte a)
	{
		depth = a;
	}

	public IChainable Clone()
	{
		return new ImageSettings(this);
	}
}
