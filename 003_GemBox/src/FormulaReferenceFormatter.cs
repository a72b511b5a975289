/*
 * Builds the sheet prefix for a cell reference in formula text and ends it with '!' and the
 * reference. The prefix comes from the external reference the resolver returns for the index or,
 * when there is none, from the first and last sheet names the resolver reports.
 */
using System.Text;

/// <summary>
/// Formats sheet-qualified cell references for formula text.
/// </summary>
internal sealed class FormulaReferenceFormatter {
    public FormulaReferenceFormatter() {
    }

    /// <summary>
    /// Prefixes the cell reference with the sheet (and workbook) names of the specified external sheet.
    /// </summary>
    /// <param name="resolver">Resolves external sheet indexes.</param>
    /// <param name="externSheetIndex">The external sheet index.</param>
    /// <param name="cellReference">The cell reference text.</param>
    public static string FormatSheetReference(IFormulaResolver2 resolver, int externSheetIndex, string cellReference) {
        StringBuilder builder;
        ExternalRef externalRef = resolver.GetSheetReference(externSheetIndex);

        // With an external reference, a null sheet name is replaced by a fixed label, and a
        // workbook name, when present, is written along with the sheet name.
        if (externalRef != null) {
            string workbookName = externalRef.GetWorkbookName();
            string sheetName = externalRef.GetSheetName() ?? StringTable.GetLabel(-535821620);

            if (workbookName != null) {
                builder = new StringBuilder(workbookName.Length + sheetName.Length + cellReference.Length + 4);
                RefWriter.AppendSheetName(builder, workbookName, sheetName);
            }
            else {
                builder = new StringBuilder(sheetName.Length + cellReference.Length + 4);
                RefWriter.AppendSheetName(builder, sheetName);
            }

            // A range whose first and last sheet names differ gets ':' plus the last name as
            // AppendSheetName writes it, placed before the '!'.
            if (externalRef is RangeRef range) {
                if (!range.GetFirstSheetName().Equals(range.GetLastSheetName())) {
                    builder.Append(':');
                    RefWriter.AppendSheetName(builder, range.GetLastSheetName());
                }
            }
        }
        else {
            string firstSheetName = resolver.GetSheetFirstNameByExternSheet(externSheetIndex);
            string lastSheetName = resolver.GetSheetLastNameByExternSheet(externSheetIndex);
            builder = new StringBuilder(firstSheetName.Length + cellReference.Length + 4);

            // An empty first name writes only the fixed label, with no range part. Otherwise a
            // last name that differs is appended as it is after ':', so first Sheet1, last Sheet3
            // and cell A1 end in ':Sheet3!A1'.
            if (firstSheetName.Length < 1) {
                builder.Append(StringTable.GetLabel(-535821620));
            }
            else {
                RefWriter.AppendSheetName(builder, firstSheetName);
                if (!firstSheetName.Equals(lastSheetName)) {
                    builder.Append(':');
                    builder.Append(lastSheetName);
                }
            }
        }

        builder.Append('!');
        builder.Append(cellReference);
        return builder.ToString();
    }
}
