/*
 * Parses reference text into typed references: cell ranges in A1 or R1C1 notation, defined names,
 * table structured references, and a constant-or-formula fallback that accepts any text. Range,
 * name and external lookups all start with GetReferenceSeparatorIndex, which splits a workbook and
 * sheet prefix off at the last "!" and resolves it to an ExcelFile and worksheet. A range is split
 * at its first unquoted colon, and each end is parsed on its own, with defaults filling the
 * missing row or column. The public readers and ConvertExternalWorkbookName are virtual, so
 * subclasses can change how text is parsed and how workbook names are matched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using GemBox.CalculationEngine;

namespace GemBox.Spreadsheet
{
    using CalculationEngine;
    using Internal;
    using Tables;

    /// <summary>
    /// Represents reference read context used to parse references.
    /// </summary>
    internal class ExcelReferenceReadContext : IExcelReferenceReadContext
    {
        #region IExcelReferenceReadContext

        /// <summary>
        /// Matches an optional R part followed by an optional C part, each with optional brackets,
        /// an optional minus sign and digits, such as "R2C3", "R[-1]C" or "C[2]". Only uppercase R
        /// and C match because no IgnoreCase option is set.
        /// </summary>
        private static readonly Regex R1C1ReferenceFormat = new Regex(
            "^(?:R\\[?-?[0-9]*\\]?)?(?:C\\[?-?[0-9]*\\]?)?$", RegexOptions.Compiled);

        /// <inheritdoc/>
        public virtual AbstractRangeReference? ReadAbstractRangeReference(ExcelFile excelFile,
            string reference, ExcelWorksheet? defaultWorksheet, ExcelCell? sourceCell = null,
            bool prioritizeR1C1Notation = false)
        {
            if (string.IsNullOrEmpty(reference))
                return null;

            // Splits at the first unquoted colon, so "Sheet1!A1:B2" becomes ["Sheet1!A1", "B2"],
            // while "A1" stays a single element.
            var references = SplitReference(reference);

            // A leading colon such as ":B2" leaves the left part empty, and that fails.
            if (string.IsNullOrEmpty(references[0]))
                return null;

            reference = references[0];
            var referencedFileSpecified = false;
            // The workbook and sheet are taken only from the left part, and the whole range uses
            // that sheet.
            var separatorIndex = GetReferenceSeparatorIndex(excelFile, reference,
                out var referencedFile, out var referenceSheet, out var isExternalReference);

            if (separatorIndex >= 0)
            {
                // For example, "'My Sheet'!A1" is reduced to "A1", and the sheet has already been
                // resolved.
                reference = reference.Substring(separatorIndex + 1);
                referencedFileSpecified = true;
            }
            else
            {
                // With no prefix, the default sheet is used; if it is null, both cell parsers
                // return null and the parse fails.
                referenceSheet = defaultWorksheet;
            }

            // Invalid or unsupported reference.
            if (reference.StartsWith("#") && reference.EndsWith("!"))
                return new AbstractRangeReference(excelFile, referencedFileSpecified ? referenceSheet : null)
                {
                    IsExternal = isExternalReference,
                    displayWorksheet = referencedFileSpecified,
                };

            // The first cell takes row 0 and column 0 for any part that is missing.
            var firstCell = ParseCellReference(reference, referenceSheet, true, sourceCell, prioritizeR1C1Notation,
                out var firstCellRowAbsolute, out var firstCellColumnAbsolute, out var isColumnOnlyReference);

            if (firstCell == null)
                return null;

            // Single-cell or column reference.
            if (references.Length == 1)
            {
                // A lone column such as "B" is rejected. A lone row number such as "5" is not
                // column-only and becomes the cell at column index 0 of that row.
                if (!isColumnOnlyReference)
                    return new AbstractRangeReference(excelFile, firstCell)
                    {
                        IsExternal = isExternalReference,
                        displayWorksheet = referencedFileSpecified,
                        firstRowAbsolute = firstCellRowAbsolute,
                        firstColumnAbsolute = firstCellColumnAbsolute,
                    };

                // Don't support column reference for single column.
                return null;
            }

            // The right part's prefix is parsed only so it can be stripped, because the last cell
            // is resolved against the first cell's Parent.
            var rightReference = references[1];

            separatorIndex = GetReferenceSeparatorIndex(
                excelFile, rightReference, out referencedFile, out var rightReferenceSheet, out var rightReferenceIsExternal);

            if (separatorIndex >= 0)
                rightReference = rightReference.Substring(separatorIndex + 1);

            // The last cell takes row index 1048575 and column index 16383, the final row and
            // column of a sheet, for any part that is missing. So "A:C" spans column A from row 0
            // to column C at row 1048575, and "1:3" spans rows 1 to 3 across every column.
            var lastCell = ParseCellReference(rightReference, firstCell.Parent, false, sourceCell,
                prioritizeR1C1Notation, out var lastCellRowAbsolute, out var lastCellColumnAbsolute,
                out isColumnOnlyReference);

            // Invalid reference, different sheets or incorrect cell order.
            if (lastCell == null || (firstCell.Parent != lastCell.Parent) ||
                (firstCell.Row.Index > lastCell.Row.Index) || (firstCell.Column.Index > lastCell.Column.Index))
                return null;

            // A reversed order such as "B2:A1" was rejected above rather than swapped. The
            // absolute flags are kept for each end separately so the "$" markers can be written
            // back.
            return new AbstractRangeReference(excelFile, new CellRange(firstCell.Worksheet,
                firstCell.Row.Index, firstCell.Column.Index,
                lastCell.Row.Index, lastCell.Column.Index))
            {
                IsExternal = isExternalReference,
                displayWorksheet = referencedFileSpecified,
                firstRowAbsolute = firstCellRowAbsolute,
                firstColumnAbsolute = firstCellColumnAbsolute,
                lastRowAbsolute = lastCellRowAbsolute,
                lastColumnAbsolute = lastCellColumnAbsolute,
            };
        }

        /// <summary>
        /// Whichever notation is tried first wins, and the other is used only when the first
        /// returns null. "C1", for instance, is column C, row 1 in A1-first mode, but in R1C1-first
        /// mode it is column 1 in the source cell's row.
        /// </summary>
        private ExcelCell? ParseCellReference(string reference, ExcelWorksheet? referenceSheet, bool firstCell,
            ExcelCell? sourceCell, bool prioritizeR1C1Notation,
            out bool rowAbsolute, out bool columnAbsolute, out bool isColumnOnlyReference)
        {
            if (prioritizeR1C1Notation)
                return ParseR1C1CellReference(reference, referenceSheet, firstCell, sourceCell,
                    out rowAbsolute, out columnAbsolute, out isColumnOnlyReference) ??
                    ParseA1CellReference(reference, referenceSheet, firstCell,
                    out rowAbsolute, out columnAbsolute, out isColumnOnlyReference);

            return ParseA1CellReference(reference, referenceSheet, firstCell,
                out rowAbsolute, out columnAbsolute, out isColumnOnlyReference) ??
                ParseR1C1CellReference(reference, referenceSheet, firstCell, sourceCell,
                out rowAbsolute, out columnAbsolute, out isColumnOnlyReference);
        }

        private ExcelCell? ParseA1CellReference(string reference,
            ExcelWorksheet? referenceSheet, bool firstCell,
            out bool rowAbsolute, out bool columnAbsolute, out bool isColumnOnlyReference)
        {
            // Removes every "$" and records which parts were absolute.
            var cellReference = GetCellRowColumnReferenceType(reference, out rowAbsolute, out columnAbsolute);

            // Text made only of "$" leaves nothing to parse, and ConstructCellRowColumnReference
            // needs at least one character.
            if (cellReference.Length == 0)
            {
                isColumnOnlyReference = false;
                return null;
            }

            // Add defaults for first and last cells.
            if (firstCell)
                cellReference = ConstructCellRowColumnReference(cellReference, 0, 0, out isColumnOnlyReference);
            else
                cellReference = ConstructCellRowColumnReference(cellReference,
                    1048575, 16383,
                    out isColumnOnlyReference);

            CellRange.PositionToRowColumn(cellReference, out var rowIndex, out var columnIndex,
                out var invalidCellReference);

            // The cell can only be built on a sheet, so a null sheet yields null even for valid
            // text.
            if (referenceSheet == null || invalidCellReference)
                return null;

            return new ExcelCell(referenceSheet.Rows[rowIndex], columnIndex);
        }

        /// <summary>
        /// Looks at the character after each "$": a digit marks the row as absolute, anything else
        /// marks the column. So "$A$1" sets both flags, "A$1" sets only the row, and a trailing "$"
        /// ends the scan.
        /// </summary>
        private static string GetCellRowColumnReferenceType(string cellRef,
            out bool rowAbsolute, out bool columnAbsolute)
        {
            rowAbsolute = false;
            columnAbsolute = false;
            var currentIndex = 0;

            while ((currentIndex = cellRef.IndexOf("$",
                currentIndex, StringComparison.Ordinal)) != -1)
            {
                // Skip '$' symbol.
                if ((++currentIndex) >= cellRef.Length) break;

                if (char.IsDigit(cellRef[currentIndex]))
                    rowAbsolute = true;
                else
                    columnAbsolute = true;
            }

            return cellRef.Replace("$", "");
        }

        /// <summary>
        /// Completes a partial A1 reference. If the last character is not a digit, the reference is
        /// column-only and the default row name is appended. If the first character is a digit, the
        /// default column name is put in front. So for a last cell, "C" gets the name of row index
        /// 1048575 and "3" gets the name of column index 16383.
        /// </summary>
        private static string ConstructCellRowColumnReference(
            string cellRef, int defaultRowIndex, int defaultColumnIndex, out bool isColumnOnlyReference)
        {
            var result = cellRef;

            // The assignment inside the condition is what sets the out flag.
            if (isColumnOnlyReference = !Utilities.IsStringNumeric(result.Substring(result.Length - 1, 1)))
                result += ExcelRowCollection.RowIndexToName(defaultRowIndex);

            if (Utilities.IsStringNumeric(result.Substring(0, 1)))
                result = ExcelColumnCollection.ColumnIndexToName(defaultColumnIndex) + result;

            return result;
        }

        /// <summary>
        /// Relative R1C1 parts are offsets from the source cell, so R1C1 text is only parsed when
        /// both a source cell and a sheet are given.
        /// </summary>
        private ExcelCell? ParseR1C1CellReference(string reference, ExcelWorksheet? referenceSheet, bool firstCell,
            ExcelCell? sourceCell, out bool rowAbsolute, out bool columnAbsolute,
            out bool isColumnOnlyReference)
        {
            if (sourceCell == null || referenceSheet == null || string.IsNullOrEmpty(reference) ||
                !R1C1ReferenceFormat.IsMatch(reference))
            {
                rowAbsolute = false;
                columnAbsolute = false;
                isColumnOnlyReference = false;
                return null;
            }

            reference = reference.Trim();

            // A missing R part gives row 0 for a first cell and row 1048575 for a last one, so
            // "C2" covers whole column rows.
            var rowIndex = ParseR1C1RowIndex(reference,
                firstCell ? 0 : 1048575,
                sourceCell.Row.Index, out rowAbsolute, out isColumnOnlyReference);

            // A missing C part gives column 0 or 16383 in the same way, so "R3" spans the whole
            // row.
            var columnIndex = ParseR1C1ColumnIndex(reference,
                firstCell ? 0 : 16383,
                 sourceCell.Column.Index, out columnAbsolute);

            // A negative index comes from an offset that reaches past the start, such as "R[-1]"
            // with the source in row index 0, or from "R0", which parses to 0 - 1 = -1.
            if (rowIndex < 0 || columnIndex < 0)
                return null;

            return new ExcelCell(referenceSheet.Rows[rowIndex], columnIndex);
        }

        /// <summary>
        /// With no C, the default column is returned and counted as absolute. Otherwise the text
        /// after the first C is parsed, so "R2C[3]" yields "[3]".
        /// </summary>
        private static int ParseR1C1ColumnIndex(string reference, int defaultIndex, int sourceIndex,
            out bool columnAbsolute)
        {
            if (reference.IndexOf("C", StringComparison.OrdinalIgnoreCase) < 0)
            {
                columnAbsolute = true;
                return defaultIndex;
            }

            return ParseR1C1Index(reference.Split('C', 'c')[1], sourceIndex, out columnAbsolute);
        }

        /// <summary>
        /// With no leading R, the reference is column-only and the default row is used. Otherwise
        /// the R is dropped and the text is cut at the C, so "R[2]C3" yields "[2]".
        /// </summary>
        private static int ParseR1C1RowIndex(string reference, int defaultIndex, int sourceIndex,
            out bool rowAbsolute, out bool isColumnOnlyReference)
        {
            if (!reference.StartsWith("R", StringComparison.OrdinalIgnoreCase))
            {
                isColumnOnlyReference = true;
                rowAbsolute = true;
                return defaultIndex;
            }

            isColumnOnlyReference = false;
            reference = reference.Substring(1);

            if (reference.Contains("C"))
                reference = reference.Substring(0, reference.IndexOf("C", StringComparison.OrdinalIgnoreCase));

            return ParseR1C1Index(reference, sourceIndex, out rowAbsolute);
        }

        /// <summary>
        /// Handles three forms. "[n]" is an offset added to the source index, an empty part means
        /// the source index itself, and plain "n" is a one-based absolute number. With a source
        /// index of 4, "[-1]" gives 3, "" gives 4 and "5" gives 4.
        /// </summary>
        private static int ParseR1C1Index(string indexReference, int sourceIndex, out bool isAbsolute)
        {
            if (indexReference.StartsWith("["))
            {
                indexReference = indexReference.Substring(1, indexReference.Length - 2);
                var index = int.Parse(indexReference);
                isAbsolute = false;
                return sourceIndex + index;
            }

            if (indexReference.Length == 0)
            {
                isAbsolute = false;
                return sourceIndex;
            }

            isAbsolute = true;
            return int.Parse(indexReference) - 1;
        }

        /// <summary>
        /// A doubled quote inside a quoted sheet name is an escaped quote and does not end the
        /// quoting. So "'a:b'!A1:B2" splits into ["'a:b'!A1", "B2"]. Only the first unquoted colon
        /// splits, and the right part keeps any further colons.
        /// </summary>
        private static string[] SplitReference(string reference)
        {
            var quoted = false;

            for (var i = 0; i < reference.Length; i++)
            {
                var x = reference[i];

                switch (x)
                {
                    case '\'':
                    {
                        // Skip both single-quotes in contiguous single-quotes.
                        if ((i + 1 < reference.Length) &&
                            (reference[i + 1] == '\''))
                            i++;
                        else
                            quoted = !quoted;

                        break;
                    }
                    case ':':
                    {
                        if (!quoted)
                            return new[] { reference.Substring(0, i), reference.Substring(i + 1) };

                        break;
                    }
                }
            }

            return new[] { reference };
        }

        /// <inheritdoc/>
        public virtual DefinedNameReference? ReadDefinedNameReference(ExcelFile excelFile, string reference, ExcelWorksheet? defaultWorksheet)
        {
            if (string.IsNullOrEmpty(reference))
                return null;

            // Try tokenizing the reference name to check it's validity.
            var tokenizer = new SpreadsheetExpressionTokenizer(reference, 0, excelFile.ExpressionParser);
            // Every token before the end must be an Identifier, and any other token type rejects
            // the text as a name.
            while (true)
            {
                tokenizer.ReadNext();
                if (tokenizer.Token.TokenType == ExpressionTokenType.ExpressionEnd) break;
                if (tokenizer.Token.TokenType != ExpressionTokenType.Identifier) return null;
            }

            DefinedName? definedName = null;

            // Resolves an optional workbook and sheet prefix, as range parsing does.
            var separatorIndex = GetReferenceSeparatorIndex(excelFile, reference,
                out var referencedFile, out var referenceSheet, out var isExternalReference);

            if (separatorIndex >= 0)
            {
                reference = reference.Substring(separatorIndex + 1);

                // A name scoped to the sheet is searched first, then a name scoped to the
                // workbook. If the workbook was not found, referencedFile is null, both lookups
                // give null and the result is null.
                if (referenceSheet is not null)
                    definedName =
                        referencedFile?.DefinedNames.SelectNameExact(reference, referenceSheet);

                // Search for worksheet name or workbook name if worksheet is not found.
                if (definedName is null)
                    definedName =
                        referencedFile?.DefinedNames.SelectNameExact(reference, referencedFile);
            }
            else
            {
                // Search for worksheet name or workbook name
                // if separatorIndex is not specified.
                if (defaultWorksheet is not null)
                    definedName = excelFile.DefinedNames.SelectNameExact(reference, defaultWorksheet);

                // Without a prefix, the search runs in the same order: the default sheet's scope
                // first, then the current workbook's.
                if (definedName is null)
                    definedName = excelFile.DefinedNames.SelectNameExact(reference, excelFile);
            }

            if (definedName is null)
                return null;

            return new DefinedNameReference(excelFile, definedName)
            {
                IsExternal = isExternalReference,
            };
        }

        /// <inheritdoc/>
        public virtual TableReference? ReadTableReference(ExcelFile excelFile, string reference, ExcelWorksheet? defaultWorksheet)
        {
            if (string.IsNullOrEmpty(reference))
                return null;

            // The table name is everything before the first "[", or the whole text if there is
            // none, so "Sales[Amount]" gives "Sales".
            var tableNameLength = reference.IndexOf('[');
            var tableName = reference.Substring(0, tableNameLength < 0 ? reference.Length : tableNameLength);

            if (!TableUtility.TryGetTable(excelFile, defaultWorksheet, tableName, out var table))
                return null;

            // A bare table name or "Name[]" refers to the table's data range and stores no
            // specifier text.
            if (tableNameLength < 0 || reference.Substring(tableNameLength, 2) == "[]")
                return new TableReference(excelFile, table, table.DataRange, null, false);

            // From here on, tableNameLength works as a cursor that each helper moves past the text
            // it reads.
            if (!TryGetSpecifierRange(
                reference, ref tableNameLength, table, out var range, out var isRowSpecific, out var specifierPrefix))
                return null;

            // If no "," or ":" follows the first specifier, that specifier's range is the result.
            if (!TryReadOperator(reference, ref tableNameLength, out var lastOperator))
                return new TableReference(excelFile, table, range, reference, isRowSpecific);

            // A "[@Column]" reference cannot be combined with another part.
            if (specifierPrefix == '@')
                return null;

            // A colon joins two column ranges, as in "Sales[[A]:[C]]", keeping the first range's
            // rows and extending to the last column's right edge. A "#" specifier cannot open such
            // a range.
            if (lastOperator == ':')
            {
                if (specifierPrefix == '#' ||
                    !TryGetColumnRange(reference, ref tableNameLength, table, out var lastRange))
                    return null;

                range = table.Range.GetSubrangeAbsolute(
                    range.FirstRowIndex, range.FirstColumnIndex, range.LastRowIndex, lastRange.LastColumnIndex);

                return new TableReference(excelFile, table, range, reference, false);
            }

            // A comma is accepted only after a "#" specifier. In "Sales[[#Headers],[Amount]]", for
            // example, the rows come from #Headers and the columns from Amount. A null range, as
            // from #Totals on a table with no totals row, is rejected here.
            if (specifierPrefix != '#' || range == null ||
                !TryGetColumnRange(reference, ref tableNameLength, table, out var columnRange))
                return null;

            // No more operators, so concatenate columns.
            if (!TryReadOperator(reference, ref tableNameLength, out lastOperator))
            {
                range = table.Range.GetSubrangeAbsolute(range.FirstRowIndex, columnRange.FirstColumnIndex,
                    range.LastRowIndex, columnRange.LastColumnIndex);

                return new TableReference(excelFile, table, range, reference, isRowSpecific);
            }

            // A third part is allowed only after a colon, as in "Sales[[#Data],[A]:[C]]", which
            // covers data rows across columns A to C.
            if (lastOperator is ',' ||
                !TryGetColumnRange(reference, ref tableNameLength, table, out var lastColumnRange))
                return null;

            range = table.Range.GetSubrangeAbsolute(range.FirstRowIndex, columnRange.FirstColumnIndex,
                range.LastRowIndex, lastColumnRange.LastColumnIndex);

            return new TableReference(excelFile, table, range, reference, isRowSpecific);
        }

        /// <summary>
        /// Reads the text of the next bracketed specifier, starting at index. A "[" starts a fresh
        /// read after it, so nested brackets resolve to the innermost text, and a "]" ends it,
        /// leaving index just past the bracket. A single quote makes the next character be skipped,
        /// so "a']b" stays one specifier with its quote kept. An empty "[]" or a missing closing
        /// bracket returns false.
        /// </summary>
        private static bool TryReadSpecifier(
            string reference, ref int index, out string? specifier)
        {
            if (index >= 0)
            {
                var specifierStartIndex = index;

                while (index < reference.Length)
                {
                    switch (reference[index])
                    {
                        case '[':
                            index++;
                            return TryReadSpecifier(reference, ref index, out specifier);
                        case ']':
                            index++;
                            specifier = reference.Substring(specifierStartIndex, (index - specifierStartIndex) - 1);
                            return specifier.Length > 0;
                        case '\'':
                            // Skip the character escaped by the single quote.
                            index++;
                            break;
                    }
                    index++;
                }
            }

            specifier = null;
            return false;
        }

        /// <summary>
        /// Consumes a single "," or ":" at index. On any other character, or at the end of the
        /// text, index stays where it is and separator is '\0'.
        /// </summary>
        private static bool TryReadOperator(string reference, ref int index, out char separator)
        {
            if (index < reference.Length)
            {
                var c = separator = reference[index];

                if (c == ',' || c == ':')
                {
                    index++;
                    return true;
                }
            }

            separator = default;
            return false;
        }

        /// <summary>
        /// Special names are matched case-insensitively. #Headers is the first row of the table,
        /// and #Totals is its last row, or null when the table has no totals row; it still returns
        /// true in that case. #This Row is the data range, flagged as row-specific. An unknown name
        /// returns false.
        /// </summary>
        private static bool TryGetSpecialSpecifierRange(
            string specifier, Table table, out CellRange? range, out bool isRowSpecific)
        {
            isRowSpecific = false;

            switch (specifier.ToLowerInvariant())
            {
                case "#all":
                    range = table.Range;
                    return true;
                case "#data":
                    range = table.DataRange;
                    return true;
                case "#headers":
                    range = table.Range.GetSubrangeRelative(
                        0, 0, table.Range.Width, 1);
                    return true;
                case "#totals":
                    range = table.HasTotalsRow ?
                        table.Range.GetSubrangeRelative(
                            table.Range.Height - 1, 0, table.Range.Width, 1) : null;
                    return true;
                case "#this row":
                    isRowSpecific = true;
                    range = table.DataRange;
                    return true;
                default:
                    range = null;
                    return false;
            }
        }

        private static bool TryGetSpecifierRange(string reference, ref int index, Table table,
            out CellRange? range, out bool isRowSpecific, out char specifierPrefix)
        {
            if (TryReadSpecifier(reference, ref index, out var specifier))
            {
                // We always have a specifier here.
                switch (specifierPrefix = specifier![0])
                {
                    case '#':

                        return TryGetSpecialSpecifierRange(specifier, table, out range, out isRowSpecific);

                    case '@':
                        isRowSpecific = true;

                        // Handle implicit "This Row" ([@]) specifier.
                        if (specifier.Length == 1)
                        {
                            range = table.DataRange;
                            return true;
                        }

                        // Skip specific row specifier ([@Column]).
                        specifier = specifier.Substring(1);

                        break;

                    default:

                        isRowSpecific = false;

                        break;
                }

                // Skip column escape '#' character ([#Column]).
                if (specifier.StartsWith("'#"))
                    specifier = specifier.Substring(1);

                // A column reference resolves to that column's data rows only, not its header.
                if (table.Columns.TryGetColumn(specifier, out var column))
                {
                    range = column.DataRange;
                    return true;
                }
            }

            range = null;
            isRowSpecific = false;
            specifierPrefix = '\0';
            return false;
        }

        /// <summary>
        /// Reads one bracketed column name and resolves it to that column's data range. It returns
        /// false when the brackets are empty or the column does not exist.
        /// </summary>
        private static bool TryGetColumnRange(string reference, ref int index, Table table, out CellRange? range)
        {
            range = null;

            if (TryReadSpecifier(reference, ref index, out var specifier))
            {
                // Skip column escape '#' character ([#Column]).
                if (specifier!.StartsWith("'#"))
                    specifier = specifier.Substring(1);

                if (table.Columns.TryGetColumn(specifier, out var column))
                    range = column.DataRange;
            }

            return range is not null;
        }

        /// <inheritdoc/>
        public virtual ConstantOrFormulaReference? ReadConstantOrFormulaReference(ExcelFile excelFile, string reference, ExcelWorksheet? defaultWorksheet)
        {
            // Accepts any text, so it can serve as the final fallback.
            return new ConstantOrFormulaReference(excelFile, reference);
        }

        /// <summary>
        /// Returns the index of the last "!" that is not the final character, or -1. The text
        /// before it has its surrounding quotes stripped and any doubled quotes unescaped. A
        /// bracketed part names an external workbook, and what follows it is the sheet name. For
        /// example, "'[Book.xlsx]My Sheet'!A1" gives workbook "Book.xlsx", sheet "My Sheet" and
        /// isExternalReference true.
        /// </summary>
        private int GetReferenceSeparatorIndex(ExcelFile excelFile, string reference, out ExcelFile? referencedFile,
            out ExcelWorksheet? referencedSheet, out bool isExternalReference)
        {
            referencedFile = null;
            referencedSheet = null;
            isExternalReference = false;

            // Check for exclamation mark which signals referenced worksheet,
            // except at the end of a reference.

            var excludeLastExclamationMark = reference.EndsWith("!") ?
                reference.Substring(0, reference.Length - 1) :
                reference;

            // Ignoring a trailing "!" means "#REF!" has no separator, while "Sheet1!#REF!" splits
            // at the first "!".
            var separatorIndex = excludeLastExclamationMark.LastIndexOf('!');

            if (separatorIndex >= 0)
            {
                reference = reference.Substring(0, separatorIndex);

                // Remove contiguous single quotes around the reference.
                if ((reference.StartsWith("'", StringComparison.Ordinal)) &&
                    (reference.EndsWith("'", StringComparison.Ordinal)))
                    reference = reference.Substring(1, reference.Length - 2).Replace("''", "'");

                // Check for square brackets within reference,
                // which signal a reference to another workbook.
                var externalWorkbookIndex = reference.LastIndexOf('[');

                if (externalWorkbookIndex >= 0)
                {
                    var nextClosingBracketIndex =
                        reference.LastIndexOf(']');

                    // Keeps the text up to the last "]" and removes the "[" found at
                    // externalWorkbookIndex.
                    var externalWorkbook = reference.Substring(0, nextClosingBracketIndex)
                        .Remove(externalWorkbookIndex, 1); // Remove opening bracket.

                    externalWorkbook = ConvertExternalWorkbookName(externalWorkbook);

                    // Both this marker value and a null result from ConvertExternalWorkbookName
                    // resolve to the current file.
                    if (externalWorkbook == "__LocalExcelFilePath__")
                    {
                        referencedFile = excelFile;
                    }
                    else if (externalWorkbook == null)
                    {
                        referencedFile = excelFile;
                    }
                    else
                    {
                        // Searches the global store first, then this file's cache. If neither has
                        // a match, the sheet stays null but the reference is still marked
                        // external.
                        referencedFile = FindExcelFile(ExcelFileStore.items, externalWorkbook) ??
                            FindExcelFile(excelFile.cachedExcelFiles, externalWorkbook);
                    }

                    // Whatever follows "]" is the sheet name; a prefix of just "[Book]" leaves it
                    // empty, so no sheet is looked up.
                    reference = reference.Substring(nextClosingBracketIndex + 1,
                        reference.Length - nextClosingBracketIndex - 1);

                    isExternalReference = true;
                }
                else
                {
                    referencedFile = excelFile;
                }

                if (!string.IsNullOrEmpty(reference))
                    referencedSheet = referencedFile?.Worksheets.Find(reference);
            }

            return separatorIndex;
        }

        /// <summary>
        /// Returns the name unchanged by default. Subclasses can map the bracketed text to a store
        /// key, to the marker value or to null.
        /// </summary>
        protected virtual string ConvertExternalWorkbookName(string externalWorkbookName) => externalWorkbookName;

        /// <summary>
        /// Does a linear scan comparing each Uri's ToString() with the name by exact,
        /// case-sensitive equality, and returns the first match or null.
        /// </summary>
        private static ExcelFile? FindExcelFile(IDictionary<Uri, ExcelFile> dictionary, string fileName)
        {
            foreach (var keyValue in dictionary)
            {
                var key = keyValue.Key.ToString();
                if (key.Equals(fileName))
                {
                    return keyValue.Value;
                }
            }

            return null;
        }

        #endregion
    }
}
