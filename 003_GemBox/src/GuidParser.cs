using System;
using System.Buffers.Binary;

[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
[System.Diagnostics.DebuggerNonUserCode]
internal static class GuidParser
{
	/// <summary>
	/// The provider is ignored; parsing does not depend on culture.
	/// </summary>
	public static bool TryParseGuid(string text, IFormatProvider provider, out Guid result)
	{
		return Guid.TryParse(text, out result);
	}

	public static bool TryParseExactGuid(ReadOnlySpan<char> text, ReadOnlySpan<char> format, out Guid result)
	{
		return Guid.TryParseExact(text.ToString(), format.ToString(), out result);
	}

	public static bool TryParseGuid(ReadOnlySpan<char> text, IFormatProvider provider, out Guid result)
	{
		return Guid.TryParse(text.ToString(), out result);
	}

	public static bool TryParseGuid(ReadOnlySpan<char> text, out Guid result)
	{
		return Guid.TryParse(text.ToString(), out result);
	}
}
