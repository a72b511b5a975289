/*
 * Formats a number as a phone number: the value, cast to double, is printed with a format string
 * from StringTable and split into the last four characters, the three before them and up to three
 * before those. Only those last ten characters reach the result.
 */
using System;
using System.Globalization;
using System.Text;

internal sealed class PhoneNumberFormatter : ValueFormatter4
{
	private PhoneNumberFormatter()
	{
	}

	public static ValueFormatter4 Instance = new PhoneNumberFormatter();
	private static string format = StringTable.GetLabel(-535814367);

	public override string Format(object value, CultureInfo culture)
	{
		int length;
		string text = ((double)value).ToString(format, culture);
		StringBuilder result = new StringBuilder();

		length = text.Length;

		if (length <= 4)
			return text;

		// For "5551234567" the parts are "4567", "123" and "555", giving "(555", a StringTable
		// separator, then "123-4567"; for "12345" the third part is empty and the result is
		// "1-2345".
		string afterDashText = text.Substring(length - 4);
		int count = Math.Max(0, length - 7);
		string dashText = text.Substring(Math.Max(0, length - 7), length - 4 - count);

		count = Math.Max(0, length - 10);
		string parenthesesText = text.Substring(count, Math.Max(0, length - 7) - count);

		if (parenthesesText != null && parenthesesText.Trim().Length > 0)
			result.Append('(').Append(parenthesesText).Append(StringTable.GetLabel(-535679648));

		if (dashText != null && dashText.Trim().Length > 0)
			result.Append(dashText).Append('-');

		return result.Append(afterDashText).ToString();
	}

	public override StringBuilder FormatInto(object value, StringBuilder builder, CultureInfo culture)
	{
		return builder.Append(Format(value, culture));
	}

	public override object LookupValue(string value, int start)
	{
		return long.Parse(value.Substring(start), CultureInfo.InvariantCulture);
	}
}
