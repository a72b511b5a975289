/*
 * Holds two scheme font names, "major" and "minor". Setting either to null or empty restores its
 * fixed default, so the getters never return null or empty, and either can be looked up by its
 * scheme key.
 */
using System.Diagnostics;

namespace GemBox.Spreadsheet.Styles;

internal sealed class FontScheme
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private const string MajorDefault = "Cambria";

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private const string MinorDefault = "Calibri";

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string major = MajorDefault;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string minor = MinorDefault;

	public string Major
	{
		get => major;
		set => major = string.IsNullOrEmpty(value) ? MajorDefault : value;
	}

	public string Minor
	{
		get => minor;
		set => minor = string.IsNullOrEmpty(value) ? MinorDefault : value;
	}

	/// <summary>
	/// Keys match exactly and are case-sensitive: any other key, such as "Major", gives null.
	/// </summary>
	public string? this[string scheme]
		=> scheme switch
		{
			"major" => major,
			"minor" => minor,
			_ => null
		};
}
