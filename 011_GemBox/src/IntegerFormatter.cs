/*
 * Converts an integer to text according to a format token: Roman numerals or repeated letters in
 * either case, an empty string for "custom", and otherwise .NET numeric formatting with
 * formatString. The Roman and letter paths share the same guards: magnitudes above 0x8000 fall
 * back to plain digits, zero becomes "N", and negatives get a leading minus.
 */
using System;
using System.Globalization;

internal static class IntegerFormatter
{
	internal static string FormatInteger(int number, string format, string formatString)
	{
		if (format == "I")
			return FormatRoman(number, false);
		else if (format == "i")
			return FormatRoman(number, true);
		else if (format == "A")
			return FormatAlphabetic(number, false);
		else if (format == "a")
			return FormatAlphabetic(number, true);
		else if (format == "custom")
			return string.Empty;

		return number.ToString(formatString, CultureInfo.InvariantCulture);
	}

	private static string FormatRoman(int number, bool lowercase)
	{
		if (Math.Abs(number) > 0x8000)
			return number.ToString(CultureInfo.InvariantCulture);
		if (number == 0)
			return "N";

		string result = string.Empty;
		if (number < 0)
			result += "-";

		number = Math.Abs(number);

		var symbols = (lowercase) ?
			new[] { "m", "cm", "d", "cd", "c", "xc", "l", "xl", "x", "ix", "v", "iv", "i" } :
			new[] { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };
			
		int[] values = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };

		for (int i = 0; i < values.Length; i++) {
			// Greedy subtraction with the largest value first; for example, 1994 becomes M, CM,
			// XC, IV, giving "MCMXCIV".
			for (; number >= values[i]; number -= values[i])
				result += symbols[i];
		}

		return result;
	}

	private static string FormatAlphabetic(int number, bool lowercase)
	{
		if (Math.Abs(number) > 0x8000)
			return number.ToString(CultureInfo.InvariantCulture);
		if (number == 0)
			return "N";

		string result = string.Empty;
		if (number < 0)
			result += "-";

		number = Math.Abs(number);

		// The letter cycles every 26, so 28 gives index (27 % 26) = 1, which is 'B'.
		char letter = lowercase ? (char) ('a' + ((number - 1) % 26)) : (char) ('A' + ((number - 1) % 26));
		// Repeats (number - 1) / 26 + 1 times, so 28 yields "BB" and 26 yields "Z".
		for (int i = 0; i <= ((number - 1) / 26); i++) {
			result += letter.ToString();
		}

		return result;
	}
}
