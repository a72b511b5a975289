/// <summary>
/// A sealed AssetBase that passes its name and three numbers straight to the base.
/// </summary>
internal sealed class VersionedBase : AssetBase
{
	public VersionedBase(string name, uint first, uint second, uint third) : base(name, first, second, third)
	{
	}
}
