/*
 * Formats a double from its raw IEEE 754 bits. The sign is split off first. Zero, and values whose
 * decomposed exponent is below -1022, print as 0.0 or -0.0. Other values become a decimal mantissa
 * and exponent. AppendDigits trims trailing zeros and then hands values below 1 to
 * AppendNegativeExponent and the rest to AppendPositiveExponent, each of which chooses between
 * plain digits and E notation.
 */
using System;
using System.Globalization;
using System.Text;
internal sealed class DoubleFormatter
{
	private DoubleFormatter()
	{
	}
	public static string FormatDouble(double value)
	{
		return FormatRawBits(BitConverter.DoubleToInt64Bits(value));
	}
	public static string FormatRawBits(long bits)
	{
		long num = bits;
		bool flag = num < 0;
		if (flag)
		{
			// Clearing the top bit leaves only the magnitude, so -0.0 and +0.0 both reach the zero
			// check.
			num &= long.MaxValue;
		}
		if (num == 0L)
		{
			if (!flag)
			{
				return "0.0";
			}
			return "-0.0";
		}
		FloatDecomposition decomposition = new FloatDecomposition(num);
		if (decomposition.Exponent() < -1022)
		{
			if (!flag)
			{
				return "0.0";
			}
			return "-0.0";
		}
		// With exponent 1024, only the bit pattern compared below prints as Infinity. Any other
		// pattern loses its sign and continues through normal formatting.
		if (decomposition.Exponent() == 1024)
		{
			if (num == -276939487313920L)
			{
				return "Infinity";
			}
			flag = false;
		}
		DecimalFloat number = decomposition.ToNumber();
		StringBuilder stringBuilder = new StringBuilder(21);
		if (flag)
		{
			stringBuilder.Append('-');
		}
		AppendDigits(stringBuilder, number);
		return stringBuilder.ToString();
	}
	private static void AppendDigits(StringBuilder sb, DecimalFloat rdq)
	{
		DecimalFloat rounded = rdq.RoundMantissa();
		int num = rounded.GetScientificExponent();
		string text;
		if (Math.Abs(num) > 98)
		{
			text = rounded.ToShortString();
			if (text.Length == 16)
			{
				num++;
			}
		}
		else
		{
			text = rounded.MantissaString();
		}
		// Only the digits up to the last non-zero one are written.
		int num2 = CountSignificantDigits(text);
		if (num < 0)
		{
			AppendNegativeExponent(sb, text, num, num2);
		}
		else
		{
			AppendPositiveExponent(sb, text, num, num2);
		}
	}
	private static void AppendNegativeExponent(StringBuilder sb, string digits, int exponent, int digitsCount)
	{
		// num counts the zeros between the point and the first digit. Exponent -3 gives 2, so
		// digits 125 print as 0.00125. When "0.", those zeros and the digits would exceed 20
		// characters, the E- form is used instead.
		int num = -exponent - 1;
		if (IsTooLong(2 + num + digitsCount))
		{
			sb.Append(digits[0]);
			if (digitsCount > 1)
			{
				sb.Append('.');
				sb.Append(digits, 1, digitsCount - 1);
			}
			sb.Append("E-");
			AppendExponent(sb, -exponent);
			return;
		}
		sb.Append("0.");
		for (int num2 = num; num2 > 0; num2--)
		{
			sb.Append('0');
		}
		sb.Append(digits, 0, digitsCount);
	}
	private static void AppendPositiveExponent(StringBuilder sb, string digits, int exponent, int digitsCount)
	{
		// Exponents above 19 use E notation, so digits 15 with exponent 21 give 1.5E21.
		if (exponent > 19)
		{
			sb.Append(digits[0]);
			if (digitsCount > 1)
			{
				sb.Append('.');
				sb.Append(digits, 1, digitsCount - 1);
			}
			sb.Append('E');
			AppendExponent(sb, exponent);
			return;
		}
		// num is the number of digits after the point. Digits 125 with exponent 1 give 12.5.
		// Digits 3 with exponent 2 give num -2, which pads two zeros to make 300, with no decimal
		// point.
		int num = digitsCount - exponent - 1;
		if (num > 0)
		{
			sb.Append(digits, 0, exponent + 1);
			sb.Append('.');
			sb.Append(digits, exponent + 1, num);
			return;
		}
		sb.Append(digits, 0, digitsCount);
		for (int num2 = -num; num2 > 0; num2--)
		{
			sb.Append('0');
		}
	}
	private static bool IsTooLong(int length)
	{
		return length > 20;
	}
	/// <summary>
	/// Returns the length without trailing zeros, so "1200" gives 2. A string of only zeros throws.
	/// </summary>
	private static int CountSignificantDigits(string s)
	{
		int num = s.Length - 1;
		while (s[num] == '0')
		{
			num--;
			if (num < 0)
			{
				throw new Exception(StringTable.GetLabel(-535809756));
			}
		}
		return num + 1;
	}
	/// <summary>
	/// Exponents below 10 get a leading zero, so 5 is written as 05.
	/// </summary>
	private static void AppendExponent(StringBuilder sb, int n)
	{
		if (n < 10)
		{
			sb.Append('0');
			sb.Append((char)(48 + n));
		}
		else
		{
			sb.Append(n);
		}
	}
}
