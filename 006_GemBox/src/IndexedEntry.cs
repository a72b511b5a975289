/// <summary>
/// Entry tied to a package node and an index through KeyedBase. It overrides four text members with
/// fixed resource strings. Only Label varies, appending the result of cgll() to its resource
/// string.
/// </summary>
internal class IndexedEntry : KeyedBase
{
	public IndexedEntry(PackageNode node, int index)
		: base(node, index)
	{
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public override string __nfbc8493aaa8f6beada00efc3()
	{
		return ResourceStrings.GetString(-1865393812);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public override string Subtitle()
	{
		return ResourceStrings.GetString(-1865393761);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public override string Label()
	{
		return ResourceStrings.GetString(-1865393713) + cgll();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public override string Caption()
	{
		return ResourceStrings.GetString(-1865394125);
	}
}
