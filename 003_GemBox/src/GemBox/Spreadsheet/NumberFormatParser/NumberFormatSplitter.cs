/*
 * Holds the result of splitting a spreadsheet number format into sections. NumberFormat keeps the
 * positive, negative, zero and text sub-formats plus two flags. Each NumberSubFormat carries an
 * optional color, a numeric condition and a read-only list of parts whose Format methods build the
 * output. Static helpers read the current culture's date and time patterns and replace a [$-F400]
 * or [$-F800] locale prefix with the system long time or long date pattern.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GemBox.Spreadsheet.NumberFormatParser
{
    internal sealed class NumberFormat
    {
        #region static

        // argument/operand numbers reference:
        // https://learn.microsoft.com/dotnet/standard/base-types/formatting-types#net-framework-tostring-method-parameters
        // https://learn.microsoft.com/dotnet/api/system.datetimeformatinfo?redirectedfrom=MSDN#properties
        private static string CurrentCultureLongDate
        {
            get { return DateTimeFormatInfo.CurrentInfo.LongDatePattern; }
        }
        private static string CurrentCultureLongTime
        {
            get { return DateTimeFormatInfo.CurrentInfo.LongTimePattern; }
        }
        public static string CurrentCultureShortDate
        {
            // The short date pattern loses a trailing non-letter character; for example, a pattern
            // ending in '.' drops that dot.
            get { return RemoveLastCharIfNotLetter(DateTimeFormatInfo.CurrentInfo.ShortDatePattern); }
        }
        private static string CurrentCultureShortTime
        {
            get { return DateTimeFormatInfo.CurrentInfo.ShortTimePattern; }
        }
        public static string CurrentCultureShortDateTime
        {
            // Joins the trimmed short date pattern and the short time pattern with one space.
            get { return CurrentCultureShortDate + " " + CurrentCultureShortTime; }
        }
        /// <summary>
        /// Null or empty input is returned as is, and at most one trailing character is removed.
        /// </summary>
        private static string RemoveLastCharIfNotLetter(string value)
        {
            if (value != null && value.Length > 0 && !char.IsLetter(value[value.Length - 1]))
                return value.Substring(0, value.Length - 1);

            return value;
        }

        /// <summary>
        /// Format will be in format <code>[$-&lt;countryInfo&gt;]&lt;actualFormat&gt;</code>. Ex. '[$-F800]dddd,&#160;dd&#160;mmmm&#160;yyyy' or '[$-409]M/D/YY\ h:mm\ AM/PM;@'. Locale id format
        /// information can be found at http://msdn.microsoft.com/en-us/library/0h88fahh.aspx
        /// </summary>
        public static string GetSpecialLanguageInfoFormat(string format)
        {
            // posOfEndChar keeps the index of ']' so it can be used for the substring length.
            int posOfSeparator, posOfEndChar = -1;

            if (format != null && format.Length > 0 && format.StartsWith("[$", StringComparison.Ordinal))
            {
                posOfSeparator = format.IndexOf('-');
                // IndexOf returns -1 when there is no '-', and that fails this check.
                if (posOfSeparator > 1)
                {
                    int posOfEnd = format.IndexOf(']');
                    posOfEndChar = posOfEnd;

                    if (posOfEnd > posOfSeparator)
                    {
                        int countryInfo;
                        // For "[$-F800]dddd" the separator is at 2 and ']' is at 7, so the
                        // substring starting at 3 with length 4 is "F800", which is parsed as
                        // hexadecimal.
                        var isParsed = int.TryParse(format.Substring(posOfSeparator + 1, posOfEndChar - 1 - posOfSeparator),
                            NumberStyles.HexNumber, CultureInfo.InvariantCulture, out countryInfo);

                        if (isParsed)
                        {
                            // Any other locale id, or one that cannot be parsed, falls through,
                            // and the whole format is returned unchanged with its prefix.
                            switch (countryInfo)
                            {
                                // 62464 [$-F400] system long time
                                case 62464:
                                    return CurrentCultureLongTime;
                                // 63488 [$-F800] system long date
                                case 63488:
                                    return CurrentCultureLongDate;
                            }
                        }
                    }
                }
            }

            return format;
        }

        #endregion


        public NumberSubFormat PositiveNumbersFormat { get; private set; }
        public NumberSubFormat NegativeNumbersFormat { get; private set; }
        public NumberSubFormat ZeroNumberFormat { get; private set; }
        public NumberSubFormat TextFormat { get; private set; }
        public bool FormatValueAsText { get; private set; }
        public bool ContainsDateTimeFormat { get; private set; }


        /// <summary>
        /// When formatValueAsText is true, only TextFormat and ContainsDateTimeFormat are set, and
        /// the three numeric sub-formats stay null.
        /// </summary>
        public NumberFormat(NumberSubFormat positiveNumberFormat, NumberSubFormat negativeNumberFormat, NumberSubFormat zeroNumberFormat,
            NumberSubFormat textFormat, bool formatValueAsText, bool containsDateTimeFormat)
        {
            this.TextFormat = textFormat;
            this.ContainsDateTimeFormat = containsDateTimeFormat;

            if (formatValueAsText)
            {
                this.FormatValueAsText = true;
                return;
            }

            PositiveNumbersFormat = positiveNumberFormat;
            NegativeNumbersFormat = negativeNumberFormat;
            ZeroNumberFormat = zeroNumberFormat;
        }
    }

    internal sealed class NumberSubFormat
    {
        public SpreadsheetColor? Color { get; private set; }
        public Predicate<double> Condition { get; private set; }
        public System.Collections.ObjectModel.ReadOnlyCollection<NumberFormatParts.INumberFormatPart> NumberFormatParts { get; private set; }

        /// <summary>
        /// The parts list is wrapped in a ReadOnlyCollection rather than copied, so later changes
        /// to the passed list still show through it.
        /// </summary>
        public NumberSubFormat(SpreadsheetColor? color, Predicate<double> condition, IList<NumberFormatParts.INumberFormatPart> numberFormatParts)
        {
            this.Color = color;
            this.Condition = condition;
            this.NumberFormatParts = new System.Collections.ObjectModel.ReadOnlyCollection<NumberFormatParts.INumberFormatPart>(numberFormatParts);
        }
    }
}
