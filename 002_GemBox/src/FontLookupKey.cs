/*
 * Immutable key pairing a font name with a Formula style for hashed lookups. Equality needs equal
 * names under string == and Formula.Equals on the styles. The hash combines both parts' hash
 * codes. ToString joins the name and style with a fixed separator and passes the format and
 * provider on to the style.
 */
using System;
using System.Diagnostics;

internal readonly struct FontLookupKey : IEquatable<FontLookupKey>, IFormattable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string fontName;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Formula style;

	public FontLookupKey(string fontName, Formula style)
	{
		this.fontName = fontName;
		this.style = style;
	}

	public string GetFontName() => fontName;

	public Formula GetStyle() => style;

	/// <summary>
	/// A null font name makes GetHashCode throw NullReferenceException, although Equals compares
	/// null names without error.
	/// </summary>
	public override int GetHashCode() => HashCode.Combine(GetFontName().GetHashCode(), GetStyle().GetHashCode());

	public bool Equals(FontLookupKey other)
	{
		if (GetFontName() == other.GetFontName())
			return GetStyle().Equals(other.GetStyle());

		return false;
	}

	public override bool Equals(object obj) => obj is FontLookupKey other && Equals(other);

	public override string ToString() => ToString(null, null);

	public string ToString(string format, IFormatProvider formatProvider) => GetFontName() + ResourceStrings.ResolveString(1898294874) + GetStyle().ToString(format, formatProvider);

	public static bool operator ==(FontLookupKey left, FontLookupKey right) => left.Equals(right);

	public static bool operator !=(FontLookupKey left, FontLookupKey right) => !(left == right);
}
