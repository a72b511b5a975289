/*
 * Turns cell values into display text. Format applies a .NET format string, with special handling
 * for the first 1900 date and for day-name formats on early dates, and supplies a default pattern
 * for numbers given none. FormatFraction renders numbers as fractions, using the nested
 * FractionPattern parser to read the widths of numerator and denominator placeholders and any
 * fixed denominator.
 */
using System;
using System.Globalization;
using GemBox.Spreadsheet;

internal static class NumberFormatter
{
	#region Format

	public static string Format(object value, string format, IFormatProvider provider)
	{
		var dateTime = default(DateTime);
		bool use1900LeapDayBug = false, useLeapYearBugFormat = false;

		if (value is DateTime)
		{
			dateTime = (DateTime)value;

			if (dateTime == Utilities.StartDate1900)
			{
				// Set '5' (fifth day, year 1900) to '0' (zero day, year 1899/1900).
				value = dateTime.AddDays(5);
				use1900LeapDayBug = true;
			}

			// Early dates formatted with a day name (three or more d characters) have their
			// weekday names shifted back by one day after formatting.
			if (dateTime < Utilities.LeapYearBugEndDate && NumberFormatter.RequiresLeapYearBugSupport(format))
				useLeapYearBugFormat = true;
		}

		if (value is IFormattable)
		{
			if (string.IsNullOrEmpty(format) && IsNumberTypeCode(Convert.GetTypeCode(value)))
				format = Math.Abs(Convert.ToDouble(value, CultureInfo.InvariantCulture)) < 1 ? "0.0######" : "0.0";

			var result = ((IFormattable)value).ToString(format, provider);

			if (use1900LeapDayBug)
				result = result.Replace('5', '0');

			if (useLeapYearBugFormat)
				result = FixDaysOfWeekInDateFormat(result, dateTime);

			return result;
		}

		if (value is IConvertible)
			return ((IConvertible)value).ToString(provider);

		return (value != null ? value.ToString() : null) ?? string.Empty;
	}
	public static string Format(object value)
	{
		return NumberFormatter.Format(value, null, null);
	}
	#endregion Format

	#region IsNumberTypeCode
	private static bool IsNumberTypeCode(TypeCode typeCode)
	{
		switch (typeCode)
		{
			case TypeCode.SByte:
			case TypeCode.Byte:
			case TypeCode.Int16:
			case TypeCode.UInt16:
			case TypeCode.Int32:
			case TypeCode.UInt32:
			case TypeCode.Int64:
			case TypeCode.UInt64:
			case TypeCode.Single:
			case TypeCode.Double:
			case TypeCode.Decimal:
				return true;
			default:
				return false;
		}
	}
	#endregion IsNumberTypeCode

	#region RequiresLeapYearBugSupport
	private static bool RequiresLeapYearBugSupport(string format)
	{
		if (String.IsNullOrEmpty(format))
			return false;

		var inString = false;

		// Quoted text is skipped and a backslash skips the next character; only an unquoted run of
		// three or more d or D counts, so ddd returns true while dd or a quoted ddd returns false.
		for (int i = 0; i < format.Length; i++)
		{
			var c = format[i];

			if (c == '"')
			{
				inString = !inString;

			}
			else if (!inString)
			{
				if (c == '\\')
				{
					i++;
				}
				else if (c == 'd' || c == 'D') // Day symbol.
				{
					int dayLength = 1;

					while (i + 1 < format.Length && (format[i + 1] == 'd' || format[i + 1] == 'D'))
					{
						dayLength++;
						i++;
					}
					if (dayLength >= 3)
						return true;
				}
			}
		}
		return false;
	}
	#endregion RequiresLeapYearBugSupport

	#region FixDaysOfWeekInDateFormat
	private static string FixDaysOfWeekInDateFormat(string result, DateTime dateTime)
	{
		string dayOfWeek, dayOfWeek2, dayOfWeekShort, dayOfWeekShort2;

		var dayOfMonth = dateTime.DayOfWeek;
		var dayOfMonth2 = dateTime.AddDays(-1).DayOfWeek;
		dayOfWeek = dayOfMonth.ToString();
		dayOfWeek2 = dayOfMonth2.ToString();
		dayOfWeekShort = dayOfWeek.Substring(0, 3);
		dayOfWeekShort2 = dayOfWeek2.Substring(0, 3);

		// The full name is replaced first; doing the short name first would turn Tuesday into
		// Monsday when shifting to Monday.
		return result.Replace(dayOfWeek, dayOfWeek2).Replace(dayOfWeekShort, dayOfWeekShort2);
	}
	#endregion FixDaysOfWeekInDateFormat

	#region FormatFraction
	public static string FormatFraction(object value, string format, IFormatProvider provider)
	{
		int fractionNumerator, fractionDenominator;

		var d = Convert.ToDouble(value, CultureInfo.InvariantCulture);

		var fractionFormatInfo = new FractionPattern(format);
		// A pattern the parser rejects falls back to ordinary numeric formatting with the whole
		// format string.
		if (fractionFormatInfo.IsInvalid())
			return d.ToString(format, provider);

		int maxDigits, maxDenominator;
		string resultString;

		double whole = Math.Truncate(d);
		double fraction = Math.Abs(d - whole);
		int numerator = 0;
		int denominator = 1;

		if (fractionFormatInfo.HasFixedDenominator())
		{
			denominator = fractionFormatInfo.GetFixedDenominator();
			// Fixed denominator example: 0.3 with ?/8 gives 0.3 * 8 = 2.4, rounded to 2/8.
			numerator = (int)Math.Round(fraction * denominator);
		}
		else
		{
			// If specific denominator is not enforced, then find the closest fraction.
			fractionNumerator = 0;
			fractionDenominator = 1;

			double smallestError = 1;
			// One placeholder gives a limit of 9, two give 99.
			maxDigits = (int)Math.Pow(10, fractionFormatInfo.GetDenominatorWidth()) - 1;
			maxDenominator = maxDigits;

			// Walks numerator and denominator up from 0/1, each step taking whichever neighbour is
			// closer to the fraction, and keeps the closest pair seen; an exact match stops it.
			// For 0.5 with limit 9 it visits 0/1, then 0/2, then 1/2 with zero error.
			do
			{
				if (Math.Abs(fraction - (double)fractionNumerator / fractionDenominator) < smallestError)
				{
					smallestError = Math.Abs(fraction - (double)fractionNumerator / fractionDenominator);
					numerator = fractionNumerator;
					denominator = fractionDenominator;
				}
				if (smallestError == 0)
					break;

				if (fractionDenominator == maxDenominator)
				{
					fractionNumerator++;
				}
				else if (fractionNumerator == maxDigits)
				{
					fractionDenominator++;
				}
				else if (Math.Abs(fraction - (double)(fractionNumerator + 1) / fractionDenominator) < Math.Abs(fraction - (double)fractionNumerator / (fractionDenominator + 1))
					&& fractionNumerator < fractionDenominator)
				{
					fractionNumerator++;
				}
				else
				{
					fractionDenominator++;
				}

			} while (fractionNumerator < maxDenominator || fractionDenominator < maxDigits);
		}

		if (fractionFormatInfo.HasWholePart())
			numerator = (d < 0 ? -numerator : numerator) + (int)(denominator * (Math.Truncate(d)));

		string numberPart;

		// A zero numerator with a separate whole part prints as blanks as wide as the fraction, so
		// 2.0 with # ?/? shows the whole part followed by three blanks in place of ?/?.
		if (!fractionFormatInfo.HasWholePart() && numerator == 0)
			numberPart = new string(' ', fractionFormatInfo.GetIntegerWidth() + fractionFormatInfo.GetDenominatorWidth() + 1);
		else
			numberPart = numerator.ToString(CultureInfo.InvariantCulture).PadLeft(fractionFormatInfo.GetIntegerWidth()) + "/" + denominator.ToString(CultureInfo.InvariantCulture).PadRight(fractionFormatInfo.GetDenominatorWidth());

		int primaryFormatInfoIndex = format.IndexOf('?');

		var primaryFormatInfo = format.Substring(0, primaryFormatInfoIndex);
		if (primaryFormatInfo.Length == 0)
		{
			resultString = String.Empty;
		}
		else if (primaryFormatInfo.Trim() == "-" && whole == 0 && d < 0)
		{
			// Ensures that for *-# ?/2 format for -0.5 returns " -" back, instead of "- " (note the space after character -).
			resultString = " -";
		}
		else
		{
			resultString = whole.ToString(format.Substring(0, primaryFormatInfoIndex), provider);
		}

		// The text before the first ? formats the whole part, the fraction follows, and any format
		// text after the consumed pattern is appended as is.
		return resultString + numberPart + format.Substring(primaryFormatInfoIndex + fractionFormatInfo.GetLength());
	}

	private sealed class FractionPattern
	{
		int length;
		bool hasWholePart;
		int integerWidth;
		int denominatorWidth;
		bool isInvalid = false;

		int fixedDenominator = -1;

		public FractionPattern(string format)
		{
			int denominatorStartIndex = format.IndexOf('?');
			string specificDenominator = string.Empty;

			char ch;
			int value;
			bool isNumeratorPart = true;
			int i;

			// Scanning starts at the first ?: question marks before the slash set the numerator
			// width and any other character there marks the pattern invalid; after the slash,
			// digits build a fixed denominator, question marks add denominator width, and any
			// other character ends the scan.
			for (i = denominatorStartIndex; i < format.Length; i++)
			{
				ch = format[i];

				if (isNumeratorPart)
				{
					if (ch == '/')
					{
						isNumeratorPart = false;
					}
					else if (ch == '?')
					{
						value = GetIntegerWidth();
						SetIntegerWidth(++value);
					}
					else
					{
						SetInvalid(true);
						return;
					}
				}
				else
				{
					// Specific denominator value.
					if (Char.IsDigit(ch))
					{
						specificDenominator += ch.ToString();
					}
					else if (ch == '?')
					{
						value = GetDenominatorWidth();
						SetDenominatorWidth(++value);
					}
					else
					{
						break;
					}
				}
			}

			// Digits mixed with ? in the denominator are invalid; otherwise the length counts the
			// scanned characters, so # ??/?? yields widths 2 and 2 and length 5.
			if (GetDenominatorWidth() > 0 && specificDenominator.Length != 0)
			{
				SetInvalid(true);
			}
			else
			{
				if (specificDenominator.Length != 0)
				{
					SetFixedDenominator(Int32.Parse(specificDenominator, CultureInfo.InvariantCulture));
					SetDenominatorWidth(specificDenominator.Length);
				}

				SetLength(i - denominatorStartIndex);

				// True only when no # and no 0 appear before the first ?.
				SetWholePart(
					(format.IndexOf('#') == -1 || denominatorStartIndex < format.IndexOf('#'))
					&& (format.IndexOf('0') == -1 || denominatorStartIndex < format.IndexOf('0')));
			}
		}
		public int GetLength() { return length; }
		private void SetLength(int value)
		{
			length = value;
		}

		public bool HasWholePart() { return hasWholePart; }
		private void SetWholePart(bool value)
		{
			hasWholePart = value;
		}

		public int GetIntegerWidth() { return integerWidth; }
		private void SetIntegerWidth(int value)
		{
			integerWidth = value;
		}

		public int GetDenominatorWidth() { return denominatorWidth; }
		private void SetDenominatorWidth(int value)
		{
			denominatorWidth = value;
		}

		public int GetFixedDenominator() { return fixedDenominator; }
		private void SetFixedDenominator(int value)
		{
			fixedDenominator = value;
		}

		public bool HasFixedDenominator() { return !(GetFixedDenominator() == -1); }

		public bool IsInvalid() { return isInvalid; }
		private void SetInvalid(bool value)
		{
			isInvalid = value;
		}
	}
	#endregion FormatFraction
}
