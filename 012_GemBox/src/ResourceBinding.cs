/// <summary>
/// Bundles two vp handles, which setters can replace, with a string and an int that are fixed at
/// construction. The constructor assigns the handles through the same setters, and each getter
/// returns its value as stored, without checks.
/// </summary>
internal sealed class ResourceBinding
{
	private vp.ResourceHandle firstHandle;
	private vp.ResourceLocator secondHandle;
	private readonly string cacheKey;
	private readonly int count;

	public ResourceBinding(vp.ResourceHandle securityLevel, vp.ResourceLocator moduleType, string moduleAssemblyName, int moduleAssemblyLibIdx)
	{
		this.SetFirstHandle(securityLevel);
		this.SetSecondHandle(moduleType);
		this.cacheKey = moduleAssemblyName;
		this.count = moduleAssemblyLibIdx;
	}

	public vp.ResourceHandle GetFirstHandle()
	{
		return this.firstHandle;
	}

	public void SetFirstHandle(vp.ResourceHandle value)
	{
		this.firstHandle = value;
	}

	public vp.ResourceLocator GetSecondHandle()
	{
		return this.secondHandle;
	}

	public void SetSecondHandle(vp.ResourceLocator value)
	{
		this.secondHandle = value;
	}

	public string GetCacheKey()
	{
		return this.cacheKey;
	}

	public int GetCount()
	{
		return this.count;
	}
}
