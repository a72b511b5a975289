/*
 * Converts rate and minute values between text and doubles using the invariant culture.
 */
using System.Globalization;

internal static class RateParser
{
	public static double ParseRate(string str)
	{
		// A trailing '%' returns the number unscaled ("50%" gives 50), while a bare number is
		// divided by 1000 ("500" gives 0.5). An empty string throws before parsing, and exponents
		// or group separators are rejected.
		if (str[str.Length - 1] == '%')
			return double.Parse(str.Substring(0, str.Length - 1),
											NumberStyles.AllowDecimalPoint |
											NumberStyles.AllowLeadingSign |
											NumberStyles.AllowLeadingWhite |
											NumberStyles.AllowTrailingWhite,
											CultureInfo.InvariantCulture);

		return double.Parse(str,
										NumberStyles.AllowDecimalPoint |
										NumberStyles.AllowLeadingSign |
										NumberStyles.AllowLeadingWhite |
										NumberStyles.AllowTrailingWhite,
										CultureInfo.InvariantCulture) / 1000.0;
	}

	public static string FormatRate(double value)
	{
		return value.ToString(StringTable.GetLabel(-535394729), CultureInfo.InvariantCulture) + StringTable.GetLabel(-535705217);
	}

	public static double ParseMinutes(string str)
	{
		// Integer text divided by 60000, e.g. "120000" gives 2.0.
		return int.Parse(str, CultureInfo.InvariantCulture) / 60000.0;
	}

	public static string FormatMinutes(double value)
	{
		// Multiplies by 60000 and truncates toward zero, e.g. 1.5 gives "90000".
		return ((int)(value * 60000.0)).ToString(CultureInfo.InvariantCulture);
	}
}
