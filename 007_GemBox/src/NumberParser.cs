using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;

/// <summary>
/// Provides methods for parsing unsigned 16-bit integers.
/// </summary>
[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
internal static class NumberParser
{
	/// <summary>
	///  Converts the string representation of a number in a culture-specific format to its 16-bit unsigned integer equivalent. A return value indicates whether the conversion succeeded or failed.
	/// </summary>
	/// <param name="s">A string containing a number to convert.</param>
	/// <param name="provider">An object that supplies culture-specific formatting information about s.</param>
	/// <param name="result">When this method returns, contains the 16-bit unsigned integer value equivalent to the number contained in s if the conversion succeeded, or zero if the conversion failed. The conversion fails if the s parameter is null, is not in a valid format, or represents a number less than MinValue or greater than MaxValue. This parameter is passed uninitialized.</param>
	/// <returns>true if the s parameter was converted successfully; otherwise, false.</returns>
	public static bool TryParseUShort(string s, IFormatProvider provider, out ushort result)
	{
		// NumberStyles.Integer allows leading and trailing white space and a leading sign. "-0"
		// parses as 0, while "-1" and "65536" fail.
		return ushort.TryParse(s, NumberStyles.Integer, provider, out result);
	}

	/// <summary>
	///  Converts the UTF-8 representation of a number in a culture-specific format to its 16-bit unsigned integer equivalent. A return value indicates whether the conversion succeeded or failed.
	/// </summary>
	/// <param name="utf8Text">The read-only UTF-8 span containing the string representation of the number to parse.</param>
	/// <param name="provider">An object that supplies culture-specific formatting information about utf8Text.</param>
	/// <param name="result">When this method returns, contains the 16-bit unsigned integer value equivalent to the number contained in utf8Text if the conversion succeeded, or zero if the conversion failed. This parameter is passed uninitialized.</param>
	/// <returns>true if utf8Text was converted successfully; otherwise, false.</returns>
	public static bool TryParseUShort(ReadOnlySpan<byte> utf8Text, IFormatProvider provider, out ushort result)
	{
		// The bytes are copied and decoded to a string first, because this target framework has no
		// span-based parsing. Invalid UTF-8 is decoded with replacement characters, so the parse
		// fails rather than throwing.
		return ushort.TryParse(Encoding.UTF8.GetString(utf8Text.ToArray()), NumberStyles.Integer, provider, out result);
	}

	/// <summary>
	/// Converts the character span representation of a number to its 16-bit unsigned integer equivalent.
	/// </summary>
	/// <param name="s">A character span containing the characters representing a number to convert.</param>
	/// <param name="result">When this method returns, contains the 16-bit unsigned integer value equivalent to the number contained in s, if the conversion succeeded, or zero if the conversion failed. The conversion fails if the s parameter is empty, is not of the correct format, or represents a number less than MinValue or greater than MaxValue. This parameter is passed uninitialized; any value originally supplied in result will be overwritten.</param>
	/// <returns>true if s was converted successfully; otherwise, false.</returns>
	public static bool TryParseUShort(ReadOnlySpan<char> s, out ushort result)
	{
		// Uses the current culture and NumberStyles.Integer, the same defaults as
		// ushort.TryParse(string).
		return ushort.TryParse(s.ToString(), out result);
	}

	/// <summary>
	///  Converts the character span representation of a number in a culture-specific format to its 16-bit unsigned integer equivalent. A return value indicates whether the conversion succeeded or failed.
	/// </summary>
	/// <param name="s">A character span containing a number to convert.</param>
	/// <param name="provider">An object that supplies culture-specific formatting information about s.</param>
	/// <param name="result">When this method returns, contains the 16-bit unsigned integer value equivalent to the number contained in s if the conversion succeeded, or zero if the conversion failed. The conversion fails if the s parameter is empty, is not in a valid format, or represents a number less than MinValue or greater than MaxValue. This parameter is passed uninitialized.</param>
	/// <returns>true if the s parameter was converted successfully; otherwise, false.</returns>
	public static bool TryParseUShort(ReadOnlySpan<char> s, IFormatProvider provider, out ushort result)
	{
		return ushort.TryParse(s.ToString(), NumberStyles.Integer, provider, out result);
	}

	/// <summary>
	///  Converts the character span representation of a number in a specified style and culture-specific format to its 16-bit unsigned integer equivalent. A return value indicates whether the conversion succeeded or failed.
	/// </summary>
	/// <param name="s">A character span containing a number to convert.</param>
	/// <param name="style">A bitwise combination of enumeration values that indicate the permitted format of s.</param>
	/// <param name="provider">An object that supplies culture-specific formatting information about s.</param>
	/// <param name="result">When this method returns, contains the 16-bit unsigned integer value equivalent to the number contained in s if the conversion succeeded, or zero if the conversion failed. The conversion fails if the s parameter is empty, is not in a format compliant with style, or represents a number less than MinValue or greater than MaxValue. This parameter is passed uninitialized.</param>
	/// <returns>true if the s parameter was converted successfully; otherwise, false.</returns>
	public static bool TryParseUShort(ReadOnlySpan<char> s, NumberStyles style, IFormatProvider provider, out ushort result)
	{
		// An invalid style value makes ushort.TryParse throw ArgumentException instead of
		// returning false.
		return ushort.TryParse(s.ToString(), style, provider, out result);
	}

	/// <summary>
	/// Same as the string overload with a style, after decoding the bytes as UTF-8. An invalid
	/// style throws rather than returning false.
	/// </summary>
	public static bool TryParseUShort(ReadOnlySpan<byte> utf8Text, NumberStyles style, IFormatProvider provider, out ushort result)
	{
		return ushort.TryParse(Encoding.UTF8.GetString(utf8Text.ToArray()), style, provider, out result);
	}

	/// <summary>
	/// Converts the UTF-8 representation of a number to its 16-bit unsigned integer equivalent.
	/// </summary>
	/// <param name="utf8Text">A UTF-8 span containing the characters representing a number to convert.</param>
	/// <param name="result">When this method returns, contains the 16-bit unsigned integer value equivalent to the number contained in utf8Text, if the conversion succeeded, or zero if the conversion failed. This parameter is passed uninitialized; any value originally supplied in result will be overwritten.</param>
	/// <returns>true if utf8Text was converted successfully; otherwise, false.</returns>
	public static bool TryParseUShort(ReadOnlySpan<byte> utf8Text, out ushort result)
	{
		// A null provider means the current culture's number format is used.
		return ushort.TryParse(Encoding.UTF8.GetString(utf8Text.ToArray()), NumberStyles.Integer, null, out result);
	}
}
