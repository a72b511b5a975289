using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

internal static class TextUtilities
{
	public static char GetListSeparator(this IFormatProvider formatProvider)
	{
		NumberFormatInfo numberFormat = NumberFormatInfo.GetInstance(formatProvider);
		// A comma decimal separator would make comma-separated numbers ambiguous, so lists switch
		// to a semicolon in such cultures; e.g. "1,5;2,5" instead of "1.5,2.5".
		return numberFormat.NumberDecimalSeparator.Length > 0 && numberFormat.NumberDecimalSeparator[0] == ',' ? ';' : ',';
	}

	/// <summary>
	/// An empty or one-element array counts as all equal.
	/// </summary>
	public static bool AllEqual<T>(T[] array)
	{
		for (int i = 1; i < array.Length; i++)
		{
			if (!EqualityComparer<T>.Default.Equals(array[0], array[i]))
				return false;
		}

		return true;
	}

	public static void Swap<T>(ref T left, ref T right)
	{
		T temp = left;
		left = right;
		right = temp;
	}

	public static string ReplaceBetween(string value, string oldStart, string oldEnd, string newValue)
	{
		int startIndex = value.IndexOf(oldStart, StringComparison.Ordinal);
		if (startIndex < 0)
			return value;

		// The end marker is searched only after the whole start marker, so overlapping markers
		// never match; only the first pair is replaced and both markers are kept.
		int endIndex = value.IndexOf(oldEnd, startIndex + oldStart.Length, StringComparison.Ordinal);
		if (endIndex < 0)
			return value;

		return value.Substring(0, startIndex + oldStart.Length) + newValue + value.Substring(endIndex);
	}

	public static bool IsInAssemblyHierarchy(Type type, string[] values)
	{
		foreach (string value in values)
		{
			if (type.AssemblyQualifiedName!.StartsWith(value, StringComparison.Ordinal))
				return true;
		}

		// Walks up base types until one's assembly-qualified name starts with any given prefix.
		return type.BaseType is null ? false : IsInAssemblyHierarchy(type.BaseType, values);
	}

	/// <summary>
	/// An empty string counts as blank.
	/// </summary>
	public static bool IsBlank(string value)
	{
		foreach (char c in value)
		{
			if (!char.IsWhiteSpace(c))
				return false;
		}

		return true;
	}

	public static string Concatenate(string[] values)
	{
		var builder = new StringBuilder();

		foreach (string value in values)
		{
			builder.Append(value);
		}

		return builder.ToString();
	}

	public static T GetOrCreate<T>([MaybeNull] ref T field) where T : new()
	{
		if (field == null)
			field = new T();

		return field;
	}

	public static string EscapeControlCharacters(string value)
	{
		if (string.IsNullOrEmpty(value))
			return string.Empty;

		// The second alternative matches a space, but only a space that follows an opening
		// parenthesis, so only that space becomes \040; a lone parenthesis or backslash falls to
		// the default branch as a three-digit decimal code, e.g. '(' becomes \040 and '\\' becomes
		// \092.
		return Regex.Replace(value, "\0|\a|\b|\f|\n|\v|\r|\t|\\( |\\)|\\\\", match =>
		{
			switch (match.Value[0])
			{
				case '\0':
					return @"\0";
				case '\a':
					return @"\a";
				case '\b':
					return @"\b";
				case '\f':
					return @"\f";
				case '\v':
					return @"\v";
				case '\n':
					return @"\n";
				case '\r':
					return @"\r";
				case '\t':
					return @"\t";
				case ' ':
					return @"\040";
				default:
					return string.Format(CultureInfo.InvariantCulture, @"\{0:000}", Convert.ToInt32(match.Value[0]));
			}
		});
	}

	public static string StripInvalidCharacters(string value)
	{
		if (string.IsNullOrEmpty(value))
			return value!;

		// The builder is created only at the first invalid character, so a string without one is
		// returned as the same instance.
		StringBuilder? escaped = null;

		for (int i = 0; i < value.Length; i++)
		{
			char current = value[i];

			if (IsValidUnicodeCharacter(current))
			{
				escaped?.Append(current);
			}
			else if (escaped is null)
			{
				escaped = new StringBuilder();
				// Copies the valid prefix before the first invalid character; later invalid
				// characters are skipped.
				escaped.Append(value, 0, i);
			}
		}

		return escaped is null ? value : escaped.ToString();
	}

	public static byte[] ToBytes(string value)
	{
		return ToBytes(value, 0, value.Length);
	}

	public static byte[] ToBytes(string value, int index, int count)
	{
		byte[] result = new byte[count];

		for (int i = 0; i < count; i++)
		{
			// Each char is truncated to its low byte, so characters above 0xFF lose information.
			result[i] = (byte)value[index + i];
		}

		return result;
	}

	/// <summary>
	/// Tab, line feed, carriage return and 0x20 to 0xFFFD are kept; other control characters and
	/// 0xFFFE/0xFFFF are dropped, and surrogates pass through unpaired.
	/// </summary>
	private static bool IsValidUnicodeCharacter(char value) =>
		value == '\t' || value == '\n' || value == '\r' ||
		(value >= 0x20 && value <= 0xFFFD);
}
