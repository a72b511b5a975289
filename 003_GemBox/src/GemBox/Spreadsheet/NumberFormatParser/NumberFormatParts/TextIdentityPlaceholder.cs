/*
 * Returns the value's text through Formatter.ToString; the private constructor leaves the static
 * read-only Instance as the single shared object.
 */
namespace GemBox.Spreadsheet.NumberFormatParser.NumberFormatParts
{
    internal sealed class TextIdentityPlaceholder : INumberFormatPart
    {
        private TextIdentityPlaceholder()
        {
        }

        #region INumberFormatPart Members

        public string Format(object value)
        {
            return Formatter.ToString(value);
        }

        #endregion

        public static readonly TextIdentityPlaceholder Instance = new TextIdentityPlaceholder();
    }
}
