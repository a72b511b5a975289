/*
 * Keeps a worksheet's rows as a sparse list, derk, of RowData entries, where null stands for a row
 * with no stored data, and creates ExcelRow objects on demand from an index. Inserting or removing
 * whole rows, or shifting cells down or up inside a column band, first moves the stored row data.
 * It then updates everything that depends on row positions: merged ranges, defined names, formulas
 * on every worksheet from csco(), tables, data validations, conditional formats, page breaks,
 * drawings and chart references. The shift overrides take a first row, a signed recordsToChange
 * (positive to insert, negative to delete) and a column band, and whole-row operations pass
 * int.MaxValue as the column count. Static helpers convert between one-based row names and
 * zero-based indexes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GemBox.Spreadsheet.Charts;
using GemBox.Spreadsheet.ConditionalFormatting;
using GemBox.Spreadsheet.Tables;
using GemBox.Spreadsheet.CalculationEngine;
using System.Linq;


namespace GemBox.Spreadsheet {


#region ExcelRowCollection

    /// <summary>
    /// Provides access to <see cref="GemBox.Spreadsheet.ExcelRow">ExcelRow</see> instances in the worksheet.
    /// </summary>
    public sealed class ExcelRowCollection : ExcelRowColumnCollectionBase<GemBox.Spreadsheet.ExcelRow> {

        #region Constructor

        /// <summary>
        /// Only runs the base constructor, so no row entries are created here.
        /// </summary>
        internal ExcelRowCollection(GemBox.Spreadsheet.ExcelWorksheet worksheet) : base(worksheet) { }

        /// <summary>
        /// Copies rows from another collection. Each non-null RowData is rebuilt as new
        /// RowData(target, source, item), and null entries stay null, so every row keeps the same
        /// index in the new list.
        /// </summary>
        internal ExcelRowCollection(ExcelWorksheet worksheet, ExcelRowCollection oldRows) : base(worksheet) {
            crxl(oldRows.crxk());
            foreach (RowData item in oldRows.derk) {
                derk.Add(item != null ? new RowData(crxe(), oldRows.crxe(), item) : null);
            }
        }

        #endregion


        #region MaximumCount

        /// <summary>
        /// The row limit is 1048576. CheckRowIndex and TryParseRowIndex accept indexes up to
        /// 1048575, and InsertCells rejects a rowCount equal to or above this value.
        /// </summary>
        internal override int __n8470dd7ae3a24cee6cadaf0e() {
            return 1048576;
        }

        #endregion


        #region Indexer

        /// <summary>
        /// Gets the <see cref="GemBox.Spreadsheet.ExcelRow">ExcelRow</see> instance with the specified row index.
        /// </summary>
        public override GemBox.Spreadsheet.ExcelRow this[int index] {
            get {
                // A new ExcelRow is built on every access, so reading the same index twice gives
                // two different objects. The index is checked only against the worksheet limit,
                // not against Count, so rows beyond the stored data can still be addressed.
                CheckRowIndex(index);
                return new ExcelRow(crxe(), index);
            }
        }

        #endregion


        #region EnumerateRows

        private protected override IEnumerable<GemBox.Spreadsheet.ExcelRow> EnumerateRows() {
            // Stops at Count, so rows past the last stored entry are never enumerated, even though
            // the indexer accepts them.
            for (int i = 0; i < Count; i++)
                yield return new GemBox.Spreadsheet.ExcelRow(crxe(), i);
        }

        #endregion


        #region Remove

        /// <summary>
        /// Removes the row at the specified index.
        /// </summary>
        /// <param name="rowIndex">The zero-based index of the row to remove.</param>
        /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="rowIndex" /> is less than 0.</exception>
        public void Remove(int rowIndex) {
            // Forwards to the range overload with a count of one, so it uses the same checks and
            // the same table handling.
            Remove(rowIndex, 1);
        }

        /// <summary>
        /// Removes the rows in the specified range.
        /// </summary>
        /// <param name="rowIndex">The zero-based index of the first row.</param>
        /// <param name="rowCount">Number of rows to remove.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <para><paramref name="rowIndex" /> is less than 0.</para> -or-
        /// <para><paramref name="rowCount" /> is less than 0.</para>
        /// </exception>
        public void Remove(int rowIndex, int rowCount) {
            if (rowIndex < 0)
                throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535507629), rowIndex, StringTable.GetLabel(-535511169));
            if (rowCount < 0)
                throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535507634), rowCount, StringTable.GetLabel(-535511169));

            // Tables are checked before anything changes. GetTablesContainingRow throws if the
            // removal would take out a table's first row or all of its data rows, so a failed call
            // leaves the sheet unchanged. For example, rowIndex 5 and rowCount 3 check rows 5 to
            // 7.
            IEnumerable<Table> tablesContainingRemovedRows = GetTablesContainingRow(rowIndex, rowIndex + rowCount - 1);

            // AllocatedCells.cqzg() runs on each removed row that is below Count, while the rows
            // are still at their original indexes. Rows at or past Count have no stored entry and
            // are skipped.
            for (int i = 0; i < rowCount; i++) {
                int removedRowIndex = rowIndex + i;
                if (removedRowIndex < Count)
                    this[removedRowIndex].AllocatedCells.cqzg();
            }

            // crxo runs only after the per-row pass, so that pass still reaches the rows being
            // removed at their old positions.
            crxo(rowIndex, rowCount);

            // The tables collected earlier, those with a totals row inside the removed block, get
            // ctre(false, true) once the rows are gone.
            foreach (var table in tablesContainingRemovedRows)
                table.ctre(false, true);
        }

        #endregion


        #region InsertEmpty

        /// <summary>
        /// Inserts one empty row at the specified index.
        /// </summary>
        /// <param name="rowIndex">The zero-based index at which to insert the row.</param>
        /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="rowIndex" /> is less than 0.</exception>
        public void InsertEmpty(int rowIndex) {
            // Forwards with a count of one, so the same argument checks apply.
            InsertEmpty(rowIndex, 1);
        }

        /// <summary>
        /// Inserts empty rows at the specified index.
        /// </summary>
        /// <param name="rowIndex">The zero-based index at which to insert the first row.</param>
        /// <param name="rowCount">Number of empty rows to insert.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <para><paramref name="rowIndex" /> is less than 0.</para> -or-
        /// <para><paramref name="rowCount" /> is less than 0.</para>
        /// </exception>
        public void InsertEmpty(int rowIndex, int rowCount) {
            if (rowIndex < 0)
                throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535507591), rowIndex, StringTable.GetLabel(-535511169));
            if (rowCount < 0)
                throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535507596), rowCount, StringTable.GetLabel(-535511169));

            // A null source makes InsertRows add blank entries, and it skips the row-data copy,
            // the relative formula update and the merge copy.
            InsertRows(rowIndex, rowCount, null);
        }

        #endregion

        #region InsertCopy

        /// <summary>
        /// Inserts a copy of the specified source row at the specified index.
        /// </summary>
        /// <param name="rowIndex">The zero-based index at which to insert the row.</param>
        /// <param name="sourceRow">A source <see cref="T:GemBox.Spreadsheet.ExcelRow" /> to copy.</param>
        /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="rowIndex" /> is less than 0.</exception>
        public void InsertCopy(int rowIndex, GemBox.Spreadsheet.ExcelRow sourceRow) {
            // Forwards with a count of one, so the same checks and the zero-count shortcut apply.
            InsertCopy(rowIndex, 1, sourceRow);
        }

        /// <summary>
        /// Inserts copies of the specified source row at the specified index.
        /// </summary>
        /// <param name="rowIndex">The zero-based index at which to insert the first row.</param>
        /// <param name="rowCount">The number of rows to insert.</param>
        /// <param name="sourceRow">A source <see cref="T:GemBox.Spreadsheet.ExcelRow" /> to copy.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <para><paramref name="rowIndex" /> is less than 0.</para> -or-
        /// <para><paramref name="rowCount" /> is less than 0.</para>
        /// </exception>
        public void InsertCopy(int rowIndex, int rowCount, GemBox.Spreadsheet.ExcelRow sourceRow) {
            if (rowIndex < 0)
                throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535507601), rowIndex, StringTable.GetLabel(-535511169));
            if (rowCount < 0)
                throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535507814), rowCount, StringTable.GetLabel(-535511169));
            // Inserting zero copies returns before InsertRows, so the sheet is not touched at all.
            if (rowCount == 0)
                return;

            InsertRows(rowIndex, rowCount, sourceRow);
        }

        #endregion

        #region EnsureValidIndex

        /// <summary>
        /// Checks the worksheet row limit before the base check runs, so an index above 1048575
        /// throws here whatever the base would decide.
        /// </summary>
        private protected override void __n4ebab4e323ead29acd4234db(int rowIndex) {
            CheckRowIndex(rowIndex);
            base.__n4ebab4e323ead29acd4234db(rowIndex);
        }

        #endregion

        #region GetIndexFromName

        /// <summary>
        /// Row names are one-based numbers, so "5" resolves to index 4. Names that are not numbers,
        /// or that are out of range, throw inside RowNameToIndex.
        /// </summary>
        private protected override int __na434b8fbac55172c07d8de19(string rowName) {
            return RowNameToIndex(rowName);
        }

        #endregion

        #region ShiftMergedCells

        /// <summary>
        /// Every existing merged range gets cohy with the shift arguments. Only ranges whose Height
        /// is still at least 1 go into a fresh MergedRangeRegistry, which cscq then installs in
        /// place of the old registry.
        /// </summary>
        private protected override void ShiftMergedCells(int firstRowIndex, int recordsToChange, int firstColumnIndex, int columnCount) {
            MergedRangeRegistry oldRanges = crxe().cscp();
            MergedRangeRegistry newRanges = new MergedRangeRegistry();

            foreach (CellValueRange oldRange in oldRanges.Ranges()) {
                oldRange.cohy(firstRowIndex, recordsToChange, firstColumnIndex, columnCount);

                // Filter out merged ranges that end up being out of the scope of the worksheet.
                if (oldRange.Height >= 1)
                    newRanges.AddRange(oldRange);
            }

            crxe().cscq(newRanges);
        }

        #endregion

        #region ShiftDefinedNames

        /// <summary>
        /// Moves defined-name references only if they point at this worksheet and lie fully inside
        /// the column band. A name that covers only some of the band's columns is left unchanged.
        /// </summary>
        private protected override void ShiftDefinedNames(int firstRowIndex, int recordsToChange, int firstColumnIndex, int columnCount) {

            foreach (DefinedName definedName in crxe().Parent.DefinedNames) {
                CellRow references = definedName.cqgw();

                // A name can hold several references; each is checked on its own, and only
                // AbstractRange targets are considered.
                for (int i = 0; i < references.Size(); i++) {
                    FormulaReference owner = references[i];

                    if (owner.Target() == NameKind.AbstractRange) {
                        var range = (CellRangeReference)owner;

                        if (range.GetWorksheet() == crxe() && ContainsWholeColumnSegment(range, firstColumnIndex, columnCount)) {
                            range.ShiftRows(firstRowIndex, recordsToChange, firstColumnIndex, columnCount);
                        }
                    }
                }
            }
        }

        #endregion

        #region UpdateFormulas

        /// <summary>
        /// Walks every cell on every worksheet from csco(), so formulas on other sheets that refer
        /// to this sheet are also rewritten. visitedFormulas is used as a set: a CellFormula object
        /// shared by several cells is rewritten only once, not once per cell.
        /// </summary>
        private protected override void UpdateFormulas(int firstRowIndex, int recordsToChange, int firstColumnIndex, int columnCount) {
            CellEvaluator evaluator = null;
            Dictionary<CellFormula, object> visitedFormulas = new Dictionary<CellFormula, object>();

            foreach (ExcelWorksheet worksheet in crxe().csco()) {
                foreach (ExcelCell cell in worksheet.Cells.cohp()) {
                    CellFormula formula = cell.deqn;

                    if (formula != null && !visitedFormulas.ContainsKey(formula)) {

                        // One CellEvaluator is created on the first formula found and then pointed
                        // at each later cell, so sheets without formulas never create one.
                        if (evaluator == null)
                            evaluator = new CellEvaluator(cell, null);
                        else {
                            evaluator.SetOriginCell(cell);
                            evaluator.SetEvaluatedCell(cell);
                        }

                        // TrySetFormula runs ShiftFormulaReference on each argument. When it
                        // reports a change, the formula's array range, if there is one, gets the
                        // same cohy shift so that it stays in line with the references.
                        if (formula.TrySetFormula(evaluator, argument => ShiftFormulaReference(argument, firstRowIndex, recordsToChange, firstColumnIndex, columnCount))) {
                            formula.GetArrayRange()?.cohy(firstRowIndex, recordsToChange, firstColumnIndex, columnCount);
                        }

                        // The formula is recorded even when nothing in it changed, so other cells
                        // that share it are skipped.
                        visitedFormulas[formula] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when the argument changed. Range references on this worksheet are moved
        /// with ShiftRows. A table reference counts as changed when its table range overlaps a band
        /// that starts one row above firstRowIndex, never above row 0. For example, inserting 3
        /// rows at 10 over all columns gives rows 9 to 12, and columns 0 to Width - 1, because
        /// Math.Min caps the last column at Width - 1. Deleting 2 rows at 10 gives rows 9 to 11,
        /// because Math.Abs turns the negative count positive.
        /// </summary>
        bool ShiftFormulaReference(Argument argument, int firstRowIndex, int recordsToChange, int firstColumnIndex, int columnCount) {
            var operand = argument as CellReferenceOperand;
            if (operand != null) {
                FormulaReference reference = operand.GetToken();

                switch (reference.Target()) {

                case NameKind.AbstractRange:
                    var range = (CellRangeReference)reference;

                    if (range.GetWorksheet() == crxe())
                        return range.ShiftRows(firstRowIndex, recordsToChange, firstColumnIndex, columnCount);
                    break;

                case NameKind.Table:
                    var table = (TableRefToken)reference;

                    if (table.GetRange().Parent == crxe()) {
                        return table.GetRange().Overlaps(crxe().Cells.GetSubrangeAbsolute(
                            Math.Max(0, firstRowIndex - 1), firstColumnIndex,
                            firstRowIndex + Math.Abs(recordsToChange) - 1, Math.Min(firstColumnIndex + columnCount, crxe().Cells.Width) - 1));
                    }
                    break;

                }
            }

            // Other argument kinds, and references to other worksheets, report no change.
            return false;
        }

        #endregion

        #region RemovePageBreaks

        /// <summary>
        /// Builds a new HorizontalPageBreakCollection with only the breaks for which
        /// cspy(firstRowIndex, lastRowIndex) is true, then assigns it to csah in place of the old
        /// collection.
        /// </summary>
        private protected override void RemovePageBreaks(int firstRowIndex, int lastRowIndex) {
            HorizontalPageBreakCollection oldPageBreaks = crxe().csah;
            HorizontalPageBreakCollection newPageBreaks = new HorizontalPageBreakCollection();

            foreach (HorizontalPageBreak item in oldPageBreaks) {
                if (item.cspy(firstRowIndex, lastRowIndex))
                    newPageBreaks.csuy(item);
            }

            crxe().csah = newPageBreaks;
        }

        #endregion

        #region ShiftTables

        /// <summary>
        /// A recordsToChange of zero takes the insertion path, so each table just gets ctri.
        /// </summary>
        private protected override void ShiftTables(int firstRowIndex, int recordsToChange, int firstColumnIndex, int columnCount) {
            // Inserting Rows
            if (recordsToChange >= 0) {
                foreach (Table table in crxe().Tables) {
                    table.ctri(firstRowIndex, recordsToChange, firstColumnIndex, columnCount);
                }
            }
            // Deleting Rows
            else if (recordsToChange < 0) {
                // Goes backwards because ctrw(i) takes a table out of the list while the loop
                // runs. A table whose rows and columns all lie inside the deleted block is
                // dropped. For example, a table on rows 4 to 6 is dropped when 3 whole rows are
                // deleted at 4. Other tables get ctri with the negative count.
                for (int i = crxe().Tables.Count - 1; i >= 0; --i) {// removing while iterating
                    Table table = crxe().Tables[i];

                    if (Utilities.ContainsWholeSegment(table.Range.FirstRowIndex, table.Range.Height, firstRowIndex, -recordsToChange) &&
                        Utilities.ContainsWholeSegment(table.Range.FirstColumnIndex, table.Range.Width, firstColumnIndex, columnCount))
                        crxe().Tables.ctrw(i);
                    else
                        table.ctri(firstRowIndex, recordsToChange, firstColumnIndex, columnCount);
                }
            }
        }

        #endregion

        #region ShiftDataValidations

        /// <summary>
        /// Returns at once when there are no validations. Otherwise the surviving validations go
        /// into a new collection, which receives the old collection's cqge, cqgg and cqgi values
        /// through cqgf, cqgh and cqgi's setter cqgj before csch installs it.
        /// </summary>
        private protected override void ShiftDataValidations(int firstRowIndex, int recordsToChange, int firstColumnIndex, int columnCount) {
            var validationsContainer = crxe().DataValidations;
            if (validationsContainer.Count == 0)
                return;

            var newValidations = new DataValidationCollection();

            newValidations.cqgf(validationsContainer.cqge());
            newValidations.cqgh(validationsContainer.cqgg());
            newValidations.cqgj(validationsContainer.cqgi());

            foreach (DataValidation item in validationsContainer) {

                // Iterate in reversed order so that ranges can be removed when iterating.
                for (int i = item.CellRanges.Count - 1; i >= 0; i--) {
                    CellRange range = item.CellRanges[i];

                    // Merged ranges, ranges for which cohb() is true, and ranges that end above
                    // firstRowIndex are not shifted. Only ranges that reach the shifted rows are
                    // moved.
                    if (!range.Merged && !range.cohb() && range.LastRowIndex >= firstRowIndex)
                        range.cohy(firstRowIndex, recordsToChange, firstColumnIndex, columnCount);

                    // A range whose Height is 0 after the shift is dropped. A validation with no
                    // ranges left is then not copied into the new collection.
                    if (range.Height == 0)
                        item.CellRanges.RemoveAt(i);
                }

                if (item.CellRanges.Count > 0)
                    newValidations.Add(item);
            }

            crxe().csch(newValidations);
        }

        #endregion

        #region ShiftConditionalFormats

        private protected override void ShiftConditionalFormats(int firstRowIndex, int recordsToChange, int firstColumnIndex, int columnCount) {
            var rules = crxe().ConditionalFormatting;

            if (rules.Count == 0)
                return;

            // One evaluator, anchored at crxe().Cells[0], is reused to rewrite every rule's
            // condition formula.
            CellEvaluator evaluator = new CellEvaluator(crxe().Cells[0], null);

            // Iterate in reversed order so that rules can be removed when iterating.
            for (int i = rules.Count - 1; i >= 0; i--) {
                ConditionalFormatRule rule = rules[i];

                // AppliesTo is parsed into separate references so each one can be shifted or
                // removed on its own. The rule text is replaced only if at least one of them
                // changed.
                CellRow adjustedRange = CellRow.Parse(crxe().Parent, rule.AppliesTo, crxe());

                // crxx is read before and after the references are shifted, and the difference in
                // rows between the two cells becomes heightChange.
                ExcelCell firstCell = ExcelRowColumnCollectionBase<ExcelRow>.crxx(adjustedRange);

                bool rangeUpdated = false;

                // Iterate in reversed order so that ranges can be removed when iterating.
                for (int j = adjustedRange.Size() - 1; j >= 0; j--) {
                    FormulaReference owner = adjustedRange[j];

                    if (owner.Target() == NameKind.AbstractRange) {
                        var range = (CellRangeReference)owner;

                        // rangeUpdated later decides whether AppliesTo is rebuilt, or the rule is
                        // deleted, for this rule.
                        if (range.ShiftRows(firstRowIndex, recordsToChange, firstColumnIndex, columnCount)) {
                            rangeUpdated = true;

                            // remove range if it no longer exists
                            if (range.Value() is ExcelWorksheet)
                                adjustedRange.RemoveCell(j);
                        }
                    }
                }

                ExcelCell lastCell = ExcelRowColumnCollectionBase<ExcelRow>.crxx(adjustedRange);

                // For example, if crxx returns a cell in row 5 before the shift and one in row 7
                // after it, heightChange is 2. If either lookup returns null, no offset is used.
                int heightChange = (firstCell != null && lastCell != null)
                    ? lastCell.Row.Index - firstCell.Row.Index
                    : 0;

                var condition = rule.Condition as FormulaCondition;

                if (condition != null) {
                    // The condition is parsed into a temporary CellFormula on this worksheet only
                    // so it can be rewritten. Comparing the old and new text avoids assigning a
                    // formula that did not change.
                    var temporaryFormula = new CellFormula(crxe(), condition.Formula);

                    string oldFormula = temporaryFormula.GetFormulaText();
                    temporaryFormula.TrySetFormula(evaluator, argument => ShiftConditionReference(argument, heightChange, firstRowIndex, recordsToChange, firstColumnIndex, columnCount));

                    // Set only if needed
                    string newFormula = temporaryFormula.GetFormulaText();
                    if (oldFormula != newFormula) {

                        // When StringHelper.cuzz reports '=', the first character is cut off
                        // before the text is stored back in condition.Formula.
                        if (StringHelper.cuzz(newFormula, '='))
                            newFormula = newFormula.Substring(startIndex: 1);

                        condition.Formula = newFormula;
                    }
                }

                // If anything moved, AppliesTo is rebuilt from the remaining references separated
                // by spaces. If every reference was removed, the rule is deleted at index i, which
                // is safe because the outer loop runs backwards.
                if (rangeUpdated) {
                    if (adjustedRange.Size() > 0) {
                        // Add space separator between all ranges.
                        rule.AppliesTo = adjustedRange.Join(' ');
                    } else {
                        rules.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// References on this worksheet for which crxy(range, true) is false are moved by rowOffset
        /// through InsertRows(rowOffset, true). The others are shifted like ordinary formula
        /// references. References on other sheets report no change.
        /// </summary>
        bool ShiftConditionReference(Argument argument, int rowOffset, int firstRowIndex, int recordsToChange, int firstColumnIndex, int columnCount) {
            var operand = argument as CellReferenceOperand;
            if (operand != null) {
                FormulaReference reference = operand.GetToken();

                if (reference.Target() == NameKind.AbstractRange) {
                    var range = (CellRangeReference)reference;

                    if (range.GetWorksheet() == crxe()) {
                        if (!ExcelRowColumnCollectionBase<ExcelRow>.crxy(range, true))
                            return range.InsertRows(rowOffset, true);

                        return range.ShiftRows(firstRowIndex, recordsToChange, firstColumnIndex, columnCount);
                    }
                }
            }

            return false;
        }

        #endregion

        #region ShiftHostReferences

        /// <summary>
        /// Runs only when the workbook's deqx is a SheetModel and this worksheet's csbb is a
        /// CellMetadata. The print options, if any, then get dari with the metadata depth and the
        /// shift arguments.
        /// </summary>
        private protected override void ShiftHostReferences(int firstRowIndex, int recordsToChange, int firstColumnIndex, int columnCount) {
            var model = crxe().Parent.deqx as SheetModel;

            if (model != null) {
                var metadata = crxe().csbb as CellMetadata;

                if (metadata != null) {
                    model.GetPrintOptions()?.dari(metadata.GetDepth(), firstRowIndex, recordsToChange, firstColumnIndex, columnCount);
                }
            }
        }

        #endregion

        #region ShiftDrawings

        /// <summary>
        /// For each drawing with dequ set, clears both deqt and dequ when firstRowIndex is above
        /// dequ's row. For a change limited to some columns, it also clears them when
        /// firstColumnIndex is left of dequ's column. For example, a whole-row change at row 3
        /// clears a dequ on row 10 but keeps one on row 2.
        /// </summary>
        internal override void ShiftDrawings(int firstRowIndex, int recordsToChange, int firstColumnIndex, int columnCount) {
            foreach (ExcelDrawing drawing in crxe().csdu()) {
                if (drawing.Position.dequ != null) {
                    if (firstRowIndex < drawing.Position.dequ.Row.Index ||
                        (columnCount != int.MaxValue && firstColumnIndex < drawing.Position.dequ.Column.Index)) {
                        drawing.Position.deqt = null;
                        drawing.Position.dequ = null;
                    }
                }
            }
        }

        #endregion

        #region ShiftChartReferences

        /// <summary>
        /// Looks at charts on every worksheet from csco(), because a chart on one sheet can refer
        /// to cells on this one. Each series' values reference, and the X values of scatter series,
        /// goes through GetNewAdress. A series whose rewritten reference no longer resolves to a
        /// range is removed, and in a combo chart a sub-chart left with no series is removed too.
        /// Series names, category labels, the chart title and axis titles are rewritten the same
        /// way.
        /// </summary>
        private protected override void ShiftChartReferences(int firstRowIndex, int recordsToChange, int firstColumnIndex, int columnCount) {
            foreach (ExcelWorksheet worksheet in crxe().csco()) {
                foreach (ExcelChart chart in worksheet.Charts) {
                    var comboChart = chart as GemBox.Spreadsheet.Charts.ComboChart;

                    for (int seriesIndex = 0; seriesIndex < chart.Series.Count; ++seriesIndex) {
                        var series = chart.Series[seriesIndex];

                        string newValuesRef;
                        bool existsValuesRef;

                        if (GetNewAdress(series.ValuesReference, worksheet, firstRowIndex, recordsToChange, firstColumnIndex, columnCount, out newValuesRef, out existsValuesRef)) {

                            if (existsValuesRef) {
                                series.ValuesReference = newValuesRef;
                            } else {
                                // The owner is read before RemoveAt, so its series count can be
                                // checked after this series is gone.
                                var owner = series.deok.cpbq();
                                chart.Series.RemoveAt(seriesIndex);

                                if (comboChart != null
                                    && owner.Series.Count == 0) {
                                    comboChart.Remove(owner);
                                }

                                // Moves the index back so the series that slides into the freed
                                // slot is not skipped, then skips the remaining updates for the
                                // removed series.
                                --seriesIndex;
                                continue;
                            }
                        }

                        var scatterChartSeries = series as GemBox.Spreadsheet.Charts.ScatterChartSeries;
                        string newXRef;
                        bool existsXRef;

                        if (scatterChartSeries != null && GetNewAdress(scatterChartSeries.XValuesReference, worksheet, firstRowIndex, recordsToChange, firstColumnIndex, columnCount, out newXRef, out existsXRef)) {

                            if (existsXRef) {
                                scatterChartSeries.XValuesReference = newXRef;
                            } else {
                                // Same removal as for the values reference, triggered by a scatter
                                // series' X values that no longer resolve to a range.
                                var owner = series.deok.cpbq();
                                chart.Series.RemoveAt(seriesIndex);

                                if (comboChart != null
                                    && owner.Series.Count == 0) {
                                    comboChart.Remove(owner);
                                }

                                --seriesIndex;
                                continue;
                            }
                        }

                        string newName;
                        bool unused;

                        // Series names are rewritten if they shifted. The exists flag is ignored,
                        // so a name is never a reason to remove a series.
                        if (GetNewAdress(series.Name, worksheet, firstRowIndex, recordsToChange, firstColumnIndex, columnCount, out newName, out unused)) {
                            series.Name = newName;
                        }
                    }

                    string newCategoryRef;
                    bool unused2;

                    if (GetNewAdress(chart.CategoryLabelsReference, worksheet, firstRowIndex, recordsToChange, firstColumnIndex, columnCount, out newCategoryRef, out unused2)) {
                        chart.CategoryLabelsReference = newCategoryRef;
                    }

                    string newTitleRef;
                    bool unused3;

                    if (GetNewAdress(chart.Title?.Text, worksheet, firstRowIndex, recordsToChange, firstColumnIndex, columnCount, out newTitleRef, out unused3)) {
                        chart.Title.Text = newTitleRef;
                    }

                    if (comboChart != null) {
                        // Collects axes whose titles were already rewritten. If two sub-charts
                        // return the same axis object, its title is shifted only once. An axis is
                        // added to the list only after its title has actually been updated.
                        var updatedAxes = new System.Collections.Generic.List<GemBox.Spreadsheet.Charts.ChartAxis>();
                        foreach (ExcelChart ch in comboChart) {
                            if (!updatedAxes.Contains(ch.__n1543f921398572c5a5d449f5()?.Horizontal)) {
                                if (GetNewAdress(ch.__n1543f921398572c5a5d449f5()?.Horizontal?.Title?.Text, worksheet, firstRowIndex, recordsToChange, firstColumnIndex, columnCount, out newTitleRef, out unused3)) {
                                    ch.__n1543f921398572c5a5d449f5().Horizontal.Title.Text = newTitleRef;
                                    updatedAxes.Add(ch.__n1543f921398572c5a5d449f5().Horizontal);
                                }
                            }
    
                            if (!updatedAxes.Contains(ch.__n1543f921398572c5a5d449f5()?.Vertical)) {
                                if (GetNewAdress(ch.__n1543f921398572c5a5d449f5()?.Vertical?.Title?.Text, worksheet, firstRowIndex, recordsToChange, firstColumnIndex, columnCount, out newTitleRef, out unused3)) {
                                    ch.__n1543f921398572c5a5d449f5().Vertical.Title.Text = newTitleRef;
                                    updatedAxes.Add(ch.__n1543f921398572c5a5d449f5().Vertical);
                                }
                            }
                        
                        }
                    } else {
                        // A chart that is not a combo chart has only its own pair of axes, so no
                        // tracking of duplicates is needed.
                        if (GetNewAdress(chart.__n1543f921398572c5a5d449f5()?.Horizontal?.Title?.Text, worksheet, firstRowIndex, recordsToChange, firstColumnIndex, columnCount, out newTitleRef, out unused3)) {
                            chart.__n1543f921398572c5a5d449f5().Horizontal.Title.Text = newTitleRef;
                        }
    
                        if (GetNewAdress(chart.__n1543f921398572c5a5d449f5()?.Vertical?.Title?.Text, worksheet, firstRowIndex, recordsToChange, firstColumnIndex, columnCount, out newTitleRef, out unused3)) {
                            chart.__n1543f921398572c5a5d449f5().Vertical.Title.Text = newTitleRef;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true if any reference in oldAddress was shifted. newAddress receives the
        /// rewritten text, and existsAddress says whether that text still resolves. Null or empty
        /// input returns false with empty text. A parser exception is caught and ends in false, so
        /// the caller keeps the old text.
        /// </summary>
        bool GetNewAdress(string oldAddress, ExcelWorksheet worksheet, int firstRowIndex, int recordsToChange, int firstColumnIndex, int columnCount, out string newAddress, out bool existsAddress) {
            newAddress = string.Empty;
            existsAddress = false;
            CellRangeReference range;
            string prefix;
            bool isUpdated = false;

            if (string.IsNullOrEmpty(oldAddress))
                return false;

            try {
                prefix = string.Empty;
                string suffix = string.Empty;

                // When cuzz reports '=', that character is taken off before parsing and a
                // string-table label is saved as the prefix, to be put back in front of the
                // result.
                if (StringHelper.cuzz(oldAddress, '=')) {
                    prefix += StringTable.GetLabel(-535704661);
                    oldAddress = oldAddress.Substring(startIndex: 1);
                }

                FormulaReference subject = FormulaReference.Create(worksheet.Parent, oldAddress, worksheet, null, null, false, false);

                switch (subject.Target()) {
                case NameKind.AbstractRange:
                    range = subject as CellRangeReference;

                    // References to other worksheets are not shifted, but newAddress still
                    // receives their text.
                    isUpdated = range != null
                        && range.GetWorksheet() == crxe()
                        && range.ShiftRows(firstRowIndex, recordsToChange, firstColumnIndex, columnCount);
                    newAddress = prefix + range?.ToString();
                    // existsAddress comes from IsRange(). When a shifted reference stops being a
                    // range it reports false, and ShiftChartReferences then drops the series.
                    existsAddress = range?.IsRange() ?? false;
                    return isUpdated;

                // For function-call text, the outer '(' and ')' found by cuzz and cuzx are stored
                // as prefix and suffix labels. The remaining text is split at ',' and each part is
                // handled recursively. Parts that moved and still exist are added in their new
                // form, parts that moved but vanished are left out, and parts that did not move
                // are kept as written.
                case NameKind.CellFunctionCall:
                    if (StringHelper.cuzz(oldAddress, '(')) {
                        prefix += StringTable.GetLabel(-535621360);
                        oldAddress = oldAddress.Substring(startIndex: 1);
                    }

                    if (StringHelper.cuzx(oldAddress, ')')) {
                        suffix += StringTable.GetLabel(-535621368);
                        oldAddress = oldAddress.Substring(startIndex: 0, length: oldAddress.Length - 1);
                    }

                    // When cuzv finds no ',', no part is processed, so newAddress stays empty,
                    // existsAddress is false and the method returns false.
                    if (StringHelper.cuzv(oldAddress, ',')) {
                        string[] paramList = oldAddress.Split(new char[] { ',' });

                        foreach (string param in paramList) {
                            bool paramUpdated = GetNewAdress(param, worksheet, firstRowIndex, recordsToChange, firstColumnIndex, columnCount,
                                out string newParam, out bool existsParam);
                            isUpdated |= paramUpdated;
                            if (paramUpdated) {
                                if (existsParam) {
                                    newAddress += newParam + StringTable.GetLabel(-535625524);
                                }
                            } else {
                                newAddress += param + StringTable.GetLabel(-535625524);
                            }
                        }
                    }

                    // A trailing ',' reported by cuzx after the last part is trimmed before the
                    // prefix and suffix are added back.
                    if (StringHelper.cuzx(newAddress, ',')) {
                        newAddress = newAddress.Substring(startIndex: 0, length: newAddress.Length - 1);
                    }

                    if (!string.IsNullOrEmpty(newAddress)) {
                        newAddress = prefix + newAddress + suffix;
                    }

                    // The result counts as existing only if the text is not empty and
                    // FormulaReference.Create can build it again.
                    existsAddress = !string.IsNullOrEmpty(newAddress) && FormulaReference.Create(worksheet.Parent, newAddress, worksheet, null, null, false, false) != null;

                    return isUpdated;
                }
            } catch (GemBox.Spreadsheet.CalculationEngine.SpreadsheetParserException) {
                // ignore error
            }

            // Reached for other kinds of target and after a caught parser exception.
            return false;
        }

        #endregion

        #region GetDrawingRows

        /// <summary>
        /// Copies the drawing's From and To rows and offsets into the out values. The return value
        /// says whether the drawing's full column span lies inside the band. For example, a drawing
        /// on columns 2 to 4 is inside a band from column 0 with int.MaxValue columns.
        /// </summary>
        private protected override bool GetDrawingRows(
            GemBox.Spreadsheet.ExcelDrawingPosition position, int firstColumnIndex, int columnCount,
            out int firstUpdatedRowIndex, out long firstUpdatedRowOffset,
            out int lastUpdatedRowIndex, out long lastUpdatedRowOffset) {
            AnchorCell from = position.From;
            AnchorCell to = position.To;

            firstUpdatedRowIndex = from.Row.Index;
            firstUpdatedRowOffset = from.RowOffset;

            lastUpdatedRowIndex = to.Row.Index;
            lastUpdatedRowOffset = to.RowOffset;

            // Returns whether the drawing is in scope.
            return Utilities.ContainsWholeSegment(from.Column.Index, to.Column.Index - from.Column.Index + 1, firstColumnIndex, columnCount);
        }

        #endregion

        #region SetDrawingRows

        /// <summary>
        /// Writes the rows back through this[], so a target index above 1048575 throws in
        /// CheckRowIndex.
        /// </summary>
        private protected override void SetDrawingRows(
            GemBox.Spreadsheet.ExcelDrawingPosition position, int firstRowIndex, long firstRowOffset,
            int lastRowIndex, long lastRowOffset) {
            AnchorCell from = position.From;
            AnchorCell to = position.To;

            from.Row = this[firstRowIndex];
            from.RowOffset = firstRowOffset;

            to.Row = this[lastRowIndex];
            to.RowOffset = lastRowOffset;
        }

        #endregion

        #region InsertRows

        internal void InsertRows(int rowIndex, int rowCount, GemBox.Spreadsheet.ExcelRow sourceRow) {
            // The source row's single-row merges are collected before any entries move, while the
            // source row is still at its old index.
            System.Collections.Generic.Dictionary<CellRange, object>.KeyCollection mergedRanges = GetSingleRowMergedRanges(sourceRow);

            __n4ebab4e323ead29acd4234db(rowIndex);

            // The source RowData is read before the insertion. A null source leaves sourceRowData
            // null, so the copy loop below does nothing.
            RowData sourceRowData = sourceRow == null ? null : (RowData)sourceRow.crcc().__nfc113327d3ab5b9350822a73();

            crxv(rowIndex, rowCount);

            // Add new rows.
            var newRows = new List<GemBox.Spreadsheet.ExcelRow>();
            // Inserts one null entry at a time at rowIndex, which pushes the later rows down.
            // newRows holds rows rowIndex + rowCount - 1 down to rowIndex. For example, 2 rows at
            // 3 give derk.Insert(3, null) twice, and newRows holds rows 4 and then 3.
            for (int i = rowCount - 1; i >= 0; i--) {
                derk.Insert(rowIndex, null);
                newRows.Add(new GemBox.Spreadsheet.ExcelRow(crxe(), rowIndex + i));
            }

            // Copy Row values
            for (int i = rowCount - 1; i >= 0; i--) {
                // Each new entry gets its own RowData built from the source, with sourceRow.crcd()
                // as the source argument, so no two rows share one RowData.
                if (sourceRowData != null)
                    derk[rowIndex + i] = new RowData(crxe(), sourceRow.crcd(), sourceRowData);
            }

            // With AutomaticFormulaUpdate off, formulas keep their old references. Row insertion
            // always passes all columns, starting at 0 with int.MaxValue columns.
            if (crxe().Parent.AutomaticFormulaUpdate)
                UpdateFormulas(rowIndex, rowCount, 0, int.MaxValue);

            ExpandMergedRanges(rowIndex, rowCount);

            // Gives the source row's index after the insertion. A source on this same sheet at or
            // below rowIndex has moved down by rowCount. For example, source row 5 with 2 rows
            // inserted at 3 becomes 7, at 6 it stays 5, and a source on another sheet keeps its
            // index.
            int sourceRowIndex = sourceRow == null ? 0 : sourceRow.Index + (sourceRow.crcd() == crxe() && rowIndex <= sourceRow.Index ? rowCount : 0);

            // Relative references in the copied formulas are moved by the distance between each
            // new row and the source row, across 16384 columns, and are not limited to this sheet.
            if (sourceRow != null)
                UpdateRelativeFormulas(rowIndex, rowCount, sourceRowIndex, 0, 16384, false);

            MergeRanges(mergedRanges, newRows);

            if (sourceRow != null) {
                // Copy Row(s) cells merges
                CellRange sourceRowCells = sourceRow.crcd().Rows[sourceRowIndex].Cells;
                CellRange range = this[rowIndex].Cells;
                range.coii(sourceRowCells, rowCount - 1, 0);
                range.coij(sourceRowCells, rowCount - 1, 0);
                range.coik(sourceRowCells);
            }

            // Adds one to the value read by crxm, through crxn, once per call whatever rowCount
            // is.
            int index = crxm();
            crxn(index + 1);
        }

        /// <summary>
        /// A validation whose range overlaps the row just above the inserted block, inside the
        /// band, gets an extra range covering the new rows, clipped to the shared columns. For
        /// example, inserting 2 rows at 5 in columns 1 to 3 with a validation on row 4, columns 1
        /// to 4, adds rows 5 to 6, columns 1 to 3.
        /// </summary>
        void ExtendDataValidations(int firstRowIndex, int recordsToChange, int firstColumnIndex, int columnCount) {
            if (firstRowIndex == 0) // There is no row above, so nothing has to be extended.
                return;

            CellRange modifiedCellRange = new CellRange(crxe(),
                firstRowIndex - 1, firstColumnIndex, // 0-based
                firstRowIndex - 1, firstColumnIndex + columnCount - 1); // 0-based

            // Data Validations
            foreach (DataValidation dataValidation in crxe().DataValidations) {
                // ToArray takes a snapshot, because Add grows CellRanges while the loop runs.
                foreach (CellRange cellRange in dataValidation.CellRanges.ToArray()) {
                    if (cellRange.Overlaps(modifiedCellRange)) {
                        dataValidation.CellRanges.Add(new CellRange(crxe(), firstRowIndex, Math.Max(firstColumnIndex, cellRange.FirstColumnIndex), firstRowIndex + recordsToChange - 1, Math.Min(firstColumnIndex + columnCount - 1, cellRange.LastColumnIndex)));
                    }
                }
            }
        }

        /// <summary>
        /// Same rule as for data validations, but here the new range's Name is added to the end of
        /// AppliesTo after a separator label. The loop runs over the CellRow parsed before the text
        /// is changed.
        /// </summary>
        void ExtendConditionalFormatting(int firstRowIndex, int recordsToChange, int firstColumnIndex, int columnCount) {
            if (firstRowIndex == 0) // There is no row above, so nothing has to be extended.
                return;

            CellRange modifiedCellRange = null;
            CellRange updatedRowsRange = new CellRange(crxe(),
                firstRowIndex - 1, firstColumnIndex, // 0-based
                firstRowIndex - 1, firstColumnIndex + columnCount - 1); // 0-based

            // Conditional Formatting
            foreach (ConditionalFormatRule condFormatRule in crxe().ConditionalFormatting) {

                foreach (FormulaReference ruleRange in CellRow.Parse(crxe().Parent, condFormatRule.AppliesTo, crxe())) {
                    if (ruleRange.Target() == NameKind.AbstractRange) {
                        modifiedCellRange = (ruleRange.Value() as AbstractRange)?.ToCellRange();

                        if (modifiedCellRange != null && modifiedCellRange.Overlaps(updatedRowsRange)) {
                            // Append range reference - A1:B1 => A1:B1 A2:B2
                            condFormatRule.AppliesTo = condFormatRule.AppliesTo
                                + StringTable.GetLabel(-535622646)
                                + new CellRange(crxe(), firstRowIndex, Math.Max(firstColumnIndex, modifiedCellRange.FirstColumnIndex),
                                    firstRowIndex + recordsToChange - 1, Math.Min(firstColumnIndex + columnCount - 1, modifiedCellRange.LastColumnIndex)).Name;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Throws InvalidOperationException when a merged range or table that ends at or below
        /// rowIndex covers only some of the band's columns, since only part of its columns would
        /// move.
        /// </summary>
        void CheckCellsShiftAllowed(int rowIndex, int firstColumnIndex, int columnCount) {
            foreach (CellValueRange mergedRange in crxe().cscp().Ranges()) {
                if (mergedRange.LastRowIndex >= rowIndex && Utilities.SegmentPartiallyOverlaps(mergedRange.FirstColumnIndex, mergedRange.Width, firstColumnIndex, columnCount))
                    throw new InvalidOperationException(StringTable.GetLabel(-535511305));
            }

            foreach (Table table in crxe().Tables) {
                if (table.Range.LastRowIndex >= rowIndex && Utilities.SegmentPartiallyOverlaps(table.Range.FirstColumnIndex, table.Range.Width, firstColumnIndex, columnCount))
                    throw new InvalidOperationException(StringTable.GetLabel(-535511544) + table.Name + StringTable.GetLabel(-535592585));
            }
        }

        /// <summary>
        /// Looks at tables whose rows coig matches against the removal block but that are not
        /// wholly inside it; tables that are wholly inside are dropped later by ShiftTables. It
        /// throws if coig matches the table's first row, or if all of the table's data rows lie
        /// inside the block. Tables with a totals row whose last row coig matches are returned.
        /// </summary>
        System.Collections.Generic.List<Table> GetTablesContainingRow(int firstRowIndex, int lastRowIndex) {
            var result = new System.Collections.Generic.List<Table>();

            foreach (Table table in crxe().Tables) {
                if (CellRange.coig(firstRowIndex, lastRowIndex, table.Range.FirstRowIndex, table.Range.LastRowIndex) &&
                    !Utilities.ContainsWholeSegment(table.Range.FirstRowIndex, table.Range.Height, firstRowIndex, (lastRowIndex - firstRowIndex) + 1)) {

                    if (CellRange.coig(firstRowIndex, lastRowIndex, table.Range.FirstRowIndex, table.Range.FirstRowIndex))
                        throw new InvalidOperationException(StringTable.GetLabel(-535507819) + table.Name + StringTable.GetLabel(-535592585));

                    if (Utilities.ContainsWholeSegment(table.DataRange.FirstRowIndex, table.DataRange.Height, firstRowIndex, (lastRowIndex - firstRowIndex) + 1))
                        throw new InvalidOperationException(StringTable.GetLabel(-535507793) + table.Name + StringTable.GetLabel(-535592585));

                    if (table.HasTotalsRow && CellRange.coig(firstRowIndex, lastRowIndex, table.Range.LastRowIndex, table.Range.LastRowIndex))
                        result.Add(table);
                }
            }
            return result;
        }

        #endregion

        #region InsertCells

        internal void InsertCells(int rowIndex, int firstColumnIndex, int columnCount, int rowCount) {
            // Checks run in order before any data moves: row index, first column via crav, the
            // row-count limit, then merged ranges and tables.
            CheckRowIndex(rowIndex);

            ExcelColumnCollection.crav(firstColumnIndex);

            if (rowCount >= __n8470dd7ae3a24cee6cadaf0e())
                throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535507769),
                    StringTable.GetLabel(-535507726) + __n8470dd7ae3a24cee6cadaf0e().ToString(CultureInfo.InvariantCulture) + StringTable.GetLabel(-535729637));

            CheckCellsShiftAllowed(rowIndex, firstColumnIndex, columnCount);

            // Add additional items required by shifting.
            for (int i = rowCount - (derk.Count - rowIndex - Utilities.GetSegmentLength<StyleOverride>(derk, rowIndex, derk.Count - rowIndex,
                     row => row == null || Utilities.IsSegmentEmpty<CellContent>(((RowData)row).adda(), firstColumnIndex, columnCount))); i > 0; i--) {
                derk.Add(null);
            }

            // Move values
            for (int i = (derk.Count - rowCount) - 1; i >= rowIndex; i--) {
                if (derk[i] == null && derk[i + rowCount] == null)
                    continue;

                var valuesFrom = (RowData)derk[i];
                var valuesTo = (RowData)derk[i + rowCount];
                if (valuesTo == null)
                    derk[i + rowCount] = valuesTo = new RowData();

                if (valuesFrom == null) {
                    Utilities.ClearSegment<CellContent>(valuesTo.adda(), firstColumnIndex, columnCount);
                } else {
                    Utilities.CopySegment<CellContent>(valuesFrom.adda(), valuesTo.adda(), firstColumnIndex, columnCount);
                }
            }

            // Clear inserted values
            for (int i = 0; i < rowCount && rowIndex + i < derk.Count; i++) {
                if (derk[rowIndex + i] != null)
                    Utilities.ClearSegment<CellContent>(((RowData)derk[rowIndex + i]).adda(), firstColumnIndex, columnCount);
            }

            // Inserted cells take the formatting of the row above.
            RowData previousRow = rowIndex > 0 && rowIndex - 1 < derk.Count ? (RowData)derk[rowIndex - 1] : null;
            if (previousRow != null) {
                int lastFormattedColumnIndex = -1;
                previousRow = new RowData(crxe(), crxe(), previousRow);

                for (int i = 0; i < columnCount && firstColumnIndex + i < previousRow.adda().Count; i++) {
                    CellContent content = previousRow.adda()[firstColumnIndex + i];
                    if (content != null) {
                        content.Clear(crxe(), ClearOptions.Content | ClearOptions.Comment | ClearOptions.Hyperlink);
                        lastFormattedColumnIndex = firstColumnIndex + i;
                    }
                }

                // lastFormattedColumnIndex is the right-most non-null cell of the band in the row
                // above. Each inserted row gets clones of the columns from firstColumnIndex up to
                // that column, and its list is first padded with nulls so that indexing works.
                if (lastFormattedColumnIndex >= 0) {
                    for (int i = 0; i < rowCount && rowIndex + i < derk.Count; i++) {
                        var values = (RowData)derk[rowIndex + i];
                        if (values == null)
                            derk[rowIndex + i] = values = new RowData();

                        while (values.adda().Count <= lastFormattedColumnIndex)
                            values.adda().Add(null);

                        for (int columnIndex = firstColumnIndex; columnIndex <= lastFormattedColumnIndex; columnIndex++)
                            values.adda()[columnIndex] = previousRow.adda()[columnIndex]?.CloneTo(crxe(), crxe());
                    }
                }
            }

            // crxv runs after the data has moved. Formula updates and the extension of validations
            // and conditional formats follow in that order.
            crxv(rowIndex, rowCount, firstColumnIndex, columnCount);

            if (crxe().Parent.AutomaticFormulaUpdate)
                UpdateFormulas(rowIndex, rowCount, firstColumnIndex, columnCount);

            ExtendDataValidations(rowIndex, rowCount, firstColumnIndex, columnCount);

            ExtendConditionalFormatting(rowIndex, rowCount, firstColumnIndex, columnCount);
        }

        #endregion

        #region RemoveCells

        /// <summary>
        /// Pulls the band up by rowCount, then clears the band in the last rowCount entries. For
        /// example, with 10 entries, rowIndex 2 and rowCount 3, entries 2 to 6 take the band from
        /// entries 5 to 9, and entries 7 to 9 are cleared.
        /// </summary>
        internal void RemoveCells(int rowIndex, int firstColumnIndex, int columnCount, int rowCount) {
            CheckRowIndex(rowIndex);

            ExcelColumnCollection.crav(firstColumnIndex);

            CheckCellsShiftAllowed(rowIndex, firstColumnIndex, columnCount);

            // Move values
            int i = rowIndex;
            for (; i < derk.Count - rowCount; i++) {
                var valuesFrom = (RowData)derk[i + rowCount];
                var valuesTo = (RowData)derk[i];

                // Pairs where both entries are null are skipped. A missing destination is created
                // only when there is something to copy or clear.
                if (valuesFrom != null || valuesTo != null) {
                    if (valuesTo == null)
                        derk[i] = valuesTo = new RowData();

                    if (valuesFrom == null) {
                        Utilities.ClearSegment<CellContent>(valuesTo.adda(), firstColumnIndex, columnCount);
                    } else {
                        Utilities.CopySegment<CellContent>(valuesFrom.adda(), valuesTo.adda(), firstColumnIndex, columnCount);
                    }
                }
            }

            // Clear remaining values
            for (; i < derk.Count; i++) {
                List<CellContent> itemList = ((RowData)derk[i])?.adda();

                if (itemList != null) {
                    Utilities.ClearSegment<CellContent>(itemList, firstColumnIndex, columnCount);
                }
            }

            // The negative count marks this as a deletion for crxv and for UpdateFormulas.
            crxv(rowIndex, -rowCount, firstColumnIndex, columnCount);

            if (crxe().Parent.AutomaticFormulaUpdate)
                UpdateFormulas(rowIndex, -rowCount, firstColumnIndex, columnCount);
        }

        #endregion

        #region ExpandMergedRanges

        /// <summary>
        /// Only merged ranges that start above the insertion and end at or after firstRowIndex +
        /// rowCount get MarkMergedRows. For example, a merge on rows 2 to 9 with 2 rows inserted at
        /// 5 qualifies, because 2 &lt; 5 and 9 &gt;= 7. A merge that starts at the insertion row
        /// does not.
        /// </summary>
        void ExpandMergedRanges(int firstRowIndex, int rowCount) {
            foreach (CellValueRange mergedRange in crxe().cscp().Ranges()) {
                if (mergedRange.FirstRowIndex < firstRowIndex
                    && mergedRange.LastRowIndex >= firstRowIndex + rowCount) {
                    mergedRange.MarkMergedRows(firstRowIndex, rowCount);
                }
            }
        }

        #endregion

        #region UpdateRelativeFormulas

        /// <summary>
        /// Shifts the relative references of every distinct formula in the block by the distance
        /// between the formula's row and sourceRowIndex. For example, a cell in row 3 copied from
        /// row 7 moves its references by -4. Array ranges move by the same amount, and shared
        /// formulas are handled once.
        /// </summary>
        internal void UpdateRelativeFormulas(int rowIndex, int rowCount, int sourceRowIndex, int firstColumnIndex, int columnCount, bool restrictToSheet) {
            CellEvaluator evaluator = null;
            var visitedFormulas = new HashSet<CellFormula>();

            foreach (ExcelCell cell in crxe().Cells.GetSubrangeRelative(rowIndex, firstColumnIndex, columnCount, rowCount).cohp()) {
                CellFormula formula = cell.deqn;

                if (formula != null && !visitedFormulas.Contains(formula)) {
                    if (evaluator == null)
                        evaluator = new CellEvaluator(cell, null);
                    else
                        evaluator.SetEvaluatedCell(cell);

                    formula.TrySetFormula(evaluator, argument => ShiftRelativeReference(argument, cell, sourceRowIndex, restrictToSheet));

                    if (formula.GetArrayRange() != null)
                        formula.GetArrayRange().cohy(0, cell.Row.Index - sourceRowIndex, 0, int.MaxValue);

                    visitedFormulas.Add(formula);
                }
            }
        }

        /// <summary>
        /// References for which IsMarked() is true are left as they are. With restrictToSheet set,
        /// only references to this worksheet are moved.
        /// </summary>
        bool ShiftRelativeReference(Argument argument, ExcelCell cell, int sourceRowIndex, bool restrictToSheet) {
            var operand = argument as CellReferenceOperand;
            if (operand != null) {
                FormulaReference reference = operand.GetToken();

                if (reference.Target() == NameKind.AbstractRange) {
                    var range = (CellRangeReference)reference;

                    if (!range.IsMarked()) {
                        if (!restrictToSheet || crxe() == range.GetWorksheet())
                            return range.InsertRows(cell.Row.Index - sourceRowIndex, true);
                    }
                }
            }

            return false;
        }

        #endregion

        /// <summary>
        /// Converts row name to row index.
        /// </summary>
        /// <param name="name">Name of the row.</param>
        /// <returns>Zero-based index of the row.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="name" /> is <c>null</c>.</exception>
        public static int RowNameToIndex(string name) {
            // The name is one-based, so "1" gives 0, and "0" gives -1, which CheckRowIndex
            // rejects. int.Parse throws on null or on text that is not a number.
            int index = int.Parse(name, CultureInfo.InvariantCulture) - 1;

            CheckRowIndex(index);

            return index;
        }

        /// <summary>
        /// Tries to convert a row name to a row index.
        /// </summary>
        /// <param name="name">A row name to convert.</param>
        /// <param name="index">When this method returns, contains the row index.</param>
        internal static bool TryParseRowIndex(string name, out int index) {
            // Returns false instead of throwing. For example, "1048576" gives 1048575 and true,
            // while "0" gives -1 and false. On false the out index still holds the decremented
            // value.
            if (!int.TryParse(name, NumberStyles.Integer, CultureInfo.InvariantCulture, out index))
                return false;

            index--;
            return index >= 0 && index <= 1048575;
        }

        /// <summary>
        /// Converts row index to row name.
        /// </summary>
        /// <param name="rowIndex">Zero-based index of the row.</param>
        /// <returns>A name of the row.</returns>
        public static string RowIndexToName(int rowIndex) {
            // Adds one and formats the number with the invariant culture, so 0 gives "1". The
            // index is not checked.
            return (rowIndex + 1).ToString(CultureInfo.InvariantCulture);
        }

        /// <exception cref="System.ArgumentOutOfRangeException">The row index is out of range.</exception>
        internal static void CheckRowIndex(int index) {
            // Valid indexes are 0 to 1048575, which matches the limit of 1048576 rows.
            if (index < 0)
                throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535507954), index, StringTable.GetLabel(-535507911));
            int maxValue = 1048575;
            if (index > maxValue)
                throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535507876), index, StringTable.GetLabel(-535507881) + maxValue.ToString() + StringTable.GetLabel(-535729637));
        }

        #region MergedRanges

        /// <summary>
        /// Collects merged ranges that lie entirely within the row. The reference comparer means a
        /// range object reached from several cells is recorded once. A null row gives an empty
        /// collection.
        /// </summary>
        static System.Collections.Generic.Dictionary<CellRange, object>.KeyCollection GetSingleRowMergedRanges(ExcelRow row) {
            var result = new Dictionary<CellRange, object>(ReferenceComparer<CellRange>.Instance);
            if (row != null) {
                foreach (ExcelCell cell in row.AllocatedCells) {
                    CellRange range = cell.MergedRange;
                    if (range != null && range.FirstRowIndex == row.Index && range.LastRowIndex == row.Index)
                        result[range] = null;
                }
            }
            return result.Keys;
        }

        /// <summary>
        /// For every new row, merges the same column span as each of the source row's single-row
        /// merges, on that row.
        /// </summary>
        static void MergeRanges(System.Collections.Generic.IEnumerable<CellRange> ranges, System.Collections.Generic.IEnumerable<ExcelRow> rows) {
            foreach (ExcelRow row in rows) {
                foreach (CellRange range in ranges) {
                    row.Cells.GetSubrangeAbsolute(row.Index, range.FirstColumnIndex, row.Index, range.LastColumnIndex).Merged = true;
                }
            }
        }

        #endregion

        #region ContainsWholeColumnSegment

        /// <summary>
        /// A reference whose Value() is not a CellRange counts as contained. Otherwise the range's
        /// full width must lie inside the band.
        /// </summary>
        static bool ContainsWholeColumnSegment(CellRangeReference reference, int firstColumnIndex, int columnCount) {
            CellRange range = reference.Value() as CellRange;

            return range == null || Utilities.ContainsWholeSegment(range.FirstColumnIndex, range.Width, firstColumnIndex, columnCount);
        }

        #endregion
    }

#endregion
}
