/// <summary>
/// A mutable holder of per-frame settings (color table scope, palette entries, an enabled flag, a
/// level, a timeout, a policy and maximum width and height) with plain getters and setters and no
/// validation or shared state.
/// </summary>
internal sealed class GifFrameControl
{
	private ColorTableScope context;

	private PaletteEntry[] entries;

	private bool isEnabled;

	private byte level;

	private System.TimeSpan timeout;

	private OrientationValue policy;

	private ushort maxWidth;

	private ushort maxHeight;

	/// <summary>
	/// Nothing is set here, so every field starts at its type default, e.g. false, zero and
	/// TimeSpan.Zero.
	/// </summary>
	public GifFrameControl()
	{
	}

	public ColorTableScope GetContext()
	{
		return context;
	}

	public void SetContext(ColorTableScope value)
	{
		context = value;
	}

	public PaletteEntry[] GetEntries()
	{
		return entries;
	}

	public void SetEntries(PaletteEntry[] value)
	{
		entries = value;
	}

	public bool GetIsEnabled()
	{
		return isEnabled;
	}

	public void SetIsEnabled(bool value)
	{
		isEnabled = value;
	}

	public byte GetLevel()
	{
		return level;
	}

	public void SetLevel(byte value)
	{
		level = value;
	}

	public System.TimeSpan GetTimeout()
	{
		return timeout;
	}

	public void SetTimeout(System.TimeSpan value)
	{
		timeout = value;
	}

	public OrientationValue GetPolicy()
	{
		return policy;
	}

	public void SetPolicy(OrientationValue value)
	{
		policy = value;
	}

	public ushort GetMaxWidth()
	{
		return maxWidth;
	}

	public void SetMaxWidth(ushort value)
	{
		maxWidth = value;
	}

	public ushort GetMaxHeight()
	{
		return maxHeight;
	}

	public void SetMaxHeight(ushort value)
	{
		maxHeight = value;
	}
}
