/*
 * Formats any value through Formatter.ToString with no format string; the private constructor
 * makes the static Instance the only instance.
 */
namespace GemBox.Spreadsheet.NumberFormatParser.NumberFormatParts
{
    internal sealed class GeneralNumber : INumberFormatPart
    {
        private GeneralNumber()
        {
        }

        #region INumberFormatPart Members

        public string Format(object value)
        {
            return Formatter.ToString(value);
        }

        #endregion

        public static GeneralNumber Instance = new GeneralNumber();
    }
}
