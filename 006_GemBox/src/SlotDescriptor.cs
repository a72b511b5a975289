/// <summary>
/// Supplies fixed resource strings for four text overrides of a NamedLayer; GetDetails alone adds a
/// value, appending cgll()'s string form to a resource prefix.
/// </summary>
internal sealed class SlotDescriptor : NamedLayer
{
	public SlotDescriptor(PackageNode node, int index) : base(node, index)
	{
	}

	public override string __nfbc8493aaa8f6beada00efc3()
	{
		return ResourceStrings.GetString(-1865390609);
	}

	public override string GetCaption()
	{
		return ResourceStrings.GetString(-1865391076);
	}

	public override string GetDetails()
	{
		return ResourceStrings.GetString(-1865390922) + this.cgll().ToString();
	}

	public override string GetTooltip()
	{
		return ResourceStrings.GetString(-1865390940);
	}
}
