/*
 * A single shared provider whose members return fixed resource strings and the FormatNames
 * extension lists.
 */
using System.Collections.Generic;

internal sealed class FileFormatProvider : IProducer<Decoder>, ICatalog
{
	private static readonly FileFormatProvider instance = new FileFormatProvider();

	private FileFormatProvider()
	{
	}

	public static FileFormatProvider GetInstance() => instance;

	[System.Runtime.CompilerServices.SpecialName]
	public string __nc642ffeab99186602cc3bc47()
	{
		return ResourceStrings.GetString(-1865285079);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetDescription()
	{
		return ResourceStrings.GetString(-1865283331);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public IEnumerable<string> __nbce5d129b3e99e546e939f87()
	{
		return FormatNames.bkin;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public IEnumerable<string> GetAlternateExtensions()
	{
		return FormatNames.bkim;
	}

	/// <summary>
	/// Each call returns a new Decoder instance.
	/// </summary>
	public Decoder __n1045af1bc5b44f757cbac58a()
	{
		return new Decoder();
	}
}
