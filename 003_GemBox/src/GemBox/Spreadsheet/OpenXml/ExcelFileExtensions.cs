/*
 * Decides whether a workbook's VBA project is written on save, based on whether one exists and on
 * the target package type.
 */
using GemBox.Spreadsheet.OpenXml.Preservation;

namespace GemBox.Spreadsheet.OpenXml
{
    internal static class ExcelFileExtensions
    {
        public static bool ShouldWriteVba(this ExcelFile excelFile, XlsxType? xlsxType)
        {
            if (excelFile.vbaProject == null)
            {
                return false;
            }

            // A null type allows writing whenever a project exists; Unspecified and Xltx block it,
            // every other type allows it.
            if (xlsxType.HasValue)
            {
                switch (xlsxType.Value)
                {
                    case XlsxType.Unspecified:
                    case XlsxType.Xltx:
                        return false;
                }
            }

            return true;
        }
    }
}
