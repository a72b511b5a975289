/*
 * Turns an integer into text in one of several styles. FormatNumber compares the format string
 * with five resolved names and dispatches to Roman-style or letter-style output (each with a case
 * flag), to an empty result, or otherwise to invariant-culture formatting with defaultFormat. Both
 * helpers share the same range fallback, zero string and sign prefix.
 */
using System;
using System.Globalization;

internal static class NumberFormatter
{
	internal static string FormatNumber(int value, string format, string defaultFormat)
	{
		if (format == ResourceStrings.ResolveString(1898334691))
			return FormatRoman(value, false);
		if (format == ResourceStrings.ResolveString(1898335767))
			return FormatRoman(value, true);
		if (format == ResourceStrings.ResolveString(1898335755))
			return FormatLetters(value, false);
		if (format == ResourceStrings.ResolveString(1898335796))
			return FormatLetters(value, true);
		if (format == ResourceStrings.ResolveString(1898373461))
			return string.Empty;

		return value.ToString(defaultFormat, CultureInfo.InvariantCulture);
	}

	private static string FormatRoman(int value, bool lowerCase)
	{
		// Magnitudes above 32768 fall back to plain decimal digits.
		if (Math.Abs(value) > 32768)
			return value.ToString(CultureInfo.InvariantCulture);

		// Zero is handled before the sign step and returns a fixed resolved string instead of
		// going through the token loop.
		if (value == 0)
			return ResourceStrings.ResolveString(1898413152);

		string result = string.Empty;

		if (value < 0)
			result += ResourceStrings.ResolveString(1898408509);

		value = Math.Abs(value);

		string[] firstDigits;
		if (lowerCase)
		{
			firstDigits = [ResourceStrings.ResolveString(1898417521), ResourceStrings.ResolveString(1898335367), ResourceStrings.ResolveString(1898417457), ResourceStrings.ResolveString(1898335416), ResourceStrings.ResolveString(1898417465), ResourceStrings.ResolveString(1898335409), ResourceStrings.ResolveString(1898417529), ResourceStrings.ResolveString(1898335402), ResourceStrings.ResolveString(1898420862), ResourceStrings.ResolveString(1898335395), ResourceStrings.ResolveString(1898417593), ResourceStrings.ResolveString(1898335444), ResourceStrings.ResolveString(1898417481)];
		}
		else
		{
			firstDigits = [ResourceStrings.ResolveString(1898417241), ResourceStrings.ResolveString(1898335437), ResourceStrings.ResolveString(1898417177), ResourceStrings.ResolveString(1898335430), ResourceStrings.ResolveString(1898418145), ResourceStrings.ResolveString(1898335487), ResourceStrings.ResolveString(1898417185), ResourceStrings.ResolveString(1898335472), ResourceStrings.ResolveString(1898417289), ResourceStrings.ResolveString(1898335465), ResourceStrings.ResolveString(1898417305), ResourceStrings.ResolveString(1898335458), ResourceStrings.ResolveString(1898417209)];
		}

		// Greedy subtraction: values[i] pairs with the token at firstDigits[i], and both arrays
		// hold 13 entries. For example, 1994 takes 1000, 900, 90 and 4, emitting the tokens at
		// indices 0, 1, 5 and 11.
		var values = new[] { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };

		for (int i = 0; i < values.Length; i++)
		{
			while (value >= values[i])
			{
				result += firstDigits[i];
				value -= values[i];
			}
		}

		return result;
	}

	private static string FormatLetters(int value, bool lowerCase)
	{
		if (Math.Abs(value) > 32768)
			return value.ToString(CultureInfo.InvariantCulture);

		if (value == 0)
			return ResourceStrings.ResolveString(1898413152);

		string result = string.Empty;

		if (value < 0)
			result += ResourceStrings.ResolveString(1898408509);

		value = Math.Abs(value);

		char letter;
		if (lowerCase)
		{
			// The letter comes from (value - 1) % 26 and is repeated (value - 1) / 26 + 1 times.
			// In this branch 26 gives one 'z', 28 gives "bb", and 32768 gives 1261 copies of 'h'.
			letter = (char)('a' + ((value - 1) % 26));
		}
		else
		{
			letter = (char)('A' + ((value - 1) % 26));
		}

		for (int i = 0; i <= ((value - 1) / 26); i++)
			result += letter;

		return result;
	}
}
