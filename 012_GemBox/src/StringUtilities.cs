/*
 * Small string and reflection helpers. They pick a list separator that avoids the decimal
 * separator, replace text between markers, and check type-name prefixes up the base chain. Control
 * characters are handled two ways: escaped through a regex callback, or stripped down to the
 * characters IsAllowedCharacter accepts.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

#region StringUtilities

internal static class StringUtilities
{
	#region Methods

	public static char GetListSeparator(this IFormatProvider provider)
	{
		NumberFormatInfo format = NumberFormatInfo.GetInstance(provider);
		// A comma is returned unless the culture's decimal separator starts with a comma, as in
		// 1,5, where a semicolon keeps numbers and lists apart.
		if (format.NumberDecimalSeparator.Length <= 0 || format.NumberDecimalSeparator[0] != ',')
			return ',';
		return ';';
	}

	public static bool AllEqual<T>(T[] values)
	{
		// Empty and single-element arrays count as all equal.
		for (int i = 1; i < values.Length; i++)
		{
			if (!EqualityComparer<T>.Default.Equals(values[0], values[i]))
				return false;
		}
		return true;
	}

	public static void Swap<T>(ref T first, ref T second)
	{
		T temp = first;
		first = second;
		second = temp;
	}

	public static string ReplaceBetween(string text, string start, string end, string replacement)
	{
		int startIndex = text.IndexOf(start, StringComparison.Ordinal);
		if (startIndex < 0)
			return text;

		// The end marker is searched only after the start marker, and both are kept; e.g. "a[x]b"
		// with "[", "]" and "y" gives "a[y]b".
		int endIndex = text.IndexOf(end, startIndex + start.Length, StringComparison.Ordinal);
		if (endIndex < 0)
			return text;

		return text.Substring(0, startIndex + start.Length) + replacement + text.Substring(endIndex);
	}

	public static bool MatchesAnyBaseTypeName(Type type, string[] prefixes)
	{
		foreach (string prefix in prefixes)
		{
			if (type.AssemblyQualifiedName.StartsWith(prefix, StringComparison.Ordinal))
				return true;
		}

		// Recurses through base types until BaseType is null at the top of the chain.
		if ((type = type.BaseType) != null)
			return MatchesAnyBaseTypeName(type, prefixes);

		return false;
	}

	public static bool IsWhiteSpaceOnly(string text)
	{
		// An empty string counts as white space only.
		for (int i = 0; i < text.Length; i++)
		{
			if (!char.IsWhiteSpace(text[i]))
				return false;
		}
		return true;
	}

	public static string Concatenate(string[] parts)
	{
		var builder = new StringBuilder();
		foreach (string part in parts)
			builder.Append(part);
		return builder.ToString();
	}

	public static T GetOrCreate<T>(ref T value) where T : new()
	{
		// Only a null value is replaced, so a non-nullable value type is returned as it is.
		if (value == null)
			value = new T();
		return value;
	}

	public static string EscapeControlCharacters(string text)
	{
		if (string.IsNullOrEmpty(text))
			return string.Empty;

		return Regex.Replace(text, StringResources.GetString(1104239630), Escape);
	}

	public static string StripControlCharacters(string text)
	{
		if (string.IsNullOrEmpty(text))
			return text;

		// The builder is created only at the first disallowed character, copying the prefix before
		// it, so text without such characters comes back as the same instance.
		StringBuilder builder = null;
		for (int i = 0; i < text.Length; i++)
		{
			char ch = text[i];
			if (IsAllowedCharacter(ch))
			{
				builder?.Append(ch);
			}
			else if (builder == null)
			{
				builder = new StringBuilder();
				builder.Append(text, 0, i);
			}
		}

		if (builder == null)
			return text;

		return builder.ToString();
	}

	private static bool IsAllowedCharacter(char ch)
	{
		// Keeps tab, newline, carriage return and everything from space up to U+FFFD; other C0
		// controls and U+FFFE and U+FFFF are dropped.
		return ch == '\t' || ch == '\n' || ch == '\r' || ch >= ' ' && !(ch > 65533);
	}

	public static byte[] ToBytes(string text)
	{
		return ToBytes(text, 0, text.Length);
	}

	public static byte[] ToBytes(string text, int start, int length)
	{
		// Each char is cast to byte, keeping only its low 8 bits; U+00E9 stays 0xE9, but U+0141
		// becomes 0x41.
		byte[] bytes = new byte[length];
		for (int i = 0; i < length; i++)
			bytes[i] = (byte)text[start + i];
		return bytes;
	}

	private static string Escape(Match match)
	{
		char ch = match.Value[0];
		switch (ch)
		{
			case '\0':
				return StringResources.GetString(1104239825);
			case '\u0007':
				return StringResources.GetString(1104239832);
			case '\u0008':
				return StringResources.GetString(1104239811);
			case '\u000C':
				return StringResources.GetString(1104239818);
			case '\n':
				return StringResources.GetString(1104239869);
			case '\r':
				return StringResources.GetString(1104239844);
			case '\t':
				return StringResources.GetString(1104239855);
			case '\u000B':
				return StringResources.GetString(1104239638);
			case ' ':
				return StringResources.GetString(1104334584);
			default:
				// Any other matched character is written from its numeric code using a resource
				// format string.
				return string.Format(CultureInfo.InvariantCulture, StringResources.GetString(1104239641), Convert.ToInt32(ch));
		}
	}

	#endregion
}

#endregion
