using System.IO;
using System.Linq;

namespace GemBox.Spreadsheet
{
    public sealed class XlsxLoadOptions : LoadOptions
    {
        /// <summary>
        /// Reads the package with XlsxReadDirector. The package is kept with the workbook, so parts this model does
        /// not hold (theme, charts, tables...) are written back on save. In free mode only 5 sheets of 150 rows are kept
        /// (the FreeLimitReached event decides beyond that).
        /// </summary>
        internal override void LoadCore(ExcelFile file, Stream stream)
        {
            SpreadsheetInfo.CheckLicense();
            var package = MemoryPackage.Load(stream);
            file.preservedXlsx = package;
            new XlsxReadDirector(package, file, true).Construct();

            var sheets = file.Worksheets;
            if (SpreadsheetInfo.ApplyFreeLimit(file, sheets.Count, sheets.Select(w => w.Rows.Count).DefaultIfEmpty(0).Max()))
            {
                while (sheets.Count > SpreadsheetInfo.FreeSheetLimit)
                    sheets.Remove(sheets.Count - 1);
                foreach (var ws in sheets)
                    ws.Rows.RemoveFrom(SpreadsheetInfo.FreeRowLimit);
            }
        }
    }

    public sealed class XlsxSaveOptions : SaveOptions
    {
        /// <summary>Workbook kind to write (its content type); by default the loaded one, else .xlsx.</summary>
        public XlsxType? Type { get; set; }

        /// <summary>
        /// Writes the workbook with XlsxWriteDirector. In free mode beyond 5 sheets or 150 rows the FreeLimitReached event
        /// decides: by default it throws; on Stop only the first 5 sheets and 150 rows are written.
        /// </summary>
        internal override void SaveCore(ExcelFile file, Stream stream)
        {
            var sheets = file.Worksheets;
            bool limit = SpreadsheetInfo.ApplyFreeLimit(file, sheets.Count, sheets.Select(w => w.Rows.Count).DefaultIfEmpty(0).Max());
            var package = new MemoryPackage();
            try
            {
                if (limit)
                    sheets.SetVisibleLimit(SpreadsheetInfo.FreeSheetLimit, SpreadsheetInfo.FreeRowLimit);
                new XlsxWriteDirector(package, file, this).Construct();
            }
            finally
            {
                sheets.SetVisibleLimit(int.MaxValue, int.MaxValue);
            }
            package.Save(stream);
        }
    }
}
