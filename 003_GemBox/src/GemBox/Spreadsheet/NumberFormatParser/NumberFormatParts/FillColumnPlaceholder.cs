namespace GemBox.Spreadsheet.NumberFormatParser.NumberFormatParts
{
    /// <summary>
    /// Fills up the column with string content.
    /// </summary>
    /// <remarks>
    /// This implementation isn't exactly like EXCEL for simplicity; it only writes a placeholder.
    /// </remarks>
    class FillColumnPlaceholder : INumberFormatPart
    {
        /// <summary>
        /// Marker text that the caller searches for afterwards to do the actual column filling.
        /// </summary>
        public const string PlaceholderString = "{{FILL_COLUMN}}";

        private readonly string stringToFillColumn;
        private readonly bool writePlaceholder;

        public FillColumnPlaceholder(string stringToFillColumn, bool writePlaceholder)
        {
            this.stringToFillColumn = stringToFillColumn;
            this.writePlaceholder = writePlaceholder;
        }

        #region INumberFormatPart Members

        public string Format(object value)
        {
            // When no placeholder is requested the part adds nothing, and stringToFillColumn is
            // never used here.
            if (!writePlaceholder)
                return string.Empty;

            return PlaceholderString;
        }
        #endregion
    }
}
