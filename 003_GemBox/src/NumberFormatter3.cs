/// <summary>
/// Turns spreadsheet cell values and number-format strings into display text. FormatCell dispatches
/// on the cell type and evaluates formulas when given an evaluator; FormatValue works on a raw
/// value with a format index and a format string. Both reach GetFormatter, which picks the section
/// that applies to the value and looks its text up in formatCache. On a miss, ParseFormat builds a
/// date, fraction, number or constant-text formatter or falls back to general formatting. Regexes
/// and the integer and decimal formatters are static and shared; cache, culture and general
/// formatter belong to each instance.
/// </summary>
internal class NumberFormatter3
{
    private static string fractionPrefix;

    private static string defaultFraction;

    private static string numberPattern;

    private static string fractionalSecondsPattern;

    private static string amPmPattern;

    private static string localePattern;

    private static System.Text.RegularExpressions.Regex colorRegex;

    private static System.Text.RegularExpressions.Regex fractionRegex;

    /// <summary>
    /// Filled by the static constructor with 255 '#' characters; FormatValue returns it in
    /// culture-specific mode for a date format whose value is not a valid serial.
    /// </summary>
    private static string invalidDateText;

    private static System.Text.RegularExpressions.Regex fractionCleanupRegex;

    /// <summary>
    /// Shared by all instances and compared by reference in GetFormatter and ReplaceGeneralFormat,
    /// so those checks rely on these exact instances.
    /// </summary>
    private static Formatter integerFormatter;

    private static Formatter decimalFormatter;

    /// <summary>
    /// Null until ReplaceGeneralFormat sets it; while null, GetGeneralFormat picks the integer or
    /// decimal formatter by the value.
    /// </summary>
    private ValueFormatter4 generalFormatter;

    private System.Globalization.CultureInfo culture;

    /// <summary>
    /// Keyed by the exact section text chosen in GetFormatter; the constructor seeds it and
    /// RegisterFormat overwrites an existing key.
    /// </summary>
    private System.Collections.Hashtable formatCache;

    /// <summary>
    /// Enables zero-prefix stripping, constant-text formatters for unrecognised text, the '#' text
    /// for invalid dates and the extra CleanFormat rules for '?' and '_'.
    /// </summary>
    private bool cultureSpecific;

    static NumberFormatter3()
    {
        fractionPrefix = StringTable.GetLabel(-535671930);
        defaultFraction = StringTable.GetLabel(-535818627);
        numberPattern = StringTable.GetLabel(-535818648);
        fractionalSecondsPattern = StringTable.GetLabel(-535818652);
        amPmPattern = StringTable.GetLabel(-535817836);
        localePattern = StringTable.GetLabel(-535817800);
        colorRegex = new System.Text.RegularExpressions.Regex(StringTable.GetLabel(-535817768), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        fractionRegex = new System.Text.RegularExpressions.Regex(StringTable.GetLabel(-535817900));
        fractionCleanupRegex = new System.Text.RegularExpressions.Regex(StringTable.GetLabel(-535817873));
        integerFormatter = new Formatter(StringTable.GetLabel(-535580147));
        decimalFormatter = new Formatter(StringTable.GetLabel(-535818098));
        // Builds the 255-character invalid-date text once for every instance.
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        for (int i = 0; i < 255; i++)
        {
            stringBuilder.Append('#');
        }

        invalidDateText = stringBuilder.ToString();
    }

    /// <summary>
    /// Uses the current culture, with cultureSpecific false.
    /// </summary>
    public NumberFormatter3()
        : this(cultureSpecific: false)
    {
    }

    /// <summary>
    /// Leaves cultureSpecific false; the two-argument constructors set it after this body runs.
    /// Eight format texts are registered against three shared formatters, so a section equal to one
    /// of them is served from the cache without parsing.
    /// </summary>
    public NumberFormatter3(System.Globalization.CultureInfo culture)
    {
        this.culture = culture;
        formatCache = new System.Collections.Hashtable();
        ValueFormatter4 value = ZipPlusFourFormatter.Instance;
        RegisterFormat(StringTable.GetLabel(-535818023), value);
        RegisterFormat(StringTable.GetLabel(-535818037), value);
        ValueFormatter4 value2 = PhoneNumberFormatter.Instance;
        RegisterFormat(StringTable.GetLabel(-535817988), value2);
        RegisterFormat(StringTable.GetLabel(-535818230), value2);
        RegisterFormat(StringTable.GetLabel(-535818205), value2);
        RegisterFormat(StringTable.GetLabel(-535818170), value2);
        ValueFormatter4 value3 = SocialSecurityNumberFormatter.Instance;
        RegisterFormat(StringTable.GetLabel(-535818140), value3);
        RegisterFormat(StringTable.GetLabel(-535817336), value3);
    }

    public NumberFormatter3(bool cultureSpecific)
        : this(System.Globalization.CultureInfo.CurrentCulture)
    {
        this.cultureSpecific = cultureSpecific;
    }

    public NumberFormatter3(System.Globalization.CultureInfo culture, bool cultureSpecific)
        : this(culture)
    {
        this.cultureSpecific = cultureSpecific;
    }

    private ValueFormatter4 GetFormatter(External.NPOI.SS.UserModel.ICell cell)
    {
        // No style or a blank format string yields null, and the callers then fall back to plain
        // ToString output.
        if (cell.CellStyle == null)
        {
            return null;
        }

        int dataFormat = cell.CellStyle.DataFormat;
        string dataFormatString = cell.CellStyle.GetDataFormatString();
        if (dataFormatString == null || dataFormatString.Trim().Length == 0)
        {
            return null;
        }

        // The numeric value drives section choice and parsing even when the caller is formatting a
        // date cell.
        return GetFormatter(cell.NumericCellValue, dataFormat, dataFormatString);
    }

    private ValueFormatter4 GetFormatter(double cellValue, int formatIndex, string format)
    {
        string text = format;
        int firstSeparator = text.IndexOf(';');
        int lastSeparator = text.LastIndexOf(';');
        // Two or more ';' mean at least three sections; with one ';' or none the whole text is
        // kept.
        if (firstSeparator != -1 && firstSeparator != lastSeparator)
        {
            int secondSeparator = text.IndexOf(';', firstSeparator + 1);
            // Exactly two separators, e.g. "0.00;(0.00);-": a zero value gets the third section
            // "-", any other value keeps the first two sections "0.00;(0.00)".
            if (secondSeparator == lastSeparator)
            {
                if (cellValue == 0.0)
                {
                    text = text.Substring(lastSeparator + 1);
                }
                else
                {
                    text = text.Substring(0, lastSeparator);
                }
            }
            else if (cellValue == 0.0)
            {
                // With three or more separators, zero takes the text between the second and last
                // separator, which with four sections is the third; other values keep the first
                // two sections.
                text = text.Substring(secondSeparator + 1, lastSeparator - (secondSeparator + 1));
            }
            else
            {
                text = text.Substring(0, secondSeparator);
            }
        }

        // In culture-specific mode a zero value loses every occurrence of the fractionPrefix text,
        // unless the text also holds the integer formatter's pattern text.
        if (cultureSpecific && cellValue == 0.0 && text.Contains(StringTable.GetLabel(-535671930)) && !text.Contains(StringTable.GetLabel(-535580147)))
        {
            text = text.Replace(StringTable.GetLabel(-535671930), string.Empty);
        }

        // The lookup comes after section selection, so each selected section is cached under its
        // own text.
        ValueFormatter4 formatter = (ValueFormatter4)formatCache[text];
        if (formatter != null)
        {
            return formatter;
        }

        // The same general-format test as in ParseFormat, done before parsing so this text never
        // enters the cache: 3.0 gets the integer formatter, 3.5 or -2.5 the decimal one.
        if (text.Equals(StringTable.GetLabel(-535630928), System.StringComparison.CurrentCultureIgnoreCase) || StringTable.GetLabel(-535718328).Equals(text))
        {
            if (IsWholeNumber(cellValue))
            {
                return integerFormatter;
            }

            return decimalFormatter;
        }

        // Some parse results depend on the value (general fallback, failed date pattern). Whatever
        // is cached here is then reused for later values with the same text, so the shared integer
        // and decimal formatters are not cached.
        formatter = ParseFormat(cellValue, formatIndex, text);
        if (formatter != integerFormatter && formatter != decimalFormatter)
        {
            formatCache[text] = formatter;
        }
        return formatter;
    }

    public ValueFormatter4 ParseFormat(External.NPOI.SS.UserModel.ICell cell)
    {
        // Needs a cell with a style; it skips the blank-format check, the section selection and
        // the cache.
        int dataFormat = cell.CellStyle.DataFormat;
        string dataFormatString = cell.CellStyle.GetDataFormatString();
        return ParseFormat(cell.NumericCellValue, dataFormat, dataFormatString);
    }

    private ValueFormatter4 ParseFormat(double cellValue, int formatIndex, string format)
    {
        // Colour matches are removed first, case-insensitively, so they cannot affect the later
        // pattern tests.
        string text = colorRegex.Replace(format, string.Empty);
        System.Text.RegularExpressions.MatchCollection matchCollection = System.Text.RegularExpressions.Regex.Matches(text, localePattern);
        // Locale tokens are rewritten from the last match backwards, so replacing one with text of
        // another length keeps the indexes of earlier matches valid.
        for (int i = matchCollection.Count - 1; i >= 0; i--)
        {
            System.Text.RegularExpressions.Match item = matchCollection[i];
            string localeToken = item.Value;
            // The symbol is the text between the first '$' and the first '-': a token "[$A$B-1]"
            // gives "A$B", which the next step escapes to "A\$B".
            int start = localeToken.IndexOf('$') + 1;
            int end = localeToken.IndexOf('-');
            string currencySymbol = localeToken.Substring(start, end - start);
            if (currencySymbol.IndexOf('$') > -1)
            {
                System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
                stringBuilder.Append(currencySymbol, 0, currencySymbol.IndexOf('$'));
                stringBuilder.Append('\\');
                stringBuilder.Append(currencySymbol, currencySymbol.IndexOf('$'), currencySymbol.Length - currencySymbol.IndexOf('$'));
                currencySymbol = stringBuilder.ToString();
            }

            // The pattern is applied again to the token with the symbol as replacement, and the
            // result is spliced in at the index of the original match.
            localeToken = System.Text.RegularExpressions.Regex.Replace(localeToken, localePattern, currencySymbol);
            text = text.Remove(item.Index, item.Length);
            text = text.Insert(item.Index, localeToken);
        }

        // An empty or whitespace-only result after these removals uses the general format.
        if (text == null || text.Trim().Length == 0)
        {
            return GetGeneralFormat(cellValue);
        }

        if (StringTable.GetLabel(-535630928).Equals(text, System.StringComparison.CurrentCultureIgnoreCase) || StringTable.GetLabel(-535718328).Equals(text))
        {
            if (IsWholeNumber(cellValue))
            {
                return integerFormatter;
            }

            return decimalFormatter;
        }

        // Dates need both a date-like format and a valid serial; otherwise the text goes on to the
        // fraction and number tests.
        if (DateValueHelper.IsDateFormat(formatIndex, text) && DateValueHelper.IsValidSerial(cellValue))
        {
            return CreateDateFormatter(text, cellValue);
        }

        // Each part from splitting on the separator characters is normalised ('?' becomes '#',
        // then two cleanup replacements), and the first part matching fractionRegex decides the
        // formatter, with the prefix only when group 1 matched. If no part matches, the default
        // prefix and fraction are used.
        if (text.IndexOf(StringTable.GetLabel(-535817286)) >= 0 || text.IndexOf(StringTable.GetLabel(-535817293)) >= 0)
        {
            string[] array = text.Split(StringTable.GetLabel(-535713547).ToCharArray());
            foreach (string part in array)
            {
                string input = part.Replace('?', '#');
                input = fractionCleanupRegex.Replace(input, StringTable.GetLabel(-535622646));
                input = input.Replace(StringTable.GetLabel(-535817300), StringTable.GetLabel(-535622646));
                System.Text.RegularExpressions.Match match = fractionRegex.Match(input);
                if (match.Success)
                {
                    return new FractionFormatter((match.Groups[1] == null || !match.Groups[1].Success) ? string.Empty : fractionPrefix, match.Groups[3].Value);
                }
            }

            return new FractionFormatter(fractionPrefix, defaultFraction);
        }

        // Text matching numberPattern becomes a Formatter over the CleanFormat result; other text
        // becomes constant text in culture-specific mode and null otherwise, which makes
        // FormatValue print the raw value.
        if (System.Text.RegularExpressions.Regex.IsMatch(text, numberPattern))
        {
            return CreateNumberFormatter(text, cellValue);
        }

        if (cultureSpecific)
        {
            return new ConstantStringFormatter(CleanFormat(text));
        }

        return null;
    }

    private ValueFormatter4 CreateDateFormatter(string format, double cellValue)
    {
        string text = format;
        // Fixed label substitutions run before the character pass, and their order matters because
        // each one sees the output of the earlier ones.
        text = text.Replace(StringTable.GetLabel(-535817271), StringTable.GetLabel(-535577421));
        text = text.Replace(StringTable.GetLabel(-535817278), StringTable.GetLabel(-535625524));
        text = text.Replace(StringTable.GetLabel(-535817221), StringTable.GetLabel(-535607933));
        text = text.Replace(StringTable.GetLabel(-535817228), StringTable.GetLabel(-535622646));
        text = text.Replace(StringTable.GetLabel(-535817235), StringTable.GetLabel(-535622774));
        text = text.Replace(StringTable.GetLabel(-535817242), string.Empty);
        text = text.Replace(StringTable.GetLabel(-535817441), StringTable.GetLabel(-535622774));
        text = text.Replace(StringTable.GetLabel(-535822045), StringTable.GetLabel(-535606213));
        text = text.Replace(StringTable.GetLabel(-535817463), StringTable.GetLabel(-535817469));
        // Any am/pm match switches hours to 12-hour 'h'. The matches become one label, and the
        // following replacement of that label runs whether or not a match was found.
        System.Text.RegularExpressions.MatchCollection matchCollection = System.Text.RegularExpressions.Regex.Matches(text, amPmPattern);
        bool twelveHour = matchCollection.Count > 0;
        if (twelveHour)
        {
            text = System.Text.RegularExpressions.Regex.Replace(text, amPmPattern, StringTable.GetLabel(-535718328));
        }

        text = text.Replace(StringTable.GetLabel(-535718328), StringTable.GetLabel(-535705317));
        matchCollection = System.Text.RegularExpressions.Regex.Matches(text, fractionalSecondsPattern);
        if (matchCollection.Count > 0)
        {
            // The first fractional-seconds match, uppercased with 'D' turned into 'E', replaces
            // every match, so all of them take the text of the first.
            string replacement = matchCollection[0].Groups[0].Value.ToUpper().Replace('D', 'E');
            text = System.Text.RegularExpressions.Regex.Replace(text, fractionalSecondsPattern, replacement);
        }

        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        char[] array = text.ToCharArray();
        // Decides whether an 'm' is a month: it starts true, turns false after an hour or a '[',
        // and turns true again after seconds or any other letter.
        bool monthContext = true;
        bool inBrackets = false;
        // Positions of 'M's written since the last reset; a following 's' turns them back into
        // 'm', since minutes come before seconds.
        System.Collections.ArrayList pendingMonths = new System.Collections.ArrayList();
        for (int i = 0; i < array.Length; i++)
        {
            char c = array[i];
            // Quoted text is copied unchanged up to and including the closing quote; without one,
            // the rest of the text is copied.
            if (c == '\'')
            {
                stringBuilder.Append(c);
                i++;
                while (i < array.Length)
                {
                    c = array[i];
                    stringBuilder.Append(c);
                    if (c != '\'')
                    {
                        i++;
                        continue;
                    }

                    break;
                }
            }
            else if (c == '[' && !inBrackets)
            {
                // Bracketed text such as "[h]" has its h, m and s written as H, m and s, with no
                // month handling.
                inBrackets = true;
                monthContext = false;
                stringBuilder.Append(c);
            }
            else if (c == ']' & inBrackets)
            {
                inBrackets = false;
                stringBuilder.Append(c);
            }
            else if (inBrackets)
            {
                if (c == 'h' || c == 'H')
                {
                    stringBuilder.Append('H');
                }
                else if (c == 'm' || c == 'M')
                {
                    stringBuilder.Append('m');
                }
                else if (c == 's' || c == 'S')
                {
                    stringBuilder.Append('s');
                }
                else
                {
                    stringBuilder.Append(c);
                }
            }
            else if (c == 'h' || c == 'H')
            {
                monthContext = false;
                if (twelveHour)
                {
                    stringBuilder.Append('h');
                }
                else
                {
                    stringBuilder.Append('H');
                }
            }
            else if (c == 'm' || c == 'M')
            {
                // Traces for text reaching this loop without an am/pm marker: "yyyy-mm-dd" gives
                // "yyyy-MM-dd"; "h:mm" gives "H:mm" because the hour cleared the month context;
                // "mm:ss" first writes "MM", then the 's' turns it into "mm:ss".
                if (monthContext)
                {
                    stringBuilder.Append('M');
                    pendingMonths.Add(stringBuilder.Length - 1);
                }
                else
                {
                    stringBuilder.Append('m');
                }
            }
            else if (c == 's' || c == 'S')
            {
                stringBuilder.Append('s');
                for (int j = 0; j < pendingMonths.Count; j++)
                {
                    int index = (int)pendingMonths[j];
                    if (stringBuilder[index] == 'M')
                    {
                        stringBuilder[index] = 'm';
                    }
                }

                monthContext = true;
                pendingMonths.Clear();
            }
            else if (char.IsLetter(c))
            {
                // Any other letter resets the month context and drops pending positions; y and d
                // are lowercased, and other letters pass through.
                monthContext = true;
                pendingMonths.Clear();
                if (c == 'y' || c == 'Y')
                {
                    stringBuilder.Append('y');
                }
                else if (c == 'd' || c == 'D')
                {
                    stringBuilder.Append('d');
                }
                else
                {
                    stringBuilder.Append(c);
                }
            }
            else
            {
                // Non-letters such as ':' leave the month context and pending positions as they
                // are, which is why "mm:ss" still links the minutes to the seconds.
                stringBuilder.Append(c);
            }
        }

        text = stringBuilder.ToString();
        ValueFormatter4 formatter;
        // A pattern the ElapsedTimeFormatter constructor rejects falls back to the general format
        // for this value, and GetFormatter caches that fallback unless it is the shared integer or
        // decimal formatter.
        try
        {
            formatter = new ElapsedTimeFormatter(text);
        }
        catch (System.ArgumentException)
        {
            formatter = GetGeneralFormat(cellValue);
        }

        return formatter;
    }

    private string CleanFormat(string format)
    {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(format);
        // Culture-specific mode: an unescaped '?' becomes a space, '_' plus its next character
        // becomes one space ("0_)" gives "0 "), and '*' plus its next character is dropped. A
        // trailing '_' or '*' with nothing after it is kept.
        if (cultureSpecific)
        {
            for (int i = 0; i < stringBuilder.Length; i++)
            {
                char c = stringBuilder[i];
                if (c != '_' && c != '*' && c != '?')
                {
                    continue;
                }

                if (i > 0 && stringBuilder[i - 1] == '\\')
                {
                    continue;
                }

                if (c == '?')
                {
                    stringBuilder[i] = ' ';
                }
                else if (i < stringBuilder.Length - 1)
                {
                    if (c == '_')
                    {
                        stringBuilder[i + 1] = ' ';
                    }
                    else
                    {
                        stringBuilder.Remove(i + 1, 1);
                    }

                    stringBuilder.Remove(i, 1);
                    // Stepping back makes the loop look again at the index that now holds the
                    // following character.
                    i--;
                }
            }
        }
        else
        {
            // Otherwise an unescaped '_' or '*' is removed with its following character ("0_)"
            // gives "0"), and a trailing one is removed alone.
            for (int j = 0; j < stringBuilder.Length; j++)
            {
                char c = stringBuilder[j];
                if (c != '_' && c != '*')
                {
                    continue;
                }

                if (j <= 0 || stringBuilder[j - 1] != '\\')
                {
                    if (j < stringBuilder.Length - 1)
                    {
                        stringBuilder.Remove(j + 1, 1);
                    }

                    stringBuilder.Remove(j, 1);
                    j--;
                }
            }
        }

        // Final pass for both modes: backslashes and double quotes go, and a '+' right after 'E'
        // goes, so "0.00E+00" becomes "0.00E00".
        for (int k = 0; k < stringBuilder.Length; k++)
        {
            char c = stringBuilder[k];
            if (c == '\\' || c == '"')
            {
                stringBuilder.Remove(k, 1);
                k--;
            }
            else if (c == '+' && k > 0 && stringBuilder[k - 1] == 'E')
            {
                stringBuilder.Remove(k, 1);
                k--;
            }
        }

        return stringBuilder.ToString();
    }

    private ValueFormatter4 CreateNumberFormatter(string format, double cellValue)
    {
        string input = CleanFormat(format);
        // A pattern the Formatter constructor rejects with ArgumentException falls back to the
        // general format for this value.
        try
        {
            return new Formatter(input);
        }
        catch (System.ArgumentException)
        {
            return GetGeneralFormat(cellValue);
        }
    }

    private static bool IsWholeNumber(double d)
    {
        // Exact floor comparison: 3.0 is whole, 3.5 and -2.5 are not, and NaN never is, since NaN
        // compares unequal to itself.
        return d == System.Math.Floor(d);
    }

    public ValueFormatter4 GetGeneralFormat(External.NPOI.SS.UserModel.ICell cell)
    {
        return GetGeneralFormat(cell.NumericCellValue);
    }

    private ValueFormatter4 GetGeneralFormat(double cellValue)
    {
        if (generalFormatter != null)
        {
            return generalFormatter;
        }

        if (IsWholeNumber(cellValue))
        {
            return integerFormatter;
        }

        return decimalFormatter;
    }

    private string FormatDateCell(External.NPOI.SS.UserModel.ICell cell)
    {
        // Section choice and parsing use the numeric value, but the formatter receives the
        // DateTime; without a formatter, DateTime.ToString is used rather than the instance
        // culture.
        ValueFormatter4 genericFormatter = GetFormatter(cell);
        System.DateTime dateCellValue = cell.DateCellValue;
        if (genericFormatter != null)
        {
            return genericFormatter.Format(dateCellValue, culture);
        }

        return dateCellValue.ToString();
    }

    private string FormatNumericCell(External.NPOI.SS.UserModel.ICell cell)
    {
        ValueFormatter4 formatter = GetFormatter(cell);
        double numericCellValue = cell.NumericCellValue;
        if (formatter == null)
        {
            return numericCellValue.ToString(culture);
        }

        return formatter.Format(numericCellValue, culture);
    }

    public string FormatValue(double cellValue, int formatIndex, string format)
    {
        return FormatValue(cellValue, formatIndex, format, nineteenHundred: false);
    }

    private string FormatDate(System.DateTime dateValue, ValueFormatter4 genericFormatter)
    {
        if (genericFormatter != null)
        {
            return genericFormatter.Format(dateValue, culture);
        }

        return dateValue.ToString();
    }

    public string FormatValue(double cellValue, int formatIndex, string format, bool nineteenHundred)
    {
        // A date format with a valid serial takes the date path; with an invalid serial,
        // culture-specific mode returns the '#' text and otherwise the value is formatted as a
        // number.
        if (DateValueHelper.IsDateFormat(formatIndex, format))
        {
            if (DateValueHelper.IsValidSerial(cellValue))
            {
                ValueFormatter4 formatter = GetFormatter(cellValue, formatIndex, format);
                // The formatter may come from the cache and serve later values, so its elapsed
                // days are set from this value on every call before formatting.
                if (formatter is ElapsedTimeFormatter)
                {
                    ((ElapsedTimeFormatter)formatter).SetElapsedDays(cellValue);
                }

                System.DateTime dateValue = DateValueHelper.FromExcelSerial(cellValue, nineteenHundred);
                return FormatDate(dateValue, formatter);
            }

            if (cultureSpecific)
            {
                return invalidDateText;
            }
        }

        ValueFormatter4 genericFormatter = GetFormatter(cellValue, formatIndex, format);
        if (genericFormatter == null)
        {
            return cellValue.ToString(culture);
        }

        // When FormatDouble's text contains 'E', the double overload is used; otherwise the
        // formatter receives the plain text.
        string plainText = DoubleFormatter.FormatDouble(cellValue);
        string result;
        if (plainText.IndexOf('E') > -1)
        {
            result = genericFormatter.Format(cellValue);
        }
        else
        {
            result = genericFormatter.Format(plainText);
        }

        // When the result holds one label but not the other, every occurrence of the first is
        // replaced by a third.
        if (result.Contains(StringTable.GetLabel(-535600470)) && !result.Contains(StringTable.GetLabel(-535601023)))
        {
            result = result.Replace(StringTable.GetLabel(-535600470), StringTable.GetLabel(-535817411));
        }

        return result;
    }

    public string FormatCell(External.NPOI.SS.UserModel.ICell cell)
    {
        return FormatCell(cell, (CellValue)null);
    }

    public string FormatCell(External.NPOI.SS.UserModel.ICell cell, CellValue evaluator)
    {
        if (cell == null)
        {
            return string.Empty;
        }

        External.NPOI.SS.UserModel.CellType cellType = cell.CellType;
        // With an evaluator, a formula cell is formatted by its evaluated type; without one, its
        // formula text is returned.
        if (evaluator != null && cellType == External.NPOI.SS.UserModel.CellType.Formula)
        {
            cellType = evaluator.EvaluateFormulaCell(cell);
        }

        switch (cellType)
        {
            case External.NPOI.SS.UserModel.CellType.Formula:
                return cell.CellFormula;
            case External.NPOI.SS.UserModel.CellType.Numeric:
                if (DateValueHelper.IsDateCell(cell))
                {
                    return FormatDateCell(cell);
                }

                return FormatNumericCell(cell);
            case External.NPOI.SS.UserModel.CellType.String:
                return cell.RichStringCellValue.String;
            case External.NPOI.SS.UserModel.CellType.Boolean:
                // true gives "TRUE" and false gives "FALSE".
                return cell.BooleanCellValue.ToString().ToUpper();
            case External.NPOI.SS.UserModel.CellType.Blank:
                return string.Empty;
            case External.NPOI.SS.UserModel.CellType.Error:
                return TagKind.FromCode(cell.ErrorCellValue).GetLabel();
            default:
                // Any other type throws, with the type name in the message.
                throw new System.Exception(StringTable.GetLabel(-535817418) + cellType.ToString() + StringTable.GetLabel(-535621368));
        }
    }

    public void ReplaceGeneralFormat(ValueFormatter4 formatter)
    {
        // Keys are copied first, because setting values in the Hashtable while enumerating its
        // live key collection would make the enumerator throw.
        System.Collections.IEnumerator enumerator = new System.Collections.ArrayList(formatCache.Keys).GetEnumerator();
        while (enumerator.MoveNext())
        {
            string text = (string)enumerator.Current;
            // Entries pointing at the shared integer or decimal formatter, such as ones added
            // through RegisterFormat, switch to the new formatter; later general fallbacks return
            // it through generalFormatter.
            if (formatCache[text] == decimalFormatter || formatCache[text] == integerFormatter)
            {
                formatCache[text] = formatter;
            }
        }

        generalFormatter = formatter;
    }

    public void RegisterFormat(string format, ValueFormatter4 formatter)
    {
        // Overwrites any formatter already stored for the same exact text.
        formatCache[format] = formatter;
    }
}
