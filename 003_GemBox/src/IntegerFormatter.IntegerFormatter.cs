using System;
using System.Globalization;
using System.Text;


internal static class IntegerFormatter
{
	/// <summary>
	/// The format letters R, r, A and a pick roman or alphabetic output. An empty format string
	/// gives empty output, and anything else goes to the standard int format in the invariant
	/// culture.
	/// </summary>
	internal static string FormatInteger(int order, string formatter, string defaultFormat)
	{
		switch (formatter)
		{
		case "R":
			return FormatRoman(order, lowerCase: false);
		case "r":
			return FormatRoman(order, lowerCase: true);
		case "A":
			return FormatAlphabetic(order, lowerCase: false);
		case "a":
			return FormatAlphabetic(order, lowerCase: true);
		case "":
			return string.Empty;
		default:
			return order.ToString(defaultFormat, CultureInfo.InvariantCulture);
		}
	}
	private static string FormatRoman(int order, bool lowerCase)
	{
		int[] values = new int[13]
		{
			1000, 900, 500, 400, 100, 90, 50, 40, 10, 9,
			5, 4, 1
		};
		// Values beyond 32768 in magnitude fall back to plain decimal digits, which also keeps
		// roman output from growing without limit.
		if (Math.Abs(order) > 32768)
		{
			return order.ToString(CultureInfo.InvariantCulture);
		}
		if (order == 0)
		{
			return "0";
		}
		string text = string.Empty;
		if (order < 0)
		{
			text += "-";
		}
		order = Math.Abs(order);
		string[] numerals;
		if (lowerCase)
		{
			numerals = new string[13] { "m", "cm", "d", "cd", "c", "xc", "l", "xl", "x", "ix", "v", "iv", "i" };
		}
		else
		{
			numerals = new string[13] { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };
		}
		// Greedy subtraction from largest to smallest. The paired entries such as 900 and 4
		// produce subtractive forms, so 1994 becomes MCMXCIV.
		for (int i = 0; i < values.Length; i++)
		{
			while (order >= values[i])
			{
				text += numerals[i];
				order -= values[i];
			}
		}
		return text;
	}
	private static string FormatAlphabetic(int order, bool lowerCase)
	{
		if (Math.Abs(order) > 32768)
		{
			return order.ToString(CultureInfo.InvariantCulture);
		}
		if (order == 0)
		{
			return "0";
		}
		string text = string.Empty;
		if (order < 0)
		{
			text += "-";
		}
		order = Math.Abs(order);
		// A single letter repeats once per full cycle of 26. For example, 1 gives A, 27 gives AA
		// and 28 gives BB.
		char c = (lowerCase ? ((char)(97 + (order - 1) % 26)) : ((char)(65 + (order - 1) % 26)));
		for (int i = 0; i <= (order - 1) / 26; i++)
		{
			text += c;
		}
		return text;
	}
}
