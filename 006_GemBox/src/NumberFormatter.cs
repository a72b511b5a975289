/// <summary>
/// Formats an integer as upper- or lower-case Roman numerals or as a repeated letter. The "Ordinal"
/// format gives an empty string, and any other format goes through int.ToString with the given
/// numeric format and the invariant culture.
/// </summary>
internal sealed class NumberFormatter
{
    /// <summary>Converts the specified integer to its string representation as a Roman numeral, as an alphabetic sequence or with the specified numeric format.</summary>
    /// <param name="value">The value to convert.</param>
    /// <param name="format">The numbering format to use.</param>
    /// <param name="numericFormat">The numeric format string used for other numbering formats.</param>
    internal static string FormatNumber(int value, string format, string numericFormat)
    {
        // Format names are matched exactly and case-sensitively, so "Roman+" falls through to the
        // numeric format.
        switch (format)
        {
            case "ROMAN+":
                return ToRoman(value, false);
            case "roman+":
                return ToRoman(value, true);
            case "ALPHABETIC+":
                return ToAlphabetic(value, false);
            case "alphabetic+":
                return ToAlphabetic(value, true);

            case "Ordinal":
                return string.Empty;

            default:
                return value.ToString(numericFormat, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    private static string ToRoman(int value, bool isLower)
    {
        // Magnitudes above 32768 fall back to plain decimal digits. For int.MinValue, Math.Abs
        // throws OverflowException before this check can complete.
        if (System.Math.Abs(value) > 32768)
            return value.ToString(System.Globalization.CultureInfo.InvariantCulture);

        if (value == 0)
            return "0";

        string number = string.Empty;

        if (value < 0)
            number += "-";

        value = System.Math.Abs(value);

        string[] strings;
        if (isLower)
            strings = new string[] { "m", "cm", "d", "cd", "c", "xc", "l", "xl", "x", "ix", "v", "iv", "i" };
        else
            strings = new string[] { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };

        int[] romanNumeralMaxParts = new int[] { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };

        // Greedy subtraction from the largest value down. For example, 1994 takes M, CM, XC and IV
        // to give "MCMXCIV", and -4 gives "-IV".
        for (int i = 0; i < romanNumeralMaxParts.Length; ++i)
        {
            while (value >= romanNumeralMaxParts[i])
            {
                number += strings[i];
                value -= romanNumeralMaxParts[i];
            }
        }

        return number;
    }

    private static string ToAlphabetic(int value, bool isLower)
    {
        if (System.Math.Abs(value) > 32768)
            return value.ToString(System.Globalization.CultureInfo.InvariantCulture);

        if (value == 0)
            return "0";

        string number = string.Empty;

        if (value < 0)
            number += "-";

        value = System.Math.Abs(value);

        char c;
        // The letter cycles every 26 and repeats once more per cycle: 1 gives "A", 26 gives "Z",
        // 27 gives "AA" and 28 gives "BB".
        if (isLower)
            c = (char)('a' + ((value - 1) % 26));
        else
            c = (char)('A' + ((value - 1) % 26));

        for (int i = 0; i <= (value - 1) / 26; i++)
            number += c.ToString();

        return number;
    }
}
