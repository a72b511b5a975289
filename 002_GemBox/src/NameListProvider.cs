/// <summary>
/// Singleton provider reached through GetInstance. It reports a name, a display name, and tag and
/// name lists taken from FormatSignatures, and creates a fresh OptionalValue on each CreateItem
/// call. The private constructor keeps other code from making further instances.
/// </summary>
internal sealed class NameListProvider:ProviderBase<OptionalValue>,INamedResource
{
	#region Singleton

	private NameListProvider()
	{
	}

	private static readonly NameListProvider instance = new NameListProvider();

	public static NameListProvider GetInstance() {return instance;}

	#endregion


	#region Properties

	[System.Runtime.CompilerServices.SpecialName]
	public string GetName()
	{
		return ResourceStrings.ResolveString(1898412967);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetDisplayName()
	{
		return ResourceStrings.ResolveString(1898399355);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Collections.Generic.IEnumerable<string> GetTags()
	{
		return FormatSignatures.TextNamesB;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Collections.Generic.IEnumerable<string> GetNames()
	{
		return FormatSignatures.TextNamesA;
	}

	#endregion

	#region Factory

	public OptionalValue CreateItem()
	{
		return new OptionalValue();
	}

	#endregion
}
