/*
 * Provider describing one image format with resource-resolved names and PrimaryOptions tag lists,
 * and handing out ImageFormatOptions. GetInstance returns one shared instance created at type
 * initialization.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal sealed class SingletonFactory : ProviderBase<ImageFormatOptions>, INamedResource
{
	public SingletonFactory()
	{
	}

	private static readonly SingletonFactory instance = new SingletonFactory();

	public static SingletonFactory GetInstance()
	{
		return instance;
	}

	[SpecialName]
	public string __nfb008d21d8277253dadf6006()
	{
		return ResourceStrings.ResolveString(1898402135);
	}

	[SpecialName]
	public string GetDisplayName()
	{
		return ResourceStrings.ResolveString(1898402121);
	}

	[SpecialName]
	public IEnumerable<string> GetTags()
	{
		return PrimaryOptions.FirstOptions;
	}

	[SpecialName]
	public IEnumerable<string> __n2657f68303b2eaaa4efce56a()
	{
		return PrimaryOptions.bikg;
	}

	/// <summary>
	/// Each call returns a new options object.
	/// </summary>
	public ImageFormatOptions CreateItem()
	{
		return new ImageFormatOptions();
	}
}
