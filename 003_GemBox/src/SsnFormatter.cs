/*
 * Formats a number as three dash-separated groups of three, two and four characters, and parses
 * text back into a long.
 */
using System;
using System.Globalization;
using System.Text;

internal sealed class SsnFormatter : ValueFormatter4
{
	private SsnFormatter()
	{
	}

	public override string Format(object value, CultureInfo culture)
	{
		// The number is first formatted with a fixed format string, which must produce at least
		// nine characters or Append throws ArgumentOutOfRangeException. Characters after the ninth
		// are dropped. Example: 123456789 becomes 123-45-6789.
		string text = Convert.ToDouble(value, culture).ToString(formatString, culture);
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append(text, 0, 3).Append('-');
		stringBuilder.Append(text, 3, 2).Append('-');
		stringBuilder.Append(text, 5, 4);
		return stringBuilder.ToString();
	}

	public override StringBuilder FormatInto(object value, StringBuilder builder, CultureInfo culture)
	{
		// value must be a boxed long; any other boxed type throws InvalidCastException when it is
		// unboxed.
		return builder.Append(Format((long)value, culture));
	}

	public override object LookupValue(string text, int startIndex)
	{
		// Parses from startIndex to the end of the text using the invariant culture, so text that
		// still contains dashes throws FormatException.
		return long.Parse(text.Substring(startIndex), CultureInfo.InvariantCulture);
	}

	public static ValueFormatter4 Instance = new SsnFormatter();

	private static string formatString = StringTable.GetLabel(-535809845);
}
