/*
 * Single shared provider of QualitySettings. It names itself with a resolved code and display
 * name, takes its primary and secondary tags from KnownNameLists, and returns a new settings
 * object on every CreateDefault call.
 */
using System.Collections.Generic;
internal sealed class ProviderSingleton : ProviderBase<QualitySettings>, INamedResource
{
	/// <summary>
	/// Private, so the static instance is the only object of this type.
	/// </summary>
	private ProviderSingleton()
	{
		
	}

	private static readonly ProviderSingleton instance = new ProviderSingleton();

	public static ProviderSingleton GetInstance()
	{
		return instance;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetCode()
	{
		return ResourceStrings.ResolveString(1898404282);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetDisplayName()
	{
		return ResourceStrings.ResolveString(1898423601);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public IEnumerable<string> GetTags()
	{
		return KnownNameLists.PrimaryNames;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public IEnumerable<string> GetAlternateTags()
	{
		return KnownNameLists.SecondaryNames;
	}

	public QualitySettings CreateDefault()
	{
		return new QualitySettings();
	}
}
