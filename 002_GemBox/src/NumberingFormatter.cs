/*
 * Turns a list number into text for one of five numbering formats; unknown formats give an empty
 * string. Decimal uses the caller's .NET format string with the invariant culture. The Roman and
 * letter forms share the same range limit, zero text and minus prefix before building their own
 * digits.
 */
using System;
using System.Globalization;
internal static class NumberingFormatter {
    internal static string Format(int number, NumberingFormat format, string formatString) {
        string result;
        switch (format) {
        case NumberingFormat.DecimalArabic:
            result = number.ToString(formatString, CultureInfo.InvariantCulture);
            break;
        case NumberingFormat.UppercaseRoman:
            result = ToRoman(number, false);
            break;
        case NumberingFormat.LowercaseRoman:
            result = ToRoman(number, true);
            break;
        case NumberingFormat.UppercaseLetter:
            result = ToLetters(number, false);
            break;
        case NumberingFormat.LowercaseLetter:
            result = ToLetters(number, true);
            break;
        default:
            result = string.Empty;
            break;
        }
        return result;
    }
    private static string ToRoman(int number, bool lowercase) {
        // Values beyond 32768 in either direction fall back to plain decimal digits. For
        // int.MinValue, Math.Abs throws OverflowException here.
        if (Math.Abs(number) > 32768) {
            return number.ToString(CultureInfo.InvariantCulture);
        }
        if (number == 0) {
            return ResourceStrings.ResolveString(1898413152);
        }
        // Negative numbers get a prefix and are then converted by magnitude.
        string result = string.Empty;
        if (number < 0) {
            result += ResourceStrings.ResolveString(1898408509);
        }
        number = Math.Abs(number);
        string[] symbols;
        if (lowercase) {
            symbols = new[] {
                ResourceStrings.ResolveString(1898417521),
                ResourceStrings.ResolveString(1898335367),
                ResourceStrings.ResolveString(1898417457),
                ResourceStrings.ResolveString(1898335416),
                ResourceStrings.ResolveString(1898417465),
                ResourceStrings.ResolveString(1898335409),
                ResourceStrings.ResolveString(1898417529),
                ResourceStrings.ResolveString(1898335402),
                ResourceStrings.ResolveString(1898420862),
                ResourceStrings.ResolveString(1898335395),
                ResourceStrings.ResolveString(1898417593),
                ResourceStrings.ResolveString(1898335444),
                ResourceStrings.ResolveString(1898417481)
            };
        } else {
            symbols = new[] {
                ResourceStrings.ResolveString(1898417241),
                ResourceStrings.ResolveString(1898335437),
                ResourceStrings.ResolveString(1898417177),
                ResourceStrings.ResolveString(1898335430),
                ResourceStrings.ResolveString(1898418145),
                ResourceStrings.ResolveString(1898335487),
                ResourceStrings.ResolveString(1898417185),
                ResourceStrings.ResolveString(1898335472),
                ResourceStrings.ResolveString(1898417289),
                ResourceStrings.ResolveString(1898335465),
                ResourceStrings.ResolveString(1898417305),
                ResourceStrings.ResolveString(1898335458),
                ResourceStrings.ResolveString(1898417209)
            };
        }
        // Each value pairs with the symbol at the same index, including the subtractive steps 900,
        // 400, 90, 40, 9 and 4. Both arrays must stay the same length and in descending order for
        // the greedy loop to work.
        int[] values = new[] {
            1000,
            900,
            500,
            400,
            100,
            90,
            50,
            40,
            10,
            9,
            5,
            4,
            1
        };
        // Greedy conversion: 1994 takes 1000, then 900, then 90, then 4, appending the symbols at
        // indices 0, 1, 5 and 11.
        for (int i = 0; i < values.Length; i++) {
            while (number >= values[i]) {
                result += symbols[i];
                number -= values[i];
            }
        }
        return result;
    }
    /// <summary>
    /// Uses the same range limit, zero text and sign handling as ToRoman.
    /// </summary>
    private static string ToLetters(int number, bool lowercase) {
        if (Math.Abs(number) > 32768) {
            return number.ToString(CultureInfo.InvariantCulture);
        }
        if (number == 0) {
            return ResourceStrings.ResolveString(1898413152);
        }
        string result = string.Empty;
        if (number < 0) {
            result += ResourceStrings.ResolveString(1898408509);
        }
        number = Math.Abs(number);
        // The letter cycles every 26 and repeats once more for each full cycle: 27 gives two
        // copies of the first letter, 28 two copies of the second, and 53 three copies of the
        // first.
        char letter;
        if (lowercase) {
            letter = (char)(97 + ((number - 1) % 26));
        } else {
            letter = (char)(65 + ((number - 1) % 26));
        }
        for (int i = 0; i <= ((number - 1) / 26); i++) {
            result += letter.ToString();
        }
        return result;
    }
}
