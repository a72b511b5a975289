/*
 * Holds literal text that Format returns as is, ignoring the value passed in; null text throws at
 * construction, while an empty string is accepted.
 */
using System;

namespace GemBox.Spreadsheet.NumberFormatParser.NumberFormatParts
{
    internal sealed class TextPlaceholder : INumberFormatPart
    {
        public string Text { get; private set; }

        public TextPlaceholder(string value)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            this.Text = value;
        }

        #region INumberFormatPart Members

        public string Format(object value)
        {
            return this.Text;
        }

        #endregion
    }
}
