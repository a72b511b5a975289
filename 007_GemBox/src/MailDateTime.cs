/*
 * Parses and formats mail header dates. ParseDate(string) wraps the text in a StringCharReader and
 * runs the scanner steps in a fixed order: an optional day name with comma, then day, month name
 * and year, then hours, minutes and optional seconds, then a required zone. Each step skips
 * comments and whitespace behind it, and any failure falls back to DateTime.Parse. FormatDate
 * writes the same day-name, day, month, year and time layout with a numeric zone, optionally
 * quoted. FormatUtcDateTime writes an ISO-style UTC stamp with milliseconds.
 */
using System;
using System.Globalization;
using System.Text;

internal static class MailDateTime
{
	#region Public Membres

	#region Parse

	public static DateTime ParseDate(DisposableBase scanner)
	{
		ParseDayOfWeek(scanner);

		int day, month, year;
		ParseDate(scanner, out day, out month, out year);

		int hour, minute, second;
		ParseTime(scanner, out hour, out minute, out second);

		// The zone comes back in minutes east of UTC, so subtracting it turns wall-clock time into
		// UTC: a zone of +0130 (90 minutes) moves 10:00 back to 08:30 UTC.
		return new DateTime(year, month, day, hour, minute, second, DateTimeKind.Utc).AddMinutes(-ParseZone(scanner));
	}

	public static DateTime ParseDate(string text)
	{
		try
		{
			using (DisposableBase scanner = new StringCharReader(text))
			{
				return ParseDate(scanner);
			}
		}
		catch
		{
			// Any exception from the scanner path lands here, including an out-of-range DateTime.
			// The fallback assumes local time when the text has no zone, and it can itself throw
			// FormatException.
			return DateTime.Parse(text, CultureInfo.InvariantCulture,
				DateTimeStyles.AllowLeadingWhite | DateTimeStyles.AllowTrailingWhite | DateTimeStyles.AllowInnerWhite | DateTimeStyles.AssumeLocal);
		}
	}

	#endregion

	#region Format

	public static string FormatDate(DateTime dateTime)
	{
		return FormatDateCore(dateTime, false);
	}

	public static string FormatQuotedDate(DateTime dateTime)
	{
		return FormatDateCore(dateTime, true);
	}

	public static string FormatDateCore(DateTime dateTime, bool addQuotes)
	{
		// Capacity 31 fits the unquoted result: 25 characters of date and time plus a 6-character
		// zone. The maximum of 34 leaves room for both quotes and for the extra colon of the
		// local-zone step.
		var builder = new StringBuilder(31, 34);

		if (addQuotes)
		{
			builder.Append('"');
		}

		builder.AppendFormat(CultureInfo.InvariantCulture, "{0:ddd, dd MMM yyyy HH:mm:ss}", dateTime);

		switch (dateTime.Kind)
		{
			case DateTimeKind.Local:
				builder.AppendFormat(CultureInfo.InvariantCulture, " {0:zzz}", dateTime);
				// The zzz specifier writes the offset with a colon, such as +05:30; removing the
				// third character from the end yields +0530.
				builder.Remove(builder.Length - 3, 1);
				break;

			case DateTimeKind.Utc:
				builder.Append(" +0000");
				break;

			default:
				// An Unspecified kind gets -0000, which keeps it apart from the +0000 written for
				// UTC.
				builder.Append(" -0000");
				break;
		}

		if (addQuotes)
		{
			builder.Append('"');
		}

		return builder.ToString();
	}

	#endregion

	public static string FormatUtcDateTime(DateTime dateTime)
	{
		DateTime utcDateTime = dateTime.ToUniversalTime();

		// After ToUniversalTime the kind is Utc, so the K specifier always writes Z. The seven
		// fraction digits are cut to three, giving milliseconds without rounding.
		return utcDateTime.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'", CultureInfo.InvariantCulture) + utcDateTime.ToString("fffffff", CultureInfo.InvariantCulture).Substring(0, 3) + utcDateTime.ToString("K", CultureInfo.InvariantCulture);
	}

	#endregion

	#region Private Members

	private static void ParseDayOfWeek(DisposableBase scanner)
	{
		// The day name is optional: when the next character is not a letter, nothing is consumed
		// and parsing moves on to the day number.
		if (MimeTokens.IsAlpha(scanner.GetSecondaryCode()))
		{
			StringBuilder day = new StringBuilder(3, 3);
			MimeTokens.ReadToken(scanner, day, TokenKind.Alpha, true, true, false);

			MimeTokens.SkipCFWS(scanner, true);

			// A day name must be followed by a comma, possibly after comments or whitespace, or
			// the whole parse fails.
			if (scanner.GetSecondaryCode() != ',')
			{
				throw new FormatException(StringPool.GetString(-1530332256));
			}
			else
			{
				scanner.Advance();
				MimeTokens.SkipCFWS(scanner, true);
				return;
			}
		}
	}

	private static void ParseDate(DisposableBase scanner, out int day, out int month, out int year)
	{
		MimeTokens.ReadInt(scanner, true, out day);
		MimeTokens.SkipCFWS(scanner, true);

		StringBuilder monthName = new StringBuilder();
		MimeTokens.ReadToken(scanner, monthName, TokenKind.Alpha, true, true, false);
		MimeTokens.SkipCFWS(scanner, true);

		// The lookup is exact and case-sensitive against the invariant abbreviations, so Jan gives
		// index 0 and month 1, while JAN fails.
		month = Array.IndexOf(CultureInfo.InvariantCulture.DateTimeFormat.AbbreviatedMonthNames, monthName.ToString());
		if (month < 0)
		{
			throw new FormatException(StringPool.GetString(-1530332179));
		}
		month = month + 1;

		MimeTokens.ReadInt(scanner, true, out year);
		MimeTokens.SkipCFWS(scanner, true);

		// Short years are widened: 49 becomes 2049, 99 becomes 1999 and 105 becomes 2005, while
		// four-digit years pass unchanged.
		if (year < 50)
		{
			year = year + 2000;
		}
		else if (year < 1000)
		{
			year = year + 1900;
		}
	}

	private static void ParseTime(DisposableBase scanner, out int hours, out int minutes, out int seconds)
	{
		MimeTokens.ReadInt(scanner, true, out hours);

		MimeTokens.SkipCFWS(scanner, true);
		if (scanner.GetSecondaryCode() != ':')
		{
			throw new FormatException(StringPool.GetString(-1530332176));
		}
		scanner.Advance();

		MimeTokens.SkipCFWS(scanner, true);
		MimeTokens.ReadInt(scanner, true, out minutes);

		MimeTokens.SkipCFWS(scanner, true);
		// Seconds are optional; without a second colon they default to 0.
		if (scanner.GetSecondaryCode() == ':')
		{
			scanner.Advance();

			MimeTokens.SkipCFWS(scanner, true);
			MimeTokens.ReadInt(scanner, true, out seconds);

			MimeTokens.SkipCFWS(scanner, true);
		}
		else
		{
			seconds = 0;
		}
	}

	private static int ParseZone(DisposableBase scanner)
	{
		int offsetMinutes = 0;

		if (scanner.GetSecondaryCode() == '+' || scanner.GetSecondaryCode() == '-')
		{
			MimeTokens.ReadInt(scanner, false, out offsetMinutes);

			int offsetHours, offsetMin;
			// The numeric zone is read as one hhmm integer and then split: 530 gives 5 hours and
			// 30 minutes, or 330 minutes. Integer division truncates toward zero, so -530 splits
			// into -5 and -30 and gives -330.
			offsetHours = offsetMinutes / 100;
			offsetMin = offsetMinutes - (offsetHours * 100);
			offsetMinutes = (offsetHours * 60) + offsetMin;
		}
		else if (MimeTokens.IsAlpha(scanner.GetSecondaryCode()))
		{
			StringBuilder timeZoneName = new StringBuilder();
			MimeTokens.ReadToken(scanner, timeZoneName, TokenKind.Alpha, false, true, false);

			if (timeZoneName.Length == 1)
			{
				char timeZone = Char.ToUpperInvariant(timeZoneName[0]);

				if (timeZone < 'A' || timeZone == 'J' || timeZone > 'Z')
				{
					throw new FormatException(StringPool.GetString(-1530333140));
				}

				if (timeZone < 'J')
				{
					// A - I
					offsetMinutes = -(timeZone - ('A' - 1));
				}
				else if (timeZone < 'N')
				{
					// K - M
					offsetMinutes = -(timeZone - 'A');
				}
				else if (timeZone < 'Z')
				{
					// N - Y
					offsetMinutes = timeZone - 'M';
				}
			}
			else if (timeZoneName.Length <= 3)
			{
				string timeZoneCode = timeZoneName.ToString().ToUpperInvariant();

				switch (timeZoneCode)
				{
					case "EST":
						offsetMinutes = -5;
						break;
					case "CST":
						offsetMinutes = -6;
						break;
					case "MST":
						offsetMinutes = -7;
						break;
					case "PST":
						offsetMinutes = -8;
						break;
					// A name of up to three letters that matches none of the codes leaves the
					// offset at 0, the same as UTC, instead of failing.
					default:
						if (timeZoneCode == StringPool.GetString(-1530333108))
						{
							offsetMinutes = -4;
						}
						else if (timeZoneCode == StringPool.GetString(-1530333096))
						{
							offsetMinutes = -5;
						}
						else if (timeZoneCode == StringPool.GetString(-1530333084))
						{
							offsetMinutes = -6;
						}
						else if (timeZoneCode == StringPool.GetString(-1530333072))
						{
							offsetMinutes = -7;
						}
						break;
				}
			}
			else
			{
				throw new FormatException(StringPool.GetString(-1530333028));
			}

			// Only the named-zone branch holds hours at this point; multiplying by 60 converts
			// them to minutes like the numeric branch, so C (-3) becomes -180.
			offsetMinutes *= 60;
		}
		else
		{
			// A zone is required: anything other than a sign or a letter after the time fails the
			// parse, which in ParseDate(string) triggers the fallback.
			throw new FormatException(StringPool.GetString(-1530333028));
		}

		return offsetMinutes;
	}

	#endregion
}
