/// <summary>
/// KeyedBase subclass built from a package node and an id. It returns fixed resource strings for
/// its overridden string members, and the details string is followed by the text of cgll(). The
/// static counter is shared by all instances.
/// </summary>
internal class NamedLayer : KeyedBase
{
	protected static int counter;

	public NamedLayer(PackageNode node, int id) : base(node, id)
	{
	}

	public override string __nfbc8493aaa8f6beada00efc3()
	{
		return ResourceStrings.GetString(-1865393478);
	}

	public override string GetCaption()
	{
		return ResourceStrings.GetString(-1865393449);
	}

	public override string GetDetails()
	{
		return ResourceStrings.GetString(-1865393919) + cgll().ToString();
	}

	public override string GetTooltip()
	{
		return ResourceStrings.GetString(-1865393793);
	}
}
