/*
 * Formats values with a number format string, optionally padding the result with spaces to the
 * digit counts the format implies. The constructor counts the '#' and '0' placeholders before and
 * after '.' and keeps them as minimums. Format runs NumberFormatter, and Pad compares the digits
 * in the output against those minimums. The inspection methods read the stored format text, which
 * is the format doubled when repeatFormat is set.
 */
using System;
using System.Globalization;

internal sealed class NumberFormatter2 : IFormatter
{
	private string formatText;
	private int minIntegerDigits;
	private int minFractionDigits;

	public NumberFormatter2(string format, bool padIntegerPart, bool padFractionPart, bool repeatFormat)
	{
		if (string.IsNullOrEmpty(format))
			throw new ArgumentNullException(StringTable.GetLabel(-535099313));

		// The non-short-circuit '|' has the same result as '||' here, because both operands are
		// plain booleans.
		if (padIntegerPart | padFractionPart)
		{
			int integerDigits, fractionDigits;
			CountFormatDigits(format, out integerDigits, out fractionDigits);
			if (padIntegerPart)
				SetMinIntegerDigits(integerDigits);
			if (padFractionPart)
				SetMinFractionDigits(fractionDigits);
		}

		// With repeatFormat, the format is joined to itself around a StringTable separator, so the
		// stored text holds it twice.
		SetFormatText(repeatFormat ? format + StringTable.GetLabel(-535713547) + format : format);
	}

	public string GetFormatText()
	{
		return formatText;
	}

	private void SetFormatText(string value)
	{
		formatText = value;
	}

	public int GetMinIntegerDigits()
	{
		return minIntegerDigits;
	}

	private void SetMinIntegerDigits(int value)
	{
		minIntegerDigits = value;
	}

	public int GetMinFractionDigits()
	{
		return minFractionDigits;
	}

	private void SetMinFractionDigits(int value)
	{
		minFractionDigits = value;
	}

	public bool HasThousandsSeparator()
	{
		return GetFormatText().Contains(StringTable.GetLabel(-535817293));
	}

	public bool HasScientificNotation()
	{
		return GetFormatText().IndexOf('E') >= 0 || GetFormatText().IndexOf('e') >= 0;
	}

	/// <summary>
	/// Counts '0', '#' and '?' after the first '.' of the first section only, stopping at ';'. For
	/// "0.00#;0.0" it returns 3.
	/// </summary>
	public int CountDecimalPlaceholders()
	{
		int count = 0;
		bool afterDecimalPoint = false;
		string format = GetFormatText();
		for (int i = 0; i < format.Length; i++)
		{
			char c = format[i];
			if (c == ';')
				break;
			if (c == '.')
				afterDecimalPoint = true;
			else if (afterDecimalPoint && (c == '0' || c == '#' || c == '?'))
				count++;
		}

		return count;
	}

	public string Format(object value)
	{
		// When the separator text is present, FormatFraction is used and the result is returned
		// without padding.
		if (HasThousandsSeparator())
			return NumberFormatter.FormatFraction(value, GetFormatText(), null);

		string text = NumberFormatter.Format(value, GetFormatText(), null);
		if (GetMinIntegerDigits() <= 0 && GetMinFractionDigits() <= 0)
			return text;

		return Pad(text);
	}

	/// <summary>
	/// Adds spaces rather than zeros. For the format "000.00" with both pads, the minimums are 3
	/// and 2; formatted text "5.5" counts 1 and 1, so 2 spaces go on the left and 1 on the right,
	/// giving "  5.5 ".
	/// </summary>
	private string Pad(string text)
	{
		int integerDigits, fractionDigits;
		CountDigits(text, out integerDigits, out fractionDigits);

		if (GetMinIntegerDigits() > 0 && GetMinIntegerDigits() > integerDigits)
			text = text.PadLeft(text.Length + GetMinIntegerDigits() - integerDigits);

		if (GetMinFractionDigits() > 0 && GetMinFractionDigits() > fractionDigits)
			text = text.PadRight(text.Length + GetMinFractionDigits() - fractionDigits);

		return text;
	}

	private static void CountDigits(string text, out int integerDigits, out int fractionDigits)
	{
		bool afterDecimalSeparator = false;
		integerDigits = 0;
		fractionDigits = 0;

		foreach (char c in text)
		{
			if (char.IsDigit(c))
			{
				if (afterDecimalSeparator)
					fractionDigits++;
				else
					integerDigits++;
			}
			else if (c.ToString(CultureInfo.CurrentCulture) == CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)
				afterDecimalSeparator = true;
		}
	}

	/// <summary>
	/// Always splits on '.' regardless of culture, and scans the whole format string without
	/// stopping at ';'.
	/// </summary>
	private static void CountFormatDigits(string format, out int integerDigits, out int fractionDigits)
	{
		bool afterDecimalPoint = false;
		integerDigits = 0;
		fractionDigits = 0;

		foreach (char c in format)
		{
			if (c == '#' || c == '0')
			{
				if (afterDecimalPoint)
					fractionDigits++;
				else
					integerDigits++;
			}
			else if (c == '.')
				afterDecimalPoint = true;
		}
	}
}
