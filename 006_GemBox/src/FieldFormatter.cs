/// <summary>
/// Turns a field instruction into formatting options and applies them to values. The options are
/// leading text, a case mode, a prefix and suffix, an invariant-culture flag and a numeric or
/// date/time format string. Parse walks the parts from FieldInstruction.Split once and builds an
/// immutable instance. Format then turns a value into an IFormattable through ToFormattable and
/// formats it with the parsed or default format string. It wraps the result in prefix and suffix
/// and applies the case mode.
/// </summary>
internal sealed class FieldFormatter {
    private readonly string text;

    private readonly TextCase caseMode;

    private readonly string prefix;

    private readonly string suffix;

    private readonly bool usesInvariantCulture;

    private readonly string formatString;

    private readonly bool isDateTime;

    /// <summary>
    /// Null text, prefix and suffix become empty strings, so Format can concatenate them without
    /// checks. formatString is stored as given; when it is null, Format falls back to its
    /// defaultFormat argument.
    /// </summary>
    private FieldFormatter(string text, TextCase caseMode, string prefix, string suffix, bool usesInvariantCulture, string formatString, bool isDateTime) {
        this.text = text ?? string.Empty;
        this.caseMode = caseMode;
        this.prefix = prefix ?? string.Empty;
        this.suffix = suffix ?? string.Empty;
        this.usesInvariantCulture = usesInvariantCulture;
        this.formatString = formatString;
        this.isDateTime = isDateTime;
    }

    /// <summary>
    /// Shared by all instances and used only for TitleCase. Its pattern comes from the resource
    /// table, and each match is rewritten with its first character upper-cased and the rest
    /// lower-cased.
    /// </summary>
    private static readonly System.Text.RegularExpressions.Regex wordRegex = new System.Text.RegularExpressions.Regex(ResourceStrings.GetString(-1865335867), System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.CultureInvariant);

    /// <summary>
    /// For case mode, format, prefix and suffix, a later part overwrites an earlier one, but only
    /// the first plain part becomes text. Switch names that match none of the compared values are
    /// ignored, and isDateTime stays true once a date part sets it.
    /// </summary>
    public static FieldFormatter Parse(string instruction) {
        string format, name;
        TextCase caseMode;
        string text = string.Empty;
        string prefix = string.Empty;
        string suffix = string.Empty;
        format = null;
        caseMode = TextCase.None;
        bool invariant = false;
        bool hasText = false;
        bool isDateTime = false;
        foreach (FieldInstruction part in FieldInstruction.Split(instruction)) {
            int quote;
            FieldKind kind = part.GetKind();
            switch (kind) {
            case FieldKind.None:
                if (!hasText) {
                    text = part.GetValue();
                    hasText = true;
                }
                break;
            case FieldKind.General:
                name = part.GetValue().ToUpperInvariant();
                if (name == ResourceStrings.GetString(-1865333541)) {
                    invariant = true;
                } else if (name == ResourceStrings.GetString(-1865335861)) {
                    caseMode = TextCase.Uppercase;
                } else if (name == ResourceStrings.GetString(-1865336257)) {
                    caseMode = TextCase.Lowercase;
                } else if (name == ResourceStrings.GetString(-1865336285)) {
                    caseMode = TextCase.FirstCapital;
                } else if (name == ResourceStrings.GetString(-1865336300)) {
                    caseMode = TextCase.TitleCase;
                }

                break;
            case FieldKind.Numeric:
                format = part.GetValue();
                break;
            case FieldKind.DateTime:
                isDateTime = true;
                // After one resource-defined substitution, upper-case D, Y and S become lower
                // case, so DD.MM.YYYY otherwise turns into dd.MM.yyyy. M is kept because .NET
                // reads MM and mm differently. Text from the first double quote onward is then
                // dropped.
                format = part.GetValue().Replace(ResourceStrings.GetString(-1865336295), ResourceStrings.GetString(-1865327674)).Replace('D', 'd').Replace('Y', 'y').Replace('S', 's');
                quote = format.IndexOf('"');
                if (quote >= 0) {
                    format = format.Substring(0, quote);
                }

                // .NET reads a one-character format string as a standard specifier, so a resource
                // string is prepended to make it longer.
                if (format.Length == 1) {
                    format = ResourceStrings.GetString(-1865220733) + format;
                }

                break;
            case FieldKind.FieldSpecific:
                // Field-specific parts are chosen by their switch, not their value. Two switches
                // fill prefix and suffix, and the others are ignored.
                name = part.GetSwitch();
                if (name == ResourceStrings.GetString(-1865222661)) {
                    prefix = part.GetValue();
                } else if (name == ResourceStrings.GetString(-1865223057)) {
                    suffix = part.GetValue();
                }

                break;
            }
        }

        return new FieldFormatter(text, caseMode, prefix, suffix, invariant, format, isDateTime);
    }

    /// <summary>
    /// A null value gives null, and a null formatter gives plain Convert.ToString in the culture.
    /// Otherwise the formatter's format, or defaultFormat, is applied. For example, "3.5" with
    /// format 0.00 parses to the double 3.5 and gives 3.50 in a culture with a dot decimal
    /// separator.
    /// </summary>
    public static string Format(object value, FieldFormatter formatter, System.Globalization.CultureInfo culture, string defaultFormat) {
        if (value == null) {
            return null;
        }

        if (formatter == null) {
            return System.Convert.ToString(value, (System.IFormatProvider)culture);
        }

        System.IFormattable formattable;
        string result;
        string format = formatter.GetFormatString() ?? defaultFormat;
        // An empty format, or a value that can't become an IFormattable, falls back to
        // Convert.ToString without the format.
        if (!string.IsNullOrEmpty(format) && (formattable = ToFormattable(value, culture, formatter.IsDateTime())) != null) {
            result = formattable.ToString(format, (System.IFormatProvider)culture);
        } else {
            result = System.Convert.ToString(value, (System.IFormatProvider)culture);
        }

        // An empty result gets no prefix, suffix or case change. Prefix and suffix are added
        // first, so the case mode changes them too.
        if (!string.IsNullOrEmpty(result)) {
            result = formatter.GetPrefix() + result + formatter.GetSuffix();

            switch (formatter.GetCaseMode()) {
            case TextCase.Lowercase:
                result = result.ToLower(culture);
                break;
            case TextCase.Uppercase:
                result = result.ToUpper(culture);
                break;
            case TextCase.FirstCapital:
                // Upper-cases only the first character and lower-cases the rest, so hello WORLD
                // becomes Hello world.
                result = result.Length > 0 ? string.Concat(char.ToUpper(result[0], culture).ToString(), result.Substring(1).ToLower(culture)) : string.Empty;
                break;
            case TextCase.TitleCase:
                result = wordRegex.Replace(result, new System.Text.RegularExpressions.MatchEvaluator((System.Text.RegularExpressions.Match match) => {
                    return string.Concat(char.ToUpper(match.Value[0], culture).ToString(), match.Value.Substring(1).ToLower(culture));
                }));
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// A value that already implements IFormattable is returned unchanged, so a number stays a
    /// number even under a date format. Other values are parsed from their text as a date or a
    /// double, by isDateTime, trying the given culture and then the invariant culture. Null means
    /// both parses failed.
    /// </summary>
    private static System.IFormattable ToFormattable(object value, System.Globalization.CultureInfo culture, bool isDateTime) {
        System.IFormattable formattable = value as System.IFormattable;
        if (formattable != null) {
            return formattable;
        }

        string text = value as string ?? value.ToString();
        if (isDateTime) {
            System.DateTime date;
            if (System.DateTime.TryParse(text, (System.IFormatProvider)culture, System.Globalization.DateTimeStyles.None, out date) || System.DateTime.TryParse(text, (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date)) {
                return (System.IFormattable)date;
            }
        }

        if (!isDateTime) {
            double number;
            // These styles allow a sign, decimal point, exponent, thousands separators and
            // surrounding white space, but not currency symbols or parentheses. So 1,234.5 parses
            // to 1234.5 under the invariant culture, while (5) fails.
            if (double.TryParse(text, System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowExponent | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowTrailingWhite, (System.IFormatProvider)culture, out number) || double.TryParse(text, System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowExponent | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowTrailingWhite, (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture, out number)) {
                return (System.IFormattable)number;
            }
        }

        return null;
    }

    public string GetText() {
        return text;
    }

    public TextCase GetCaseMode() {
        return caseMode;
    }

    public string GetPrefix() {
        return prefix;
    }

    public string GetSuffix() {
        return suffix;
    }

    public bool UsesInvariantCulture() {
        return usesInvariantCulture;
    }

    public string GetFormatString() {
        return formatString;
    }

    public bool IsDateTime() {
        return isDateTime;
    }
}
