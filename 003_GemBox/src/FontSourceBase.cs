/// <summary>
/// Abstract base whose subclasses implement Apply; only subclasses in this assembly can construct
/// it.
/// </summary>
internal abstract class FontSourceBase : EncodingBase
{
	internal abstract void Apply();

	private protected FontSourceBase()
	{
	}
}
