/*
 * Parses a three-part date in year, month, day order, split on separator characters from the
 * string table, and drops anything after the first space in the day part. Malformed or invalid
 * values raise CodedException, while a year outside 1900 to 9998 raises ChainException with the
 * input text in its message.
 */
using System;

internal sealed class DateParser
{
	public DateParser Instance = new DateParser();

	private DateParser() { }

	public static DateTime ParseDate(string text)
	{
		int year;
		string[] parts = text.Split(StringTable.GetLabel(-535701704).ToCharArray());
		if (parts.Length != 3)
		{
			throw new CodedException(ErrorValue.InvalidValue);
		}

		string dayText = parts[2];
		int month, day;
		int spaceIndex = dayText.IndexOf(' ');
		// Only a space after the first character trims the day, so a trailing time part is
		// ignored.
		if (spaceIndex > 0)
		{
			dayText = dayText.Substring(0, spaceIndex);
		}

		try
		{
			year = int.Parse(parts[0]);
			month = int.Parse(parts[1]);
			day = int.Parse(dayText);
		}
		catch (FormatException)
		{
			throw new CodedException(ErrorValue.InvalidValue);
		}

		// Rejects negative parts, and any input where all three numbers exceed 12.
		if (year < 0 || month < 0 || day < 0 || (year > 12 && month > 12 && day > 12))
		{
			throw new CodedException(ErrorValue.InvalidValue);
		}

		if (year >= 1900 && year < 9999)
		{
			return CreateDate(year, month, day);
		}

		throw new ChainException(StringTable.GetLabel(-535701711) + text + StringTable.GetLabel(-535606213));
	}

	private static DateTime CreateDate(int year, int month, int day)
	{
		if (month < 1 || month > 12)
		{
			throw new CodedException(ErrorValue.InvalidValue);
		}

		var firstDay = new DateTime(year, month, 1, 0, 0, 0);
		// The last day of the month is found as the first day, plus one month, minus one day;
		// February of a leap year gives 29.
		int daysInMonth = firstDay.AddMonths(1).AddDays(-1).Day;
		if (day < 1 || day > daysInMonth)
		{
			throw new CodedException(ErrorValue.InvalidValue);
		}

		return new DateTime(year, month, day);
	}
}
