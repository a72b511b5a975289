/*
 * Turns spreadsheet number-format codes into XML elements. WriteFormats takes a map of code to id.
 * WriteFormat sorts each code by its characters into percentage, scientific, fraction, plain
 * number, date, date-time or currency, then writes a numFmt, date or dateTime element carrying
 * that id. The numeric writers share ParseNumberPattern to count zeros and spot commas. The date
 * writers walk the code run by run, with helpers that advance a shared ref index. A code rejected
 * with InvalidFormatError is written as "0.00" instead.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;

internal sealed class NumberFormatXmlWriter
{
    /// <summary>
    /// These are the characters a numeric code may use, including the digits 1 to 9 that appear in
    /// fixed fraction denominators.
    /// </summary>
    private static readonly HashSet<char> NumberChars;

    private static readonly HashSet<char> PlainNumberChars;

    /// <summary>
    /// A code made only of these characters goes to WriteDate, for example "h:mm". Because
    /// uppercase 'M' is included, month runs can end up there too.
    /// </summary>
    private static readonly HashSet<char> TimeChars;

    private static readonly HashSet<char> DateTimeChars;

    /// <summary>
    /// Distinct currency symbols of the regions of the cultures CultureCatalog.dbyz returns for
    /// CultureTypes.SpecificCultures.
    /// </summary>
    private static readonly HashSet<string> CurrencySymbols;

    static NumberFormatXmlWriter()
    {
        NumberChars = new HashSet<char> { ' ', '0', '#', '.', ',', '%', 'E', 'e', '+', '/', '?', '1', '2', '3', '4', '5', '6', '7', '8', '9' };

        PlainNumberChars = new HashSet<char> { ' ', '0', '#', '.', ',' };

        TimeChars = new HashSet<char>("hHmsaAmMpP0:., /-");

        var dateTimeChars = new[] { 'y', 'Y', 'M', 'd', 'D' }.ToList();
        dateTimeChars.AddRange(TimeChars);
        DateTimeChars = new HashSet<char>(dateTimeChars);

        // An LCID whose RegionInfo constructor throws yields null and is filtered out, so one
        // unsupported culture cannot fail the type initializer.
        CurrencySymbols = new HashSet<string>(CultureCatalog.dbyz(CultureTypes.SpecificCultures).Select(culture => culture.LCID).Distinct().Select(lcid => {
                                                                                                                              try
                                                                                                                              {
                                                                                                                                  return new RegionInfo(lcid);
                                                                                                                              }
                                                                                                                              catch
                                                                                                                              {
                                                                                                                                  return null;
                                                                                                                              }
                                                                                                                          }).Where(region => region != null).Select(region => region.CurrencySymbol).Distinct().ToList());
    }

    public static bool IsNumberFormat(string format)
    {
        // Any one of the three tests is enough. An empty string passes, because ConsistsOf accepts
        // text with no characters.
        return ConsistsOf(format, NumberChars) || IsCurrencyFormat(format) || ConsistsOf(format, DateTimeChars);
    }

    /// <summary>
    /// Returns true only when every character is in the set, which makes it true for empty text.
    /// </summary>
    private static bool ConsistsOf(string text, HashSet<char> allowed)
    {
        foreach (char c in text)
            if (!allowed.Contains(c))
                return false;

        return true;
    }

    private static bool IsCurrencyFormat(string format)
    {
        return HasCurrencySymbol(format) && (StringHelper.cuzv(format, '#') || StringHelper.cuzv(format, '0'));
    }

    public static void WriteFormats(System.Xml.XmlTextWriter writer, Dictionary<string, string> formats)
    {
        // Entries are written in the dictionary's enumeration order, with each key as the code and
        // its value as numFmtId.
        foreach (var format in formats)
            WriteFormat(writer, format.Key, format.Value);
    }

    private static void WriteFormat(System.Xml.XmlTextWriter writer, string format, string id)
    {
        // The order of the tests decides the result. A '%' sends the code to WritePercentage
        // before anything else is tried, any 'e' or 'E' then means scientific, and a fraction
        // needs both '?' and '/'. For example, "#,##0" is written as a plain number, "h:mm" as a
        // date and "yyyy-MM-dd" as a date-time, while "$#,##0.00" falls through to currency.
        try {
            if (StringHelper.cuzv(format, '%'))
                WritePercentage(writer, format, id);
            else if (StringHelper.cuzv(format, 'e') || StringHelper.cuzv(format, 'E'))
                WriteScientific(writer, format, id);
            else if (StringHelper.cuzv(format, '?') && StringHelper.cuzv(format, '/'))
                WriteFraction(writer, format, id);
            else if (ConsistsOf(format, PlainNumberChars))
                WriteNumberFormat(writer, format, id);
            else if (ConsistsOf(format, TimeChars))
                WriteDate(writer, format, id);
            else if (ConsistsOf(format, DateTimeChars))
                WriteDateTime(writer, format, id);
            else
                WriteCurrency(writer, format, id);
        } catch (InvalidFormatError) {
            // Only InvalidFormatError is caught, and every throw of it here happens before the
            // failing writer starts an element. The fallback numFmt, with 1 integer and 2 decimal
            // places, is therefore the only output for that id. For example, "@" matches no test,
            // has no currency symbol and ends up here.
            WriteNumberFormat(writer, "0.00", id);

        }
    }

    private static void WriteScientific(System.Xml.XmlTextWriter writer, string format, string id)
    {

        // Removing spaces and upper-casing lets a lowercase 'e' split the same way: "0.00e+00"
        // becomes "0.00" and "+00", giving 1 integer place and 2 decimal places.
        format = format.Trim().Replace(" ", string.Empty).ToUpperInvariant();


        var parts = format.Split(new[] { 'E' });

        int integerPlaces, decimalPlaces;
        bool useCommaSeparator;
        ParseNumberPattern(parts[0], out integerPlaces, out decimalPlaces, out useCommaSeparator);

        // Counts the characters after the 'E' apart from a sign: "0.00E+00" gives 2.
        int exponentDigits = parts[1].TrimStart('+', '-').Length;

        writer.WriteStartElement("numFmt");
        writer.WriteAttributeString("numFmtId", id);
        writer.WriteStartElement("number");
        writer.WriteAttributeString("exponentDigits", exponentDigits.ToString(CultureInfo.InvariantCulture));
        writer.WriteAttributeString("decimalPlaces", decimalPlaces.ToString(CultureInfo.InvariantCulture));
        writer.WriteAttributeString("integerPlaces", integerPlaces.ToString(CultureInfo.InvariantCulture));
        writer.WriteAttributeString("useCommaSeparator", useCommaSeparator ? "1" : "0");
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    private static void WriteFraction(System.Xml.XmlTextWriter writer, string format, string id)
    {
        format = format.Trim();

        // A space separates the integer part from the fraction, so "# ?/?" splits into "#" and
        // "?/?". "?/8" has no integer part and is parsed as an empty pattern, which gives
        // integerPlaces 0.
        string[] parts = format.Split(' ');

        string[] fractionParts;
        string fraction;
        bool useCommaSeparator;
        int numeratorDigits, denominatorDigits, integerPlaces, decimalPlaces;
        if (parts.Length == 1) {
            ParseNumberPattern(string.Empty, out integerPlaces, out decimalPlaces, out useCommaSeparator);
            fraction = parts[0];
        } else {
            ParseNumberPattern(parts[0], out integerPlaces, out decimalPlaces, out useCommaSeparator);
            fraction = parts[1];
        }

        fractionParts = fraction.Trim().Split('/');

        numeratorDigits = fractionParts[0].Length;

        string denominatorAttribute;
        // A '?' in the denominator means a maximum digit count taken from its length, so "?/??"
        // gives 2. Otherwise the denominator must parse as an integer and that number itself is
        // written, so "?/8" writes 8. "?/x" throws before anything is written.
        if (StringHelper.cuzv(fractionParts[1], '?')) {
            denominatorAttribute = "fractionDenominatorMaxDigits";
            denominatorDigits = fractionParts[1].Length;
        } else {
            denominatorAttribute = "fractionDenominatorDigits";
            if (!int.TryParse(fractionParts[1], out denominatorDigits))
                throw new InvalidFormatError();
        }

        writer.WriteStartElement("numFmt");
        writer.WriteAttributeString("numFmtId", id);
        writer.WriteStartElement("fraction");
        writer.WriteAttributeString(StringTable.GetLabel(-535098682) + denominatorAttribute, denominatorDigits.ToString(CultureInfo.InvariantCulture));
        writer.WriteAttributeString("numeratorDigits", numeratorDigits.ToString(CultureInfo.InvariantCulture));
        writer.WriteAttributeString("integerPlaces", integerPlaces.ToString(CultureInfo.InvariantCulture));
        writer.WriteAttributeString("useCommaSeparator", useCommaSeparator ? "1" : "0");
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    private static void WritePercentage(System.Xml.XmlTextWriter writer, string format, string id)
    {
        string trimmed = format;

        // TrimEnd with an empty array strips trailing white space, so "0.00 % " still ends with
        // '%'. A '%' anywhere else, as in "%0", throws.
        trimmed = trimmed.TrimEnd(new char[0]);
        if (!trimmed.EndsWith("%"))
            throw new InvalidFormatError();

        // For "0.0%" this writes a number with 1 integer place and 1 decimal place, followed by a
        // string element holding "%".
        writer.WriteStartElement("numFmt");
        writer.WriteAttributeString("numFmtId", id);

        // Format number only without '%' symbol since it took from percentage element.
        WriteNumber(writer, trimmed.Substring(0, trimmed.Length - 1));

        // Format percentage '%' symbol.
        WriteText(writer, "%");

        writer.WriteEndElement();
    }

    private static void WriteCurrency(System.Xml.XmlTextWriter writer, string format, string id)
    {
        // The symbol found is written as a prefix element even when it stands after the digits.
        string symbol = FindCurrencySymbol(format);
        if (symbol == null)
            throw new InvalidFormatError();

        // Takes the first run that starts with '0', '#' or '?' and continues with those or ',' and
        // '.'; for "$#,##0.00" the number pattern is "#,##0.00", giving 1 integer and 2 decimal places.
        string numberPattern = Regex.Match(format, @"[0#?][0#?,.]*").Groups[0].Value;
        // A code with a symbol but no digit placeholder cannot be written and falls back to
        // "0.00".
        if (string.IsNullOrEmpty(numberPattern))
            throw new InvalidFormatError();

        writer.WriteStartElement("numFmt");
        writer.WriteAttributeString("numFmtId", id);
        writer.WriteStartElement("prefix");
        writer.WriteString(symbol);
        writer.WriteEndElement();

        WriteNumber(writer, numberPattern);

        writer.WriteEndElement();
    }

    private static bool HasCurrencySymbol(string format)
    {
        return FindCurrencySymbol(format) != null;
    }

    private static string FindCurrencySymbol(string format)
    {
        // Uses ordinal substring search in the set's order. When several symbols occur in one
        // code, the set's enumeration order decides which is returned, not their position in the
        // code.
        foreach (string symbol in CurrencySymbols) {
            if (format.Contains(symbol))
                return symbol;
        }

        return null;
    }

    private static void WriteNumberFormat(System.Xml.XmlTextWriter writer, string format, string id)
    {
        // Prepare numFmt element.
        writer.WriteStartElement("numFmt");
        writer.WriteAttributeString("numFmtId", id);

        WriteNumber(writer, format);

        writer.WriteEndElement();
    }

    private static void WriteNumber(System.Xml.XmlTextWriter writer, string pattern)
    {
        int integerPlaces, decimalPlaces;
        bool useCommaSeparator;
        ParseNumberPattern(pattern, out integerPlaces, out decimalPlaces, out useCommaSeparator);

        writer.WriteStartElement("number");
        writer.WriteAttributeString("decimalPlaces", decimalPlaces.ToString(CultureInfo.InvariantCulture));
        writer.WriteAttributeString("integerPlaces", integerPlaces.ToString(CultureInfo.InvariantCulture));
        writer.WriteAttributeString("useCommaSeparator", useCommaSeparator ? "1" : "0");
        writer.WriteEndElement();
    }

    /// <summary>
    /// Spaces and '#' are skipped, and a ',' anywhere sets the separator flag. Each '0' counts as
    /// an integer place before the first '.' and as a decimal place after it; other characters such
    /// as '?' count nothing. "#,##0.00" gives 1, 2 and true, while "000.0" gives 3, 1 and false.
    /// </summary>
    private static void ParseNumberPattern(string pattern, out int integerPlaces, out int decimalPlaces, out bool useCommaSeparator)
    {
        integerPlaces = 0;
        decimalPlaces = 0;
        bool afterDecimalPoint = false;
        useCommaSeparator = false;

        foreach (char c in pattern) {
            switch (c) {
                case ' ':
                case '#':
                    break;
                case ',':
                    useCommaSeparator = true;
                    break;
                case '0':
                    if (afterDecimalPoint)
                        decimalPlaces++;
                    else
                        integerPlaces++;
                    break;
                case '.':
                    afterDecimalPoint = true;
                    break;
            }
        }
    }

    private static void WriteText(System.Xml.XmlTextWriter writer, string text)
    {
        writer.WriteStartElement("string");
        writer.WriteString(text);
        writer.WriteEndElement();
    }

    private static void WriteDate(System.Xml.XmlTextWriter writer, string format, string id)
    {
        WriteDateTimeFormat(writer, "date", format, id);
    }

    private static void WriteDateTime(System.Xml.XmlTextWriter writer, string format, string id)
    {
        WriteDateTimeFormat(writer, "dateTime", format, id);
    }

    /// <summary>
    /// Each helper leaves index on the last character it consumed, and the loop's increment moves
    /// on to the next run. For example, "yyyy-MM-dd" yields year, literal "-", month, literal "-",
    /// day.
    /// </summary>
    private static void WriteDateTimeFormat(System.Xml.XmlTextWriter writer, string elementName, string format, string id)
    {
        writer.WriteStartElement(elementName);
        writer.WriteAttributeString("numFmtId", id);

        for (int index = 0; index < format.Length; index++) {
            switch (format[index]) {
                case 'Y':
                case 'y':
                    int yearLength = CountRepeats(format, ref index);
                    writer.WriteStartElement("year");
                    // Only runs longer than 2 get abbreviated="0": "yy" writes a bare year, while
                    // "yyyy" adds the attribute.
                    if (yearLength > 2)
                        writer.WriteAttributeString("abbreviated", "0");

                    writer.WriteEndElement();
                    break;
                case 'M':
                    int monthLength = CountRepeats(format, ref index);
                    writer.WriteStartElement("month");
                    // The run length picks the attributes: "M" gets none, "MM" gets
                    // abbreviated="0", "MMM" gets the StringTable attribute and "MMMM" gets both.
                    // Lowercase 'm' is handled as minutes.
                    if (monthLength > 2)
                        writer.WriteAttributeString(StringTable.GetLabel(-535098092), "1");

                    if (monthLength % 2 == 0)
                        writer.WriteAttributeString("abbreviated", "0");

                    writer.WriteEndElement();
                    break;
                case 'D':
                case 'd':
                    int dayLength = CountRepeats(format, ref index);
                    // More than 2 letters switch to the dayName element, and an even count adds
                    // abbreviated="0", so "dd" and "dddd" get it while "d" and "ddd" do not.
                    if (dayLength > 2)
                        writer.WriteStartElement("dayName");
                    else
                        writer.WriteStartElement("day");

                    if (dayLength % 2 == 0)
                        writer.WriteAttributeString("abbreviated", "0");

                    writer.WriteEndElement();
                    break;
                case 'H':
                case 'h':
                    // Both 'H' and 'h' write hour12.
                    WriteTimePart(writer, "hour12", format, ref index);
                    break;
                case 'm':
                    WriteTimePart(writer, "minute", format, ref index);
                    break;
                case 's':
                    CountRepeats(format, ref index);
                    writer.WriteStartElement("second");
                    // A '.' followed by '0' right after the seconds run adds fractional digits. In
                    // "ss.00", index moves from the second 's' to the first '0', and the run of
                    // zeros gives decimalPlaces 2. The length of the 's' run itself is never
                    // written.
                    if (format.Length > index + 2 && format[index + 1] == '.' && format[index + 2] == '0') {
                        index += 2;
                        writer.WriteAttributeString("decimalPlaces", CountRepeats(format, ref index).ToString());
                    }
                    writer.WriteEndElement();
                    break;
                case 'A':
                case 'a':
                    // Only a case-insensitive "am/pm" writes amPm. Any other text starting with
                    // 'a' or 'A' writes nothing, and only that one character is skipped.
                    WriteAmPm(writer, format, ref index);
                    break;
                default:
                    WriteLiteral(writer, format, ref index);
                    break;
            }
        }
        writer.WriteEndElement();
    }

    private static void WriteTimePart(System.Xml.XmlTextWriter writer, string elementName, string format, ref int index)
    {
        writer.WriteStartElement(elementName);
        // The attribute is written only for a run of exactly 2, so "hh" gets it but "h" and "hhh"
        // do not.
        if (CountRepeats(format, ref index) == 2)
            writer.WriteAttributeString("abbreviated", "0");
        writer.WriteEndElement();
    }

    /// <summary>
    /// Counts the run of identical characters starting at index and leaves index on its last
    /// character: "yyyy" at 0 returns 4 with index 3. Matching is case-sensitive, so "Yy" counts as
    /// two runs of 1.
    /// </summary>
    private static int CountRepeats(string text, ref int index)
    {
        int length = 1;
        while (text.Length > index + 1 && text[index] == text[index + 1]) {
            length++;
            index++;
        }
        return length;
    }

    private static void WriteAmPm(System.Xml.XmlTextWriter writer, string text, ref int index)
    {
        // Needs five characters from index. The letters are compared case-insensitively and the
        // '/' exactly. Index then moves to the final 'm'.
        if (text.Length > index + 4 &&
            char.ToLower(text[index]) == 'a' &&
            char.ToLower(text[index + 1]) == 'm' &&
            text[index + 2] == '/' &&
            char.ToLower(text[index + 3]) == 'p' &&
            char.ToLower(text[index + 4]) == 'm') {
            index += 4;
            writer.WriteStartElement("amPm");
            writer.WriteEndElement();
            return;
        }
    }

    private static void WriteLiteral(System.Xml.XmlTextWriter writer, string text, ref int index)
    {
        // The first character always belongs to the literal, and the scan extends it until a
        // letter that starts a date or time part. In "yyyy-MM-dd" at the first '-', the scan stops
        // at 'M', so the literal is "-" and index stays where it was.
        int start = index;
        int max = index + 1;
        bool abort = false;

        for (; max < text.Length; max++) {
            switch (text[max]) {
                case 'A':
                case 'D':
                case 'H':
                case 'M':
                case 'Y':
                case 'a':
                case 'd':
                case 'h':
                case 'm':
                case 's':
                case 'y':
                    abort = true;
                    break;
            }
            if (abort)
                break;
        }
        index += max - start - 1;

        WriteText(writer, text.Substring(start, max - start));
    }
}
