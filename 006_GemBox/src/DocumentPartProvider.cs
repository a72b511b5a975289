/*
 * Exposes one shared instance, reachable only through GetInstance because the constructor is
 * private. It reports a name and author from the resource table, extension and tag lists from
 * ExtensionLists, and builds JpegFrame objects.
 */
#pragma warning disable 1591
using System.Collections.Generic;

internal sealed class DocumentPartProvider : IProducer<JpegFrame>, ICatalog
{
	DocumentPartProvider()
	{
	}

	static readonly DocumentPartProvider instance = new DocumentPartProvider();
	public static DocumentPartProvider GetInstance()
	{
		return instance;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetName()
	{
		return ResourceStrings.GetString(-1865277378);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetAuthor()
	{
		return ResourceStrings.GetString(-1865273945);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Collections.Generic.IEnumerable<string> GetExtensions()
	{
		return ExtensionLists.reb;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Collections.Generic.IEnumerable<string> GetTags()
	{
		return ExtensionLists.rec;
	}

	/// <summary>
	/// Returns a fresh JpegFrame on each call; nothing is cached.
	/// </summary>
	public JpegFrame Create()
	{
		return new JpegFrame();
	}
}
