/*
 * A single shared provider, reached through GetInstance because the constructor is private. It
 * supplies a resource-based name and display name, tag lists taken from ImageFormatConstants, and
 * default ParagraphSettings.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal sealed class FormatDescriptor : ProviderBase<ParagraphSettings>, INamedResource
{
	private FormatDescriptor()
	{
	}

	private static readonly FormatDescriptor instance = new FormatDescriptor();

	public static FormatDescriptor GetInstance()
	{
		return instance;
	}

	[SpecialName]
	public string GetName()
	{
		return ResourceStrings.ResolveString(1898405282);
	}

	[SpecialName]
	public string GetDisplayName()
	{
		return ResourceStrings.ResolveString(1898405059);
	}

	[SpecialName]
	public IEnumerable<string> GetTags()
	{
		return ImageFormatConstants.PrimaryNames;
	}

	[SpecialName]
	public IEnumerable<string> GetAlternateTags()
	{
		return ImageFormatConstants.AlternateNames;
	}

	/// <summary>
	/// Returns a new ParagraphSettings on every call, so no two callers share one settings object.
	/// </summary>
	public ParagraphSettings CreateDefault()
	{
		return new ParagraphSettings();
	}
}
