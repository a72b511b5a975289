/*
 * Holds one shared FileFormatLimitations object; the worksheet reader takes MaxRows and MaxColumns
 * from it as its range limits.
 */
namespace GemBox.Spreadsheet.SpreadsheetML {
    internal sealed class SpreadsheetMLWriteOptions
    {
        internal static FileFormatLimitations LimitationsInternal { get { return limitations; } }

        private static readonly FileFormatLimitations limitations = new FileFormatLimitations(1048576, 16384, 16000000, 64000);
    }

}
