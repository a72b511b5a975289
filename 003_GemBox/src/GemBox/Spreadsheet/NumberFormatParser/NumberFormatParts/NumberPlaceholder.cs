/*
 * Formats a number with a format string and can pad the result with spaces so it shows at least as
 * many digits on each side of the decimal point as the format has placeholders there. The
 * constructor counts '#' and '0' in the format to get those minimums, and Format later counts the
 * digits actually produced to work out how many spaces to add. Fraction formats, recognised by
 * "?/", skip padding and go to Formatter.ToStringFractionFormat.
 */
using System;
using System.Globalization;

namespace GemBox.Spreadsheet.NumberFormatParser.NumberFormatParts
{
    internal sealed class NumberPlaceholder : INumberFormatPart
    {
        public string NumberFormat { get; private set; }
        public int DigitsBeforeDecimalPoint { get; private set; }
        public int DigitsAfterDecimalPoint { get; private set; }
        public bool IsFractionFormat
        {
            get { return this.NumberFormat.Contains("?/"); }
        }

        /// <summary>
        /// Null or empty formats throw. A side whose pad flag is false keeps a minimum of 0, which
        /// means no padding on that side.
        /// </summary>
        public NumberPlaceholder(string numberFormat, bool padLeft, bool padRight, bool isFormatForNegativeNumbers)
        {
            if (string.IsNullOrEmpty(numberFormat))
                throw new ArgumentNullException("numberFormat");

            if (padLeft || padRight)
            {
                int digitsBefore, digitsAfter;
                CountNumbersFromNumberFormat(numberFormat, out digitsBefore, out digitsAfter);

                if (padLeft)
                    DigitsBeforeDecimalPoint = digitsBefore;
                if (padRight)
                    DigitsAfterDecimalPoint = digitsAfter;
            }

            // For a negative-number section the format is repeated as two ';'-separated sections,
            // so "0.00" becomes "0.00;0.00".
            this.NumberFormat = isFormatForNegativeNumbers
                                    ? numberFormat + ";" + numberFormat
                                    : numberFormat;
        }


        public string Format(object value)
        {
            if (IsFractionFormat)
                return Formatter.ToStringFractionFormat(value, this.NumberFormat);

            string result = Formatter.ToString(value, this.NumberFormat);

            // Both minimums are 0 unless a pad flag was set and the format had placeholders on
            // that side.
            if (DigitsBeforeDecimalPoint <= 0 && DigitsAfterDecimalPoint <= 0)
                return result;

            return AddPaddings(result);
        }

        private string AddPaddings(string value)
        {
            int digitsBefore, digitsAfter;
            CountNumbersFromValue(value, out digitsBefore, out digitsAfter);

            // For the format "###.##" with both flags set, the minimums are 3 and 2. A result of
            // "5.5" has 1 and 1 digits, so two spaces go on the left and one on the right, giving
            // "  5.5 ".
            if (DigitsBeforeDecimalPoint > 0 && DigitsBeforeDecimalPoint > digitsBefore)
                value = value.PadLeft(value.Length + DigitsBeforeDecimalPoint - digitsBefore);

            if (DigitsAfterDecimalPoint > 0 && DigitsAfterDecimalPoint > digitsAfter)
                value = value.PadRight(value.Length + DigitsAfterDecimalPoint - digitsAfter);

            return value;
        }

        /// <summary>
        /// Counts digits in the formatted text and switches sides at the first current-culture
        /// decimal separator. Signs, group separators and spaces are not counted.
        /// </summary>
        private static void CountNumbersFromValue(string value, out int digitsBeforeDecimalPoint, out int digitsAfterDecimalPoint)
        {
            bool decimalPointFound = false;
            digitsBeforeDecimalPoint = digitsAfterDecimalPoint = 0;

            foreach (char c in value)
            {
                if (char.IsDigit(c))
                {
                    if (decimalPointFound)
                        digitsAfterDecimalPoint++;
                    else
                        digitsBeforeDecimalPoint++;
                }
                else if (c.ToString(CultureInfo.CurrentCulture) == CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)
                    decimalPointFound = true;
            }
        }

        /// <summary>
        /// Counts '#' and '0' on each side of the first '.'. Every other character, including '?',
        /// is ignored.
        /// </summary>
        private static void CountNumbersFromNumberFormat(string numberFormat, out int digitsBeforeDecimalPoint, out int digitsAfterDecimalPoint)
        {
            bool decimalPointFound = false;
            digitsBeforeDecimalPoint = digitsAfterDecimalPoint = 0;

            foreach (char c in numberFormat)
            {
                if (c == '#' || c == '0')
                {
                    if (decimalPointFound)
                        digitsAfterDecimalPoint++;
                    else
                        digitsBeforeDecimalPoint++;
                }
                else if (c == '.')
                    decimalPointFound = true;
            }
        }
    }
}
