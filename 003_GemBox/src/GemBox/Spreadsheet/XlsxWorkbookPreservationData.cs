/*
 * Two plain field holders with no logic of their own, one per sheet and one per workbook. They
 * store part paths, counters, a sheet Id, element content kept as strings, an indexed color
 * palette and a string-to-string map, all for other code to set and read.
 */
using System.Collections.Generic;
using System.Drawing;

namespace GemBox.Spreadsheet
{
    internal class XlsxSheetPreservationData
    {
        #region Fields (15)

        public string DrawingPath;
        public int DrawingPathCounter;
        public int DrawingPathTemporalyCounter;

        public string SourceSheetPath;
        public string LegacyDrawingHFPath;
        public string AutoFilterOuterString;
        /// <summary>
        /// A list, so one sheet can keep several conditional-formatting strings.
        /// </summary>
        public List<string> ConditionalFormattingOuterString;
        public string LegacyDrawingPath;
        public string TablePartsOuterString;
        public string CodeName;
        public string TabColor;        
        public int SheetId;
        public string ExtLstOuterString;
        
        public string McAlternateContent;
        public string Controls;
        #endregion Fields
    }

    internal class XlsxExcelFilePreservationData
    {
        public string DxfsStyleOuterString;
        public string WorkbookContentType;
        public Color[] IndexedColors;
        public string ExtLstOuterString;        
        /// <summary>
        /// Both keys and values are strings.
        /// </summary>
        public Dictionary<string, string> ChartMediaRels;
    }
}
