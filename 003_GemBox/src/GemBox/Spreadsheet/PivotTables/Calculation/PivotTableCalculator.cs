/*
 * Lays out a whole pivot table on its worksheet and answers single-value lookups. The constructor
 * builds three dimension chains from the same cache records. The data hierarchy spans row and
 * column fields together and is what calculators read values from; the row and column hierarchies
 * include the data field and produce the vectors for each table row and column. CalculateAll
 * iterates those vectors, sizes the label area, clears the previous output, and writes headings,
 * labels and data cells. It then stores the new extent and the row and column items back on the
 * pivot table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.Spreadsheet.PivotTables.Calculation.Calculators;

namespace GemBox.Spreadsheet.PivotTables.Calculation
{
    internal class PivotTableCalculator
    {
        private readonly PivotTable pivotTable;
        private readonly PivotTableContext pivotTableContext;
        /// <summary>
        /// Dimension chain over row fields and column fields without the data field, used by the
        /// calculators to look up values.
        /// </summary>
        private readonly IDimension dataHierarchy;
        private readonly IDimension rowHierarchy;
        private readonly IDimension columnHierarchy;

        public PivotTableCalculator(PivotTable pivotTable)
        {
            this.pivotTable = pivotTable;
            this.pivotTableContext = new PivotTableContext(pivotTable);

            // Fields are reversed because BuildHierarchy makes the last field outermost; Union
            // also drops a field that appears on both axes. For rows [A, B] and columns [C] the
            // list is [C, B, A], giving levels A, then B, then C, above the leaf.
            this.dataHierarchy =
                BuildHierarchy(this.pivotTable.ColumnFields.Reverse().Union(this.pivotTable.RowFields.Reverse()).ToList(),
                    this.pivotTable.PageFields, includeData: false, forceData: false);
            this.rowHierarchy =
                BuildHierarchy(this.pivotTable.RowFields.Reverse().ToList(), this.pivotTable.PageFields,
                    includeData: true, forceData: this.pivotTableContext.AreDataInRowFields);
            this.columnHierarchy =
                BuildHierarchy(this.pivotTable.ColumnFields.Reverse().ToList(), this.pivotTable.PageFields,
                    includeData: true, forceData: this.pivotTableContext.AreDataInColumnFields);

            // Every record goes to all three chains, and each chain's page filters decide which
            // records it keeps.
            foreach (var record in this.pivotTable.PivotCache.CacheRecords)
            {
                this.dataHierarchy.Add(record);
                this.rowHierarchy.Add(record);
                this.columnHierarchy.Add(record);
            }
        }

        /// <summary>
        /// Holds one calculator per data field for the lifetime of this object, shared by
        /// CalculateAll and GetValue.
        /// </summary>
        private readonly Dictionary<PivotField, ICalculator> calculatorDictionary =
            new();

        public void CalculateAll()
        {
            // Filters are prepared before any vector is built, and EndApply must run afterwards;
            // the early return below also runs EndApply.
            foreach (var filter in pivotTableContext.Filters())
                filter.BeginApply();

            // Each builder is given the count of non-data fields on its axis.
            var rowVectors = rowHierarchy.IterateVectorBuilders().Select(vectorBuilder => vectorBuilder.Create(pivotTableContext.NonDataRowFields.Count)).ToList();
            var columnVectors = columnHierarchy.IterateVectorBuilders().Select(vectorBuilder => vectorBuilder.Create(pivotTableContext.NonDataColumnFields.Count)).ToList();

            if (rowVectors.Count == 0 || columnVectors.Count == 0)
            {
                foreach (var filter in pivotTableContext.Filters())
                    filter.EndApply();
                return;
            }

            // The label area is one cell wide plus the widest vector's extra label cells. For a
            // row vector with labels [A NextCell, B NextCell, C], LabelCellCount is 2, so there
            // are three label columns.
            var rowMaxLabelCount = 1 + rowVectors.Max(LabelCellCount);
            // With no row fields and data not implicitly on rows, there is no row label column at
            // all.
            if (pivotTable.RowFields.Count == 0 && !pivotTableContext.AreDataImplicitlyInRowFields)
                rowMaxLabelCount = 0;

            var columnMaxLabelCount = 1 + columnVectors.Max(LabelCellCount);
            var columnLabelShift = 0;
            // Non-data column fields need an extra heading row at the top for the column caption,
            // so column labels start one row lower.
            if (pivotTableContext.NonDataColumnFields.Count > 0)
            {
                columnMaxLabelCount++;
                columnLabelShift = 1;
            }

            // Clearing comes before any writes because the old and new areas may overlap; clearing
            // afterwards would erase the new cells.
            ClearOldData();

            var cellRange = this.GetPivotTableCellRange();

            FillTopLeftHeadings(cellRange, rowMaxLabelCount, columnMaxLabelCount);
            FillRowLabels(rowVectors, cellRange, columnMaxLabelCount);
            FillColumnLabels(columnVectors, cellRange, columnLabelShift, rowMaxLabelCount);
            FillData(cellRange, rowVectors, columnVectors, columnMaxLabelCount, rowMaxLabelCount);

            // Offsets are relative to cellRange. With 4 row vectors, 2 column vectors, 2 heading
            // rows and 1 label column, the corner is row 5, column 2 of the range.
            this.pivotTable.BottomRightCell = cellRange[rowVectors.Count - 1 + columnMaxLabelCount, columnVectors.Count - 1 + rowMaxLabelCount];
            this.pivotTable.FirstDataColumn = rowMaxLabelCount;
            this.pivotTable.FirstDataRow = columnMaxLabelCount;

            RefreshRowColumnItems(rowVectors, columnVectors);

            foreach (var filter in pivotTableContext.Filters())
                filter.EndApply();
        }

        private void ClearOldData()
        {
            // Without a stored extent from an earlier layout there is nothing to clear.
            if (this.pivotTable.BottomRightCell == null || this.pivotTable.TopLeftCell == null)
                return;

            var oldRange = this.pivotTable.ParentCollection.Worksheet.Cells.GetSubrange(
                this.pivotTable.TopLeftCell.Name,
                this.pivotTable.BottomRightCell.Name);
            // The Content option is applied to exactly the area between the stored corners.
            oldRange.Clear(ClearOptions.Content);
        }

        private CellRange GetPivotTableCellRange()
        {
            // These are the zero-based indexes of the last worksheet row and column, so the range
            // reaches the sheet edge and any offset used below can be addressed.
            const int cellMaxRowIndex = 1048575;
            const int cellMaxColumnIndex = 16383;
            // In the classic layout the output starts one row below TopLeftCell.
            return this.pivotTable.ParentCollection.Worksheet.Cells.GetSubrangeAbsolute(
                this.pivotTable.TopLeftCell.Row.Index + (this.pivotTable.ClassicPivotTableLayout ? 1 : 0),
                this.pivotTable.TopLeftCell.Column.Index, cellMaxRowIndex, cellMaxColumnIndex);
        }

        private void FillTopLeftHeadings(CellRange range, int rowMaxLabelCount, int columnMaxLabelCount)
        {
            // The first index is the row, so this blanks the corner block of columnMaxLabelCount
            // rows by rowMaxLabelCount columns.
            for (int j = 0; j < columnMaxLabelCount; j++)
            {
                for (int i = 0; i < rowMaxLabelCount; i++)
                {
                    range[j, i].Value = null;
                }
            }

            if (this.pivotTable.RowFields.Count > 0)
            {
                // The caption goes in the last heading row, first column. It reads "Values" when
                // the row fields hold only the data field.
                range[columnMaxLabelCount - 1, 0].Value = pivotTableContext.NonDataRowFields.Count > 0 ? this.pivotTable.RowHeaderCaption ?? "Row Labels" : "Values";
            }
            if (pivotTableContext.NonDataColumnFields.Count > 0)
            {
                range[0, rowMaxLabelCount].Value = this.pivotTable.ColumnHeaderCaption ?? "Column Labels";
            }

            // With a single data field and fields on both axes, that field's name fills the
            // top-left cell.
            if (this.pivotTable.DataFields.Count == 1 && pivotTableContext.NonDataColumnFields.Count > 0 && pivotTableContext.NonDataRowFields.Count > 0)
            {
                range[0, 0].Value = this.pivotTable.DataFields[0].Name;
            }

            // When data are on columns, row field names overwrite the caption across the last
            // heading row, one per label column, stopping at the first tabular field.
            if (pivotTableContext.AreDataInColumnFields && pivotTableContext.NonDataRowFields.Count > 0)
            {
                var index = 0;
                foreach (var pivotField in pivotTableContext.NonDataRowFields)
                {
                    // The return leaves the whole method; no later steps follow, so it only stops
                    // writing names.
                    if (pivotField.LayoutForm == PivotFieldLayoutFormType.Tabular)
                        return;
                    range[columnMaxLabelCount - 1, index++].Value = pivotField.Name;
                }

            }
        }

        private void FillRowLabels(List<Vector> rowVectors, CellRange cellRange, int columnMaxLabelCount)
        {
            for (int i = 0; i < rowVectors.Count; i++)
            {
                var rowVector = rowVectors[i];
                if (rowVector.ShowLabel)
                {
                    var labelIndex = 0;
                    var indentLevel = 0;
                    // Labels are grouped into cells. A label with a Tab separator is not written
                    // itself but adds one indent level to the next written label. A label is
                    // written when its separator is NextCell or it is the last one. For [X Tab, Y
                    // NextCell, Z], Y goes to column 0 with indent 1 and Z to column 1 with indent
                    // 0.
                    for (var labelIndex2 = 0; labelIndex2 < rowVector.Labels.Count; labelIndex2++)
                    {
                        var label = rowVector.Labels[labelIndex2];

                        if (label.SeparatorType == VectorLabelSeparatorType.NextCell ||
                            labelIndex2 == rowVector.Labels.Count - 1)
                        {
                            var cell = cellRange[i + columnMaxLabelCount, labelIndex];
                            cell.Value = label.Label;
                            cell.Style.NumberFormat = label.Format;
                            cell.Style.Indent = indentLevel;
                            cell.Style.HorizontalAlignment = HorizontalAlignmentStyle.Left;
                            indentLevel = 0;
                            labelIndex++;
                        }
                        else if (label.SeparatorType == VectorLabelSeparatorType.Tab)
                            indentLevel++;
                    }
                }
            }
        }

        private void FillColumnLabels(List<Vector> columnVectors, CellRange cellRange, int columnLabelShift, int rowMaxLabelCount)
        {
            // Column labels are not grouped: label j of column vector i goes to heading row j plus
            // the shift, with no indentation.
            for (int i = 0; i < columnVectors.Count; i++)
            {
                var columnVector = columnVectors[i];
                if (columnVector.ShowLabel)
                {
                    for (int j = 0; j < columnVector.Labels.Count; j++)
                    {
                        var label = columnVector.Labels[j];
                        cellRange[j + columnLabelShift, i + rowMaxLabelCount].Value = label.Label;
                        cellRange[j + columnLabelShift, i + rowMaxLabelCount].Style.NumberFormat = label.Format;
                    }
                }
            }
        }

        private void FillData(CellRange cellRange, List<Vector> rowVectors, List<Vector> columnVectors,
            int columnMaxLabelCount, int rowMaxLabelCount)
        {
            for (int i = 0; i < rowVectors.Count; i++)
            {
                var rowVector = rowVectors[i];
                var rowOffset = i + columnMaxLabelCount;
                // The break is placed below this row using its absolute sheet row number. It is
                // added only once, even when several vectors request the same row.
                if (rowVector.PageBreakAfter)
                {
                    var index = cellRange[rowOffset, 0].Row.Index + 1;
                    if (!cellRange.Parent.HorizontalPageBreaks.Contains(index))
                        cellRange.Parent.HorizontalPageBreaks.Add(index);
                }

                for (int j = 0; j < columnVectors.Count; j++)
                {
                    var columnVector = columnVectors[j];
                    var columnOffset = j + rowMaxLabelCount;
                    // The merged vector combines row and column coordinates. Cells without a data
                    // field or aggregation, such as label-only rows, are left untouched.
                    var vector = rowVector.Merge(columnVector);
                    if (!vector.ShowData || vector.DataField == null || vector.Aggregation == null)
                        continue;
                    var calculator = GetCalculator(vector.DataField);
                    var cell = cellRange[rowOffset, columnOffset];
                    // A null result is shown as the table's missing caption.
                    cell.Value = calculator.Calculate(new RowColumnVector(rowVector, columnVector)) ?? this.pivotTable.MissingCaption;
                    cell.Style.NumberFormat = vector.DataField.NumberFormat;
                }
            }
        }

        /// <summary>
        /// Counts label cells beyond the first, that is, NextCell separators on every label except
        /// the last.
        /// </summary>
        private static int LabelCellCount(Vector vector)
        {
            var count = 0;
            for (var i = 0; i < vector.Labels.Count; i++)
            {
                if (vector.Labels[i].SeparatorType == VectorLabelSeparatorType.NextCell &&
                    i != vector.Labels.Count - 1)
                {
                    count++;
                }
            }

            return count;
        }

        private ICalculator GetCalculator(PivotField field)
        {
            // Because creation is lazy, a calculator built for a field stays in use even if that
            // field's ShowDataAs changes later.
            if (!calculatorDictionary.ContainsKey(field))
                calculatorDictionary[field] = CreateCalculator(field);
            return calculatorDictionary[field];
        }

        private ICalculator CreateCalculator(PivotField dataField)
        {
            // Calculators that relate a value to others, such as difference, running total or
            // rank, also receive the field and the row and column hierarchies. The rest read only
            // the data hierarchy, and an unlisted mode throws.
            switch (dataField.ShowDataAs)
            {
                case PivotFieldDisplayFormat.Normal:
                    return new NoCalculationCalculator(this.dataHierarchy);
                case PivotFieldDisplayFormat.Difference:
                    return new DifferenceFromCalculator(this.pivotTableContext, dataField, this.dataHierarchy, this.rowHierarchy, this.columnHierarchy);
                case PivotFieldDisplayFormat.Index:
                    return new IndexCalculator(this.dataHierarchy);
                case PivotFieldDisplayFormat.Percent:
                    return new PercentageOfCalculator(this.pivotTableContext, dataField, this.dataHierarchy, this.rowHierarchy, this.columnHierarchy);
                case PivotFieldDisplayFormat.PercentageOfDifference:
                    return new PercentageDifferenceFromCalculator(this.pivotTableContext, dataField, this.dataHierarchy, this.rowHierarchy, this.columnHierarchy);
                case PivotFieldDisplayFormat.PercentageOfColumn:
                    return new PercentageOfColumnTotalCalculator(this.dataHierarchy);
                case PivotFieldDisplayFormat.PercentageOfRow:
                    return new PercentageOfRowTotalCalculator(this.dataHierarchy);
                case PivotFieldDisplayFormat.PercentageOfTotal:
                    return new PercentageOfGrandTotalCalculator(this.dataHierarchy);
                case PivotFieldDisplayFormat.PercentageOfParent:
                    return new PercentageOfParentTotalCalculator(this.pivotTableContext, dataField, this.dataHierarchy, this.rowHierarchy, this.columnHierarchy);
                case PivotFieldDisplayFormat.PercentageOfParentColumn:
                    return new PercentageOfParentColumnCalculator(this.dataHierarchy);
                case PivotFieldDisplayFormat.PercentageOfParentRow:
                    return new PercentageOfParentRowCalculator(this.dataHierarchy);
                case PivotFieldDisplayFormat.PercentageOfRunningTotal:
                    return new PercentageRunningTotalCalculator(this.pivotTableContext, dataField, this.dataHierarchy, this.rowHierarchy, this.columnHierarchy);
                case PivotFieldDisplayFormat.RunTotal:
                    return new RunningTotalCalculator(this.pivotTableContext, dataField, this.dataHierarchy, this.rowHierarchy, this.columnHierarchy);
                case PivotFieldDisplayFormat.RankAscending:
                    return new RankCalculator(ascending: true, this.pivotTableContext, dataField, this.dataHierarchy, this.rowHierarchy, this.columnHierarchy);
                case PivotFieldDisplayFormat.RankDecending:
                    return new RankCalculator(ascending: false, this.pivotTableContext, dataField, this.dataHierarchy, this.rowHierarchy, this.columnHierarchy);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private IDimension BuildHierarchy(IList<PivotField> fields, IEnumerable<PivotField> pageFields,
            bool includeData, bool forceData)
        {
            // The factory starts at the leaf, and each step wraps the previous factory, so the
            // field added last becomes the outermost dimension. Each call of the final factory
            // builds a fresh chain.
            Func<IDimension> dimensionFactory = () => new LeafDimension(this.pivotTableContext);

            // When data belong to this axis but the data field is not listed, a data level is
            // placed directly above the leaf.
            if (includeData && forceData)
            {
                if (!fields.Contains(this.pivotTable.DataPivotField))
                {
                    // The current factory is copied into a local so each lambda captures its own
                    // inner factory rather than the reassigned variable.
                    var copy = dimensionFactory;
                    dimensionFactory = () => new DataDimension(this.pivotTableContext,
                        this.pivotTable.DataFields, copy);
                }
            }

            foreach (var field in fields)
            {
                var copy = dimensionFactory;

                // In the data hierarchy the data field adds no level; on the row and column axes
                // it adds a data dimension at its list position.
                if (field == this.pivotTable.DataPivotField)
                {
                    if (includeData)
                        dimensionFactory = () =>
                            new DataDimension(this.pivotTableContext, this.pivotTable.DataFields, copy);
                }
                else
                {
                    dimensionFactory = () => new RowColumnDimension(this.pivotTableContext, field, copy);
                }
            }

            // Page filters wrap outside every field level, so records are filtered before reaching
            // those levels.
            foreach (var pageField in pageFields)
            {
                var copy = dimensionFactory;
                dimensionFactory = () => new PageFilterDimension(this.pivotTableContext, pageField, copy);
            }

            return new RootDimension(this.pivotTableContext, dimensionFactory);
        }

        /// <summary>
        /// Computes one data field's value for given field items without a full layout. Fields with
        /// no matching pair get a null cache item. The data field and its aggregation are attached
        /// only to the column vector, and filters are begun and ended around the calculation.
        /// </summary>
        public object GetValue(PivotField dataField, IList<Tuple<PivotField, PivotItem>> fieldItems)
        {
            foreach (var filter in pivotTableContext.Filters())
                filter.BeginApply();

            var aggregationFactory = new Aggregators.AggregationFunctionFactory(dataField.Function);

            var rowFields = this.GetVectorCacheItems(this.pivotTableContext.NonDataRowFields, fieldItems);
            var columnFields = this.GetVectorCacheItems(this.pivotTableContext.NonDataColumnFields, fieldItems);

            var rowVector = new Vector(rowFields, new List<VectorLabel>(), dataField: null, aggregationFactory: null,
                parentColumnLabelLength: null, showLabel: true, showData: true, pageBreakAfter: false);
            var columnVector = new Vector(columnFields, new List<VectorLabel>(), dataField, aggregationFactory, null,
                showLabel: true, showData: true, pageBreakAfter: false);
            var value = GetCalculator(dataField).Calculate(new RowColumnVector(rowVector, columnVector));

            foreach (var filter in pivotTableContext.Filters())
                filter.EndApply();

            return value;
        }

        private IList<PivotCacheItem> GetVectorCacheItems(IEnumerable<PivotField> fields,
            IList<Tuple<PivotField, PivotItem>> fieldItems)
        {
            var cacheItems = new List<PivotCacheItem>();
            foreach (var field in fields)
            {
                // The first pair for the field is used, and an item that does not belong to the
                // field also gives null.
                var matchingFieldItem =
                    fieldItems.FirstOrDefault(fieldItem => field == fieldItem.Item1);
                var matchingItem =
                    field.PivotItems.FirstOrDefault(
                        item => item == matchingFieldItem?.Item2);
                cacheItems.Add(matchingItem?.CacheItem);
            }

            return cacheItems;
        }

        private void RefreshRowColumnItems(List<Vector> rowVectors, List<Vector> columnVectors) 
        {
            // Row and column items are rebuilt from the same vectors used for the cells, so they
            // match the written layout.
            var rowCalculator = new RowColumnItemsCalculator(pivotTable, pivotTable.RowFields);
            pivotTable.RowItems = rowCalculator.Calculate(rowVectors);

            var columnCalculator = new RowColumnItemsCalculator(pivotTable, pivotTable.ColumnFields);
            pivotTable.ColumnItems = columnCalculator.Calculate(columnVectors);
        }
    }
}
