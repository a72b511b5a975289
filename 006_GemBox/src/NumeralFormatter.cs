internal static class NumeralFormatter
{
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly global::System.Collections.Generic.IList<global::System.Collections.Generic.KeyValuePair<int, string>> RomanNumerals = new global::System.Collections.Generic.List<global::System.Collections.Generic.KeyValuePair<int, string>>(new global::System.Collections.Generic.Dictionary<int, string> { { 1000, ResourceStrings.GetString(-1865225350) }, { 900, ResourceStrings.GetString(-1865412660) }, { 500, ResourceStrings.GetString(-1865223131) }, { 400, ResourceStrings.GetString(-1865413069) }, { 100, ResourceStrings.GetString(-1865222696) }, { 90, ResourceStrings.GetString(-1865413062) }, { 50, ResourceStrings.GetString(-1865225443) }, { 40, ResourceStrings.GetString(-1865413087) }, { 10, ResourceStrings.GetString(-1865225479) }, { 9, ResourceStrings.GetString(-1865413080) }, { 5, ResourceStrings.GetString(-1865225537) }, { 4, ResourceStrings.GetString(-1865413089) }, { 1, ResourceStrings.GetString(-1865222922) } }).ToArray();

    private static readonly char[] Symbols = new char[] { '*', '†', '‡', '§' };

    private static readonly global::System.Collections.Generic.IDictionary<int, string> ChineseDigits = new global::System.Collections.Generic.Dictionary<int, string> { { 0, ResourceStrings.GetString(-1864961876) }, { 1, ResourceStrings.GetString(-1864961901) }, { 2, ResourceStrings.GetString(-1864961894) }, { 3, ResourceStrings.GetString(-1864961919) }, { 4, ResourceStrings.GetString(-1864961912) }, { 5, ResourceStrings.GetString(-1864961793) }, { 6, ResourceStrings.GetString(-1864961818) }, { 7, ResourceStrings.GetString(-1864961811) }, { 8, ResourceStrings.GetString(-1864961836) }, { 9, ResourceStrings.GetString(-1864961829) }, { 10, ResourceStrings.GetString(-1864961854) }, { 100, ResourceStrings.GetString(-1864961847) }, { 1000, ResourceStrings.GetString(-1864960208) }, { 10000, ResourceStrings.GetString(-1864960217) }, { 100000, ResourceStrings.GetString(-1864960210) }, { 1000000, ResourceStrings.GetString(-1864960237) }, { 10000000, ResourceStrings.GetString(-1864960232) }, { 100000000, ResourceStrings.GetString(-1864960243) }, { 1000000000, ResourceStrings.GetString(-1864960140) } };

    private static readonly global::System.Collections.Generic.IDictionary<int, string> ChineseShortDigits = new global::System.Collections.Generic.Dictionary<int, string> { { 0, ResourceStrings.GetString(-1864960135) }, { 1, ResourceStrings.GetString(-1864961901) }, { 2, ResourceStrings.GetString(-1864961894) }, { 3, ResourceStrings.GetString(-1864961919) }, { 4, ResourceStrings.GetString(-1864961912) }, { 5, ResourceStrings.GetString(-1864961793) }, { 6, ResourceStrings.GetString(-1864961818) }, { 7, ResourceStrings.GetString(-1864961811) }, { 8, ResourceStrings.GetString(-1864961836) }, { 9, ResourceStrings.GetString(-1864961829) }, { 10, ResourceStrings.GetString(-1864961854) } };

    private static readonly global::System.Collections.Generic.IDictionary<int, string> ChineseFinancialDigits = new global::System.Collections.Generic.Dictionary<int, string> { { 0, ResourceStrings.GetString(-1864961876) }, { 1, ResourceStrings.GetString(-1864961901) }, { 2, ResourceStrings.GetString(-1864961894) }, { 3, ResourceStrings.GetString(-1864961919) }, { 4, ResourceStrings.GetString(-1864961912) }, { 5, ResourceStrings.GetString(-1864961793) }, { 6, ResourceStrings.GetString(-1864961818) }, { 7, ResourceStrings.GetString(-1864961811) }, { 8, ResourceStrings.GetString(-1864961836) }, { 9, ResourceStrings.GetString(-1864961829) }, { 10, ResourceStrings.GetString(-1864961854) }, { 100, ResourceStrings.GetString(-1864961847) }, { 1000, ResourceStrings.GetString(-1864960208) }, { 10000, ResourceStrings.GetString(-1864960217) }, { 100000000, ResourceStrings.GetString(-1864960160) } };

    public static string FormatInteger(int number, string format)
    {
        return number.ToString(format, global::System.Globalization.CultureInfo.InvariantCulture);
    }

    public static string FormatWithDefault(int number, string format)
    {
        return number.ToString(string.IsNullOrEmpty(format) ? ResourceStrings.GetString(-1865220398) : format, global::System.Globalization.CultureInfo.InvariantCulture);
    }

    public static string ToRoman(int number)
    {
        // Values beyond ±32768 are written as plain invariant decimals rather than numerals, and
        // zero gives an empty string; ToAlphabetic and ToSymbolic use the same rules.
        if (global::System.Math.Abs(number) > 32768)
        {
            return number.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
        }
        if (number == 0)
        {
            return string.Empty;
        }
        global::System.Text.StringBuilder builder = new global::System.Text.StringBuilder();
        if (number < 0)
        {
            builder.Append('-');
        }
        number = global::System.Math.Abs(number);
        // The table is walked greedily from the largest value down, so its descending order
        // matters. For example, 1994 is built as 1000 + 900 + 90 + 4, which gives four pieces of
        // text.
        for (int i = 0; i < RomanNumerals.Count; i++)
        {
            for (global::System.Collections.Generic.KeyValuePair<int, string> numeral = RomanNumerals[i]; number >= numeral.Key; number -= numeral.Key)
            {
                builder.Append(numeral.Value);
            }
        }
        return builder.ToString();
    }

    public static string ToAlphabetic(int number, bool upperCase)
    {
        if (global::System.Math.Abs(number) > 32768)
        {
            return number.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
        }
        if (number == 0)
        {
            return string.Empty;
        }
        string result = string.Empty;
        if (number < 0)
        {
            result += ResourceStrings.GetString(-1865220544);
        }
        // The value is shifted to a zero-based index. The letter cycles every 26 values and
        // repeats once for each completed cycle. For example, 28 gives index 27, letter offset 1
        // and two repeats, so the result is "bb" in lower case.
        number = global::System.Math.Abs(number) - 1;
        char letter = (char)((upperCase ? 65 : 97) + number % 26);
        for (int i = 0; i <= number / 26; i++)
        {
            result += letter.ToString();
        }
        return result.ToString();
    }

    public static string ToSymbolic(int number)
    {
        if (global::System.Math.Abs(number) > 32768)
        {
            return number.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
        }
        if (number == 0)
        {
            return string.Empty;
        }
        // The sign is dropped here, so -6 and 6 give the same output. Index 5 picks Symbols[1] and
        // repeats it 5 / 4 + 1 = 2 times, giving "††".
        number = global::System.Math.Abs(number) - 1;
        string result = string.Empty;
        char symbol = Symbols[number % 4];
        for (int i = 0; i <= number / 4; i++)
        {
            result += symbol.ToString();
        }
        return result.ToString();
    }

    public static string ToChinese(int number)
    {
        if (number == 0)
        {
            return ChineseDigits[0].ToString(global::System.Globalization.CultureInfo.InvariantCulture);
        }
        global::System.Collections.Generic.List<int> digits = global::System.Linq.Enumerable.ToList<int>(global::System.Linq.Enumerable.Select<char, int>(number.ToString(global::System.Globalization.CultureInfo.InvariantCulture), new global::System.Func<char, int>(delegate(char ch)
        {
            return int.Parse(ch.ToString(global::System.Globalization.CultureInfo.InvariantCulture), global::System.Globalization.CultureInfo.InvariantCulture);
        })));
        global::System.Text.StringBuilder builder = new global::System.Text.StringBuilder();
        // Each digit is paired with its place value. A digit of 1 is written only in the units
        // place, and zero digits write nothing. For example, 215 writes the digit 2 and the
        // hundreds unit, then only the tens unit, then 5.
        for (int i = 0; i < digits.Count; i++)
        {
            int digit = digits[i];
            // ChineseDigits has place values up to 1000000000, which covers every digit position
            // of a positive int.
            int unit = (int)global::System.Math.Pow(10d, digits.Count - 1 - i);
            if (digit > 1 || (digit == 1 && unit == 1))
            {
                builder.Append(ChineseDigits[digit]);
            }
            if (unit > 1 && digit != 0)
            {
                builder.Append(ChineseDigits[unit]);
            }
        }
        return builder.ToString();
    }

    public static string ToChineseShort(int number)
    {
        // Numbers up to 10 are looked up directly in the table.
        if (number <= 10)
        {
            return ChineseShortDigits[number].ToString(global::System.Globalization.CultureInfo.InvariantCulture);
        }
        // For two-digit numbers, a leading 1 is dropped and a trailing 0 is omitted. For example,
        // 15 becomes ten followed by five, and 20 becomes two followed by ten.
        if (number < 100)
        {
            return (number / 10 == 1 ? string.Empty : ChineseShortDigits[number / 10]) + ChineseShortDigits[10] + (number % 10 == 0 ? string.Empty : ChineseShortDigits[number % 10]);
        }
        string result = string.Empty;
        // From 100 up, digits are written one by one without place units, so 105 becomes one,
        // zero, five.
        for (; number > 0; number /= 10)
        {
            result = ChineseShortDigits[number % 10] + result;
        }
        return result;
    }

    public static string ToChineseFinancial(int number)
    {
        if (number == 0)
        {
            return ResourceStrings.GetString(-1864960135);
        }
        string result = string.Empty;
        // Only units of 10000 and above are used here, taken from the largest down by reversing
        // the table's enumeration order. A unit that does not fit adds one zero, but only after
        // something has already been written.
        foreach (global::System.Collections.Generic.KeyValuePair<int, string> unit in global::System.Linq.Enumerable.Where<global::System.Collections.Generic.KeyValuePair<int, string>>(global::System.Linq.Enumerable.Reverse<global::System.Collections.Generic.KeyValuePair<int, string>>(ChineseFinancialDigits), new global::System.Func<global::System.Collections.Generic.KeyValuePair<int, string>, bool>(delegate(global::System.Collections.Generic.KeyValuePair<int, string> entry)
        {
            return entry.Key >= 10000;
        })))
        {
            if (number >= unit.Key)
            {
                // For example, with 12345 the 100000000 unit is skipped without a zero because
                // nothing has been written yet. The 10000 unit writes the group for 1 and leaves
                // 2345, which is written by ToChineseGroup below.
                result = result + ToChineseGroup(number / unit.Key) + unit.Value;
                number %= unit.Key;
            }
            else if (result.Length > 0)
            {
                result += ChineseFinancialDigits[0];
            }
        }
        result += ToChineseGroup(number);
        // A zero followed by the matched text is collapsed into a single zero. After that, zeros
        // at either end are trimmed.
        result = global::System.Text.RegularExpressions.Regex.Replace(result, ChineseFinancialDigits[0] + ResourceStrings.GetString(-1865220968), ChineseFinancialDigits[0]);
        result = result.Trim(new char[] { '零' });
        return result;
    }

    private static string ToChineseGroup(int number)
    {
        // Callers must pass a value below 10000. Larger values are split off by ToChineseFinancial
        // before this is called.
        if (number >= 10000)
        {
            throw new global::System.InvalidOperationException();
        }
        if (number == 0)
        {
            return string.Empty;
        }
        global::System.Collections.Generic.List<int> digits = global::System.Linq.Enumerable.ToList<int>(global::System.Linq.Enumerable.Select<char, int>(number.ToString(global::System.Globalization.CultureInfo.InvariantCulture), new global::System.Func<char, int>(delegate(char ch)
        {
            return int.Parse(ch.ToString(global::System.Globalization.CultureInfo.InvariantCulture), global::System.Globalization.CultureInfo.InvariantCulture);
        })));
        // The group is padded to four digits so that each position maps to 1000, 100, 10 or 1.
        // Zero digits get no unit, and the last position never gets one.
        while (digits.Count < 4)
        {
            digits.Insert(0, 0);
        }
        string result = string.Empty;
        for (int i = 0; i < digits.Count; i++)
        {
            int digit = digits[i];
            string digitText = ChineseFinancialDigits[digit];
            string unitText = (digit == 0 || i == digits.Count - 1) ? string.Empty : ChineseFinancialDigits[(int)global::System.Math.Pow(10d, digits.Count - 1 - i)];
            result = result + digitText + unitText;
        }
        // Trailing zeros are removed. Inner zeros stay, so 2005 keeps the two zeros between the 2
        // with its thousand unit and the 5.
        result = result.TrimEnd(new char[] { '零' });
        return result;
    }

    public static string ToCircledNumber(int number)
    {
        // Only 1 to 20 have circled forms. For those, 1 maps to character 9312 and 20 maps to
        // 9331. Any other value is written as a plain invariant decimal.
        if (number < 1 || number > 20)
        {
            return number.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
        }
        return global::System.Convert.ToChar(9312 + number - 1).ToString(global::System.Globalization.CultureInfo.InvariantCulture);
    }
}
