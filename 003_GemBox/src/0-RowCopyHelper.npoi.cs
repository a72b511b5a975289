using System;
using System.Collections.Generic;
using External.NPOI.SS.UserModel;

#pragma warning disable IDE0058
#pragma warning disable MA0106

/// <summary>
/// Static helpers that copy a row's cells, styles, comments, hyperlinks and the merged regions
/// starting on it, and look up cells through merged areas.
/// </summary>
internal sealed class RowCopyHelper
{
    private static CellValue nullEvaluator = new NullFormulaEvaluator();

    /// <summary>
    /// Copy the row from srcRow to destRow of another sheet. Does not change the row's height.
    /// </summary>
    /// <param name="sheet">The sheet with the source row.</param>
    /// <param name="srcRowNum">Source row.</param>
    /// <param name="dest">The sheet with the destination row.</param>
    /// <param name="destRowNum">Destination row.</param>
    /// <exception cref="T:System.ArgumentNullException"/>
    public static IRow CopyRow(RowSource sheet, int srcRowNum, RowSource dest, int destRowNum)
    {
        // Get the source / new row
        IRow newSrcRow = dest.GetRow(destRowNum);
        // The source is checked before the destination row is removed and recreated, so a missing
        // source row throws while the destination row is still untouched.
        IRow srcRow = sheet.GetRow(srcRowNum);   

        if (srcRow == null)
        {
            throw new ArgumentNullException(StringTable.GetLabel(-535809797));
        }

        // If the row exist in destination, remove it
        if (newSrcRow != null)
        {
            // Removing the old row drops any cells that the source row does not have.
            dest.RemoveRow(newSrcRow);
        }
        // Create the row
        newSrcRow = dest.CreateRow(destRowNum);

        // Loop through source columns to add to new row
        // LastCellNum is one past the last cell, so the bound is exclusive. Missing cells in
        // between are skipped and stay absent in the new row.
        for (int i = srcRow.FirstCellNum; i < srcRow.LastCellNum; i++)
        {
            // Grab a copy of the old/new cell
            ICell oldCell = srcRow.GetCell(i);

            // If the old cell is null jump to next cell
            if (oldCell == null) continue;
            ICell newCell = newSrcRow.CreateCell(i);

            if (oldCell.CellStyle != null)
            {
                newCell.CellStyle = oldCell.CellStyle;
            }
            if (oldCell.CellComment != null)
            {
                newCell.CellComment = oldCell.CellComment;
            }
            if (oldCell.Hyperlink != null)
            {
                newCell.Hyperlink = oldCell.Hyperlink;
            }
            // The type is set before the value so the switch below writes into a cell of the
            // matching type.
            newCell.SetCellType(oldCell.CellType);

            // Set the cell data value
            switch (oldCell.CellType)
            {
                case CellType.Blank:
                    newCell.SetCellValue(oldCell.StringCellValue);
                    break;
                case CellType.Boolean:
                    newCell.SetCellValue(oldCell.BooleanCellValue);
                    break;
                case CellType.Error:
                    newCell.SetCellErrorValue(oldCell.ErrorCellValue);
                    break;
                case CellType.Formula:
                    // The formula text is set as it stands; its references are not shifted for the
                    // new row position.
                    newCell.SetCellFormula(oldCell.CellFormula);
                    break;
                case CellType.Numeric:
                    newCell.SetCellValue(oldCell.NumericCellValue);
                    break;
                case CellType.String:
                    newCell.SetCellValue(oldCell.RichStringCellValue);
                    break;
            }
        }

        // If there are any merged regions in the source row, copy to new row
        for (int i = 0; i < sheet.NumMergedRegions; i++)
        {
            RangeAddress cellRangeAddress = sheet.GetMergedRegion(i);

            // Only regions whose top row is the source row are copied. A region that starts above
            // and covers the source row is left alone.
            if (cellRangeAddress.GetFirstRow() == srcRow.RowNum)
            {
                // The region keeps its height and columns. Example: rows 4 to 6, columns 1 to 3,
                // copied from row 4 to row 10, become rows 10 to 12, columns 1 to 3.
                RangeAddress newCellRangeAddress = new RangeAddress(newSrcRow.RowNum,
                    (newSrcRow.RowNum + (cellRangeAddress.GetLastRow() - cellRangeAddress.GetFirstRow())),
                    cellRangeAddress.GetFirstColumn(),
                    cellRangeAddress.GetLastColumn());
                // Regions are read from the source sheet and added to the destination sheet.
                dest.AddMergedRegion(newCellRangeAddress);
            }
        }

        return newSrcRow;
    }

    /// <summary>
    /// Copy the row from srcRow to destRow. Does not change the row's height.
    /// </summary>
    /// <param name="srcRowNum"/>
    /// <param name="destRowNum"/>
    /// <exception cref="T:System.ArgumentException"/>
    public static IRow CopyRow(RowSource sheet, int srcRowNum, int destRowNum)
    {
        // Copying a row onto itself is rejected because the shift below would move the source row.
        if (srcRowNum == destRowNum)
            throw new ArgumentException(StringTable.GetLabel(-535814223));

        // Get the source / new row
        IRow newSrcRow = sheet.GetRow(destRowNum);
        // An absent source row is rejected before any row is shifted.
        IRow srcRow = sheet.GetRow(srcRowNum);
        if (srcRow == null)
            throw new ArgumentNullException(StringTable.GetLabel(-535809797));

        // If the row exist in destination, push down all rows by 1, then create a new row
        if (newSrcRow != null)
        {
            // An occupied destination row is not overwritten: it and every row below move down by
            // one, and the new row takes its place.
            sheet.ShiftRows(destRowNum, sheet.LastRowNum, 1);
            newSrcRow = sheet.CreateRow(destRowNum);
        }
        else
        {
            newSrcRow = sheet.CreateRow(destRowNum);
        }

        // Loop through source columns to add to new row
        for (int i = srcRow.FirstCellNum; i < srcRow.LastCellNum; i++)
        {
            // Grab a copy of the old/new cell
            ICell oldCell = srcRow.GetCell(i);

            // If the old cell is null jump to next cell
            if (oldCell == null) continue;
            ICell newCell = newSrcRow.CreateCell(i);

            if (oldCell.CellStyle != null)
            {
                newCell.CellStyle = oldCell.CellStyle;
            }
            if (oldCell.CellComment != null)
            {
                newCell.CellComment = oldCell.CellComment;
            }
            if (oldCell.Hyperlink != null)
            {
                newCell.Hyperlink = oldCell.Hyperlink;
            }
            newCell.SetCellType(oldCell.CellType);

            // Set the cell data value
            switch (oldCell.CellType)
            {
                case CellType.Blank:
                    newCell.SetCellValue(oldCell.StringCellValue);
                    break;
                case CellType.Boolean:
                    newCell.SetCellValue(oldCell.BooleanCellValue);
                    break;
                case CellType.Error:
                    newCell.SetCellErrorValue(oldCell.ErrorCellValue);
                    break;
                case CellType.Formula:
                    newCell.SetCellFormula(oldCell.CellFormula);
                    break;
                case CellType.Numeric:
                    newCell.SetCellValue(oldCell.NumericCellValue);
                    break;
                case CellType.String:
                    newCell.SetCellValue(oldCell.RichStringCellValue);
                    break;
            }
        }

        // If there are any merged regions in the source row, copy to new row
        for (int i = 0; i < sheet.NumMergedRegions; i++)
        {
            RangeAddress cellRangeAddress = sheet.GetMergedRegion(i);

            if (cellRangeAddress.GetFirstRow() == srcRow.RowNum)
            {
                RangeAddress newCellRangeAddress = new RangeAddress(newSrcRow.RowNum,
                    (newSrcRow.RowNum + (cellRangeAddress.GetLastRow() - cellRangeAddress.GetFirstRow())),
                    cellRangeAddress.GetFirstColumn(),
                    cellRangeAddress.GetLastColumn());
                // The region is added to the sheet being scanned, so the loop reaches it too, but
                // its first row is the destination row and it is not copied again.
                sheet.AddMergedRegion(newCellRangeAddress);
            }
        }

        return newSrcRow;
    }

    /// <summary>
    /// All four bounds are inclusive: a region of rows 2 to 2 and columns 3 to 3 contains (2, 3).
    /// </summary>
    public static bool RegionContains(RangeAddress region, int row, int col)
    {
        return region.GetFirstRow() <= row && region.GetLastRow() >= row && region.GetFirstColumn() <= col && region.GetLastColumn() >= col;
    }

    /// <summary>
    /// Returns the name unchanged when no sheet has it. Otherwise appends a number, continuing from
    /// a number already at the end of the name, until a free name is found.
    /// </summary>
    public static string GenerateUniqueSheetName(IWorkbook workbook, string sheetName)
    {
        if (workbook.GetSheetIndex(sheetName) == -1)
        {
            return sheetName;
        }

        int num = 2;
        string text = sheetName;
        int num2 = sheetName.LastIndexOf('(');
        // num2 > 0 keeps a name that starts with '(' from being read as numbered.
        if (num2 > 0 && sheetName.EndsWith(StringTable.GetLabel(-535621368)))
        {
            // Takes the text between the last '(' and the final character; for '(' at index 7 in a
            // 10-character name, that is the single character at index 8.
            string value = sheetName.Substring(num2 + 1, sheetName.Length - num2 - 2);
            try
            {
                num = int.Parse(value.Trim());
                // A parsed number n makes n + 1 the first candidate, on the name without its
                // number. Non-numeric text keeps the full name and 2; a number too large for int
                // raises OverflowException, which is not caught.
                num++;
                text = sheetName.Substring(0, num2).Trim();
            }
            catch (FormatException)
            {
            }
        }

        while (true)
        {
            int num3 = num++;
            string text2 = num3.ToString();

            string text3;
            // 31 characters is the sheet name limit, and the 2 counts the characters added around
            // the number. When that would not fit, the base is cut to 31 minus the digits minus 2,
            // so for "2" it keeps 28 characters.
            if (text.Length + text2.Length + 2 < 31)
            {
                text3 = text + StringTable.GetLabel(-535657552) + text2 + StringTable.GetLabel(-535621368);
            }
            else
            {
                text3 = text.Substring(0, 31 - text2.Length - 2) + StringTable.GetLabel(-535621360) + text2 + StringTable.GetLabel(-535621368);
            }

            if (workbook.GetSheetIndex(text3) == -1)
            {
                return text3;
            }
        }
    }


    /// <summary>
    /// Returns the cell itself when it exists, even inside a merged region; otherwise the top-left
    /// cell of the first merged region containing it; otherwise null.
    /// </summary>
    public static ICell GetCellIncludingMerged(RowSource sheet, int row, int col)
    {
        // Get specific cell for the row/column and check if its not null (have a value).
        // Return if its the case, otherwise check if there is a region merged...

        IRow currentRow = sheet.GetRow(row);
        if (currentRow != null)
        {
            ICell currentCell = currentRow.GetCell(col);

            if (currentCell != null)
            {
                return currentCell;
            }
        }

        // Verify all regions merged to find the one that contains the cell referenced...
        for (int i = 0; i < sheet.NumMergedRegions; i++)
        {
            RangeAddress currentRegion = sheet.GetMergedRegion(i);

            // The current region contains the cell?
            if (currentRegion.ContainsCell(row, col))
            {
                // Get the first row of the region (with logic cell value), verify if is not null
                // and return (the logic of the merged region is the first row/column have the real value)
                currentRow = sheet.GetRow(currentRegion.GetFirstRow());

                if (currentRow != null)
                {
                    // This can still be null when the region's top-left cell was never created.
                    return currentRow.GetCell(currentRegion.GetFirstColumn());
                }
            }
        }

        // Finally return null if the register not found :(
        return null;
    }

    /// <summary>
    /// Evaluator that does nothing: notifications are ignored, evaluation returns null, and a
    /// formula cell reports its cached result type.
    /// </summary>
    internal sealed class NullFormulaEvaluator : CellValue
    {
        private bool ignoreMissingWorkbooks;

        public NullFormulaEvaluator() { }

        public void ClearAllCachedResultValues() { }
        public void NotifySetFormula(ICell cell) { }
        public void NotifyDeleteCell(ICell cell) { }
        public void NotifyUpdateCell(ICell cell) { }
        public CellValue2 Evaluate(ICell srcCell) { return null; }
        public ICell EvaluateInCell(ICell cell) { return null; }

        public bool IgnoreMissingWorkbooks
        {
            get
            {
                return ignoreMissingWorkbooks;
            }
            set
            {
                ignoreMissingWorkbooks = value;
            }
        }

        public void SetupReferencedWorkbooks(Dictionary<string, CellValue> evaluators) { }
        public void EvaluateAll() { }
        /// <summary>
        /// The cell must not be null; no formula is recomputed.
        /// </summary>
        public CellType EvaluateFormulaCell(ICell cell) { return cell.CachedFormulaResultType; }
        public bool DebugEvaluationOutputForNextEval
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }
    }
}
