/*
 * Parses content lines made of a property name, ';'-separated parameters, a colon and a value.
 * Colons and semicolons inside double quotes are ignored. Helpers split the line into head and
 * value, find parameters by name, and convert the value into strings, address lists, dates,
 * decimals, enums or durations. Malformed input throws FormatException.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text.RegularExpressions;
using GemBox.Email;

static partial class HeaderValueParser
{
	/// <summary>
	/// Returns everything after the first colon that is outside quotes, so a quoted parameter value
	/// may itself contain ':'.
	/// </summary>
	private static string GetValueText(string line)
	{
		List<int> separators = FindUnquoted(line, ':');
		if (separators.Count == 0)
			throw new FormatException(StringPool.GetString(-1530312476) + line + StringPool.GetString(-1530292807));
		return line.Substring(separators[0] + 1);
	}

	/// <summary>
	/// Each '"' toggles the quoted state, with no escape handling.
	/// </summary>
	private static List<int> FindUnquoted(string text, char separator)
	{
		var positions = new List<int>();
		bool inQuotes = false;
		for (int index = 0; index < text.Length; index++)
		{
			if (text[index] == '"')
				inQuotes = !inQuotes;
			if (text[index] == separator && !inQuotes)
				positions.Add(index);
		}
		return positions;
	}

	/// <summary>
	/// Returns the characters before the first ';', ':' or '"'. The result is empty if the line
	/// starts with one of them, and the method throws if none appears.
	/// </summary>
	private static string GetPropertyName(string line)
	{
		string name = string.Empty;
		foreach (char c in line)
		{
			if (c == ';' || c == ':' || c == '"')
				return name;
			name += c.ToString();
		}
		throw new FormatException(StringPool.GetString(-1530312476) + line + StringPool.GetString(-1530292807));
	}

	/// <summary>
	/// Splits on the first equals sign only, so later '=' signs stay in the value. Returns null
	/// when there is none.
	/// </summary>
	private static string GetParamValue(string param)
	{
		string[] parts = param.Split(CharacterSets.EqualsSign, 2);
		if (parts.Length < 2)
			return null;
		return parts[1].Replace(StringPool.GetString(-1530293488), string.Empty);
	}

	private static string Unescape(string text)
	{
		return text
			.Replace(StringPool.GetString(-1530312446), StringPool.GetString(-1530312421))
			.Replace(StringPool.GetString(-1530312429), StringPool.GetString(-1530312412))
			.Replace(StringPool.GetString(-1530312388), StringPool.GetString(-1530312395));
	}

	private static Collection<string> UnescapeAll(ICollection<string> values)
	{
		var result = new Collection<string>();
		foreach (string value in values)
			result.Add(Unescape(value));
		return result;
	}

	/// <summary>
	/// A backslash escapes the next character, and a backslash pair cancels out. So a\,b gives no
	/// split, but a\\,b splits at the comma.
	/// </summary>
	private static List<int> FindUnescaped(string text, char separator)
	{
		var positions = new List<int>();
		bool escaped = false;
		for (int index = 0; index < text.Length; index++)
		{
			if (!escaped && text[index] == separator)
				positions.Add(index);
			else
				escaped = !escaped && text[index] == '\\';
		}
		return positions;
	}

	/// <summary>
	/// Separators are dropped and empty parts are kept. For example, "a;b;" with positions 1 and 3
	/// gives "a", "b" and "".
	/// </summary>
	private static Collection<string> SplitAt(string text, ICollection<int> positions)
	{
		if (positions.Count == 0)
			return new Collection<string> { text };

		var parts = new Collection<string>();
		int start = 0;
		foreach (int position in positions)
		{
			parts.Add(text.Substring(start, position - start));
			start = position + 1;
		}
		parts.Add(text.Substring(start));
		return parts;
	}

	/// <summary>
	/// The match is case-insensitive. Unknown names surface as FormatException naming the enum
	/// type.
	/// </summary>
	private static TEnumType ParseEnum<TEnumType>(string value)
	{
		try
		{
			return (TEnumType)Enum.Parse(typeof(TEnumType), value.Replace(StringPool.GetString(-1530270524), string.Empty), true);
		}
		catch (ArgumentException ex)
		{
			throw new FormatException(StringPool.GetString(-1530312371) + typeof(TEnumType) + StringPool.GetString(-1530292807), ex);
		}
	}

	/// <summary>
	/// Treats the wall-clock time as UTC, then subtracts the zone's offset at that instant. For
	/// example, with +2h, 10:00 becomes 08:00 UTC.
	/// </summary>
	private static DateTime ToUtc(int year, int month, int day, int hour, int minute, int second, string zoneId)
	{
		TimeZoneInfo timeZone = TimeZoneInfo.FindSystemTimeZoneById(LookupTable.Mappings[zoneId]);
		var dateTime = new DateTime(year, month, day, hour, minute, second, DateTimeKind.Utc);
		return dateTime.Subtract(timeZone.GetUtcOffset(dateTime));
	}

	/// <summary>
	/// Searches only the head before the first unquoted colon. The first part whose start matches
	/// name plus the pooled suffix, ignoring case, wins. Returns null when nothing matches.
	/// </summary>
	public static string GetParam(string line, string name)
	{
		List<int> separators = FindUnquoted(line, ':');
		if (separators.Count == 0)
			throw new FormatException(StringPool.GetString(-1530312362) + line + StringPool.GetString(-1530292807));

		string head = line.Substring(0, separators[0]);
		List<int> positions = FindUnquoted(head, ';');
		foreach (string param in SplitAt(head, positions))
		{
			if (param.StartsWith(name + StringPool.GetString(-1530269366), true, CultureInfo.InvariantCulture))
				return GetParamValue(param);
		}
		return null;
	}

	public static ZoneValue ParseZoneValue(string line)
	{
		return ToZoneValue(GetPropertyName(line));
	}

	public static string GetUnescapedValue(string line)
	{
		return Unescape(GetValueText(line));
	}

	/// <summary>
	/// Splits at unescaped commas, then unescapes each part.
	/// </summary>
	public static ICollection<string> GetAddressList(string line)
	{
		string value = GetValueText(line);
		List<int> positions = FindUnescaped(value, ',');
		return UnescapeAll(SplitAt(value, positions));
	}

	public static MailAddress GetMailAddress(string line)
	{
		string address = Regex.Replace(GetValueText(line), StringPool.GetString(-1530312333), string.Empty, RegexOptions.IgnoreCase);
		string displayName = GetParam(line, StringPool.GetString(-1530312319));
		return new MailAddress(address, displayName);
	}

	/// <summary>
	/// Layout is yyyyMMdd at 0–7; character 8 is skipped; HHmmss is at 9–14, with an optional 'Z'
	/// at 15.
	/// </summary>
	public static DateTime GetDateTime(string line)
	{
		string value = GetValueText(line);
		string zoneId = GetParam(line, StringPool.GetString(-1530312294));
		if (value.Length < 8)
			throw new FormatException(StringPool.GetString(-1530312275));

		int year = int.Parse(value.Substring(0, 4), CultureInfo.InvariantCulture);
		int month = int.Parse(value.Substring(4, 2), CultureInfo.InvariantCulture);
		int day = int.Parse(value.Substring(6, 2), CultureInfo.InvariantCulture);

		// When this parameter has the pooled value, only the date is used, as midnight UTC.
		if (string.Equals(GetParam(line, StringPool.GetString(-1530293811)), StringPool.GetString(-1530312272), StringComparison.OrdinalIgnoreCase))
			return new DateTime(year, month, day, 0, 0, 0, DateTimeKind.Utc);

		if (value.Length < 15)
			throw new FormatException(StringPool.GetString(-1530312245));

		int hour = int.Parse(value.Substring(9, 2), CultureInfo.InvariantCulture);
		int minute = int.Parse(value.Substring(11, 2), CultureInfo.InvariantCulture);
		int second = int.Parse(value.Substring(13, 2), CultureInfo.InvariantCulture);

		if (value.Length == 16 && value[15] == 'Z')
			return new DateTime(year, month, day, hour, minute, second, DateTimeKind.Utc);

		// With no zone parameter, or one missing from LookupTable.Mappings, the time is returned
		// as Unspecified, without conversion.
		if (zoneId == null || !LookupTable.Mappings.ContainsKey(zoneId))
			return new DateTime(year, month, day, hour, minute, second, DateTimeKind.Unspecified);

		return ToUtc(year, month, day, hour, minute, second, zoneId);
	}

	/// <summary>
	/// Uses the first ';'-separated part that starts with the pooled prefix and reads the text
	/// after its first '='. Short values give midnight. Results are marked UTC without zone
	/// conversion. If no part matches, DateTime.MaxValue is returned.
	/// </summary>
	public static DateTime ParseDateValue(string line)
	{
		foreach (string part in GetValueText(line).Split(';'))
		{
			if (!part.StartsWith(StringPool.GetString(-1530312194), StringComparison.Ordinal))
				continue;

			string value = part.Split('=')[1];
			if (value.Length < 8)
				throw new FormatException(StringPool.GetString(-1530312275));

			int year = int.Parse(value.Substring(0, 4), CultureInfo.InvariantCulture);
			int month = int.Parse(value.Substring(4, 2), CultureInfo.InvariantCulture);
			int day = int.Parse(value.Substring(6, 2), CultureInfo.InvariantCulture);
			if (value.Length < 15)
				return new DateTime(year, month, day, 0, 0, 0, DateTimeKind.Utc);

			int hour = int.Parse(value.Substring(9, 2), CultureInfo.InvariantCulture);
			int minute = int.Parse(value.Substring(11, 2), CultureInfo.InvariantCulture);
			int second = int.Parse(value.Substring(13, 2), CultureInfo.InvariantCulture);
			return new DateTime(year, month, day, hour, minute, second, DateTimeKind.Utc);
		}
		return DateTime.MaxValue;
	}

	public static decimal GetDecimal(string line)
	{
		return decimal.Parse(GetValueText(line), CultureInfo.InvariantCulture);
	}

	public static TimeSpan ParseDuration(string line)
	{
		string value = GetValueText(line);
		if (value.Length < 2)
			throw new FormatException(StringPool.GetString(-1530312205));

		int days = 0, hours = 0, minutes = 0, seconds = 0;
		bool negative = value[0] == '-';

		int index = 0;
		// Skips one leading character when it isn't 'P', such as a sign, and then always skips the
		// next one.
		if (value[0] != 'P')
			index++;
		index++;

		int number = 0;
		// Digits build a number, and each designator adds it and resets it. For example, -P1W2DT3H
		// gives 9 days and 3 hours, negated. 'T' also discards pending digits, and 'M' always
		// means minutes.
		for (; index < value.Length; index++)
		{
			char c = value[index];
			if (char.IsDigit(c))
			{
				number = number * 10 + (int)char.GetNumericValue(c);
				continue;
			}

			switch (c)
			{
				case 'W':
					days += number * 7;
					break;
				case 'D':
					days += number;
					break;
				case 'H':
					hours += number;
					break;
				case 'M':
					minutes += number;
					break;
				case 'S':
					seconds += number;
					break;
				case 'T':
					break;
				default:
					throw new FormatException(string.Concat(StringPool.GetString(-1530309102), c.ToString(), StringPool.GetString(-1530309065)));
			}
			number = 0;
		}

		// Digits left over with no designator are rejected. A trailing zero still passes.
		if (number > 0)
			throw new FormatException(StringPool.GetString(-1530309032));

		var duration = new TimeSpan(days, hours, minutes, seconds);
		return negative ? duration.Negate() : duration;
	}
}
