/// <summary>
/// Stores a ColorDepth pixel format, defaulting to Pixel24, and a byte level. Clone returns a new
/// instance built by the private copy constructor.
/// </summary>
internal sealed class PixelSettings : ICopyable
{
	private byte level;
	private ColorDepth pixelFormat = ColorDepth.Pixel24;

	public PixelSettings()
	{
	}

	private PixelSettings(PixelSettings other)
	{
		SetPixelFormat(other.GetPixelFormat());
	}

	public ColorDepth GetPixelFormat() => pixelFormat;

	public void SetPixelFormat(ColorDepth value) => pixelFormat = value;

	public byte GetLevel() => level;

	public void SetLevel(byte value) => level = value;

	public ICopyable Clone() => new PixelSettings(this);
}
