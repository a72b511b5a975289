/*
 * Implements a set of lookup, reference and array spreadsheet functions and registers each handler
 * in a FunctionTable under a label taken from StringTable. Every handler receives the call's
 * argument list and a DataConverterBase. Most handlers cast the converter to CellEvaluator to
 * reach the cell holding the formula, and turn arguments into grids with CreateNode and AsGrid.
 * The scalar lookups share FindIndex, FindXMatch and FindWildcardIndex, which return a zero-based
 * position or raise a NotAvailable calculation error. They also share GetTypeComparer, which
 * limits comparison to values of the lookup value's own type. Array-producing handlers copy values
 * into new arrays wrapped in an ArrayResult, and errors are reported by throwing
 * SpreadsheetCalculationException with a SpreadsheetCalculationError kind.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.CalculationEngine;
using GemBox.Spreadsheet.PivotTables;
using GemBox.Spreadsheet.RichData;

internal static class LookupFunctions
{
    /// <summary>
    /// Picks the comparer for the lookup value's type and reports that type, so callers can skip
    /// items of any other type. Booleans, doubles and dates use default ordering, and strings
    /// compare ordinally ignoring case. A null value yields TypeCode.Empty and, like any other
    /// type, raises a Value error.
    /// </summary>
    public static IComparer GetTypeComparer(object value, out TypeCode typeCode)
    {
        typeCode = Convert.GetTypeCode(value);
        switch (typeCode)
        {
            case TypeCode.Boolean: return Comparer<bool>.Default;
            case TypeCode.Double: return Comparer<double>.Default;
            case TypeCode.DateTime: return Comparer<DateTime>.Default;
            case TypeCode.String: return StringComparer.OrdinalIgnoreCase;
            default: throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, StringTable.GetLabel(-535531683));
        }
    }

    /// <summary>
    /// The integer pair after each label matches the argument positions the handler reads. For
    /// example, Lookup reads arguments 0 and 1 and an optional 2 and is registered with 2 and 3,
    /// and FormatAddress, registered with 2 and 5, reads up to arguments[4].
    /// </summary>
    public static void RegisterFunctions(FunctionTable table)
    {
        table.Register(StringTable.GetLabel(-535822325), 2, 255, Choose, IndexRangeSet.FromArray(new[] { 0 }), null);
        table.Register(StringTable.GetLabel(-535786423), 0, 1, ColumnNumber, IndexRangeSet.cioq, null);
        table.Register(StringTable.GetLabel(-535531705), 1, Columns, IndexRangeSet.cioq, null);
        table.Register(StringTable.GetLabel(-535786401), 0, 1, RowNumber, IndexRangeSet.cioq, null);
        table.Register(StringTable.GetLabel(-535531659), 1, Rows, IndexRangeSet.cioq, null);
        table.Register(StringTable.GetLabel(-535531680), 3, 4, VerticalLookup, IndexRangeSet.FromArray(new[] { 0, 2, 3 }), null);
        table.Register(StringTable.GetLabel(-535531874), 3, 4, HorizontalLookup, IndexRangeSet.FromArray(new[] { 0, 2, 3 }), null);
        table.Register(StringTable.GetLabel(-535531892), 3, 6, XLookup, new IndexRangeSet(new List<int> { 0, 3, 4 }, new List<int> { 1, 2 }), StringTable.GetLabel(-535703828));
        table.Register(StringTable.GetLabel(-535531846), 2, 3, Lookup, new IndexRangeSet(new List<int> { 0 }, new List<int> { 1 }), null);
        table.Register(StringTable.GetLabel(-535531849), 2, 5, FormatAddress, IndexRangeSet.cior, null);
        table.Register(StringTable.GetLabel(-535531867), 2, 3, IndexRange, new IndexRangeSet(new List<int> { 1, 2 }, new List<int> { 0 }), null);
        table.Register(StringTable.GetLabel(-535531823), 2, 3, FindPosition, IndexRangeSet.FromArray(new[] { 0, 2 }), null);
        table.Register(StringTable.GetLabel(-535697859), 1, 2, ResolveIndirect, IndexRangeSet.cioq, null);
        table.Register(StringTable.GetLabel(-535531827), 2, 4, MatchByMode, IndexRangeSet.FromArray(new[] { 0, 2 }), StringTable.GetLabel(-535703828));
        table.Register(StringTable.GetLabel(-535531782), 3, 5, OffsetRange, IndexRangeSet.cioq, null);
        table.Register(StringTable.GetLabel(-535531785), 1, 2, SetHyperlink, IndexRangeSet.cioq, null);
        table.Register(StringTable.GetLabel(-535531801), 1, 3, GetUniqueRows, IndexRangeSet.cioq, StringTable.GetLabel(-535703828));
        table.Register(StringTable.GetLabel(-535532012), 2, 255, GetPivotData, IndexRangeSet.cioq, null);
        table.Register(StringTable.GetLabel(-535532025), 2, 3, FilterArray, IndexRangeSet.cioq, StringTable.GetLabel(-535693848));
        table.Register(StringTable.GetLabel(-535723403), 1, 4, SortArray, IndexRangeSet.cioq, StringTable.GetLabel(-535693848));
        table.Register(StringTable.GetLabel(-535531980), 2, 255, MergeRangeValues, IndexRangeSet.cioq, StringTable.GetLabel(-535703828));
        table.Register(StringTable.GetLabel(-535531999), 0, 5, CreateRandomArray, IndexRangeSet.cioq, StringTable.GetLabel(-535703828));
        table.Register(StringTable.GetLabel(-535699981), 1, TransposeArray, IndexRangeSet.cioq, null);
        table.Register(StringTable.GetLabel(-535531951), 1, PassThrough, IndexRangeSet.cioq, StringTable.GetLabel(-535703828));
        table.Register(StringTable.GetLabel(-535531954), 1, GetSingleCellValue, IndexRangeSet.cioq, StringTable.GetLabel(-535703828));
        table.Register(StringTable.GetLabel(-535531920), 1, 5, CreateImage, IndexRangeSet.FromArray(new[] { 0 }), StringTable.GetLabel(-535703828));
        table.Register(StringTable.GetLabel(-535531924), 2, 255, ChooseRows, IndexRangeSet.cioq, StringTable.GetLabel(-535703828));
        table.Register(StringTable.GetLabel(-535531107), 2, 255, ChooseColumns, IndexRangeSet.cioq, StringTable.GetLabel(-535703828));
        table.Register(StringTable.GetLabel(-535531122), 1, 3, ToColumn, IndexRangeSet.cioq, StringTable.GetLabel(-535703828));
        table.Register(StringTable.GetLabel(-535531078), 1, 3, ToRow, IndexRangeSet.cioq, StringTable.GetLabel(-535703828));
    }

    /// <summary>
    /// The index is truncated to int and must lie between 1 and Count - 1. With three choices
    /// (Count 4), an index of 0 or 4 raises a Value error. Only the chosen argument is evaluated,
    /// so errors in the other choices are not raised here.
    /// </summary>
    public static object Choose(IList<Argument> arguments, DataConverterBase converter)
    {
        var index = (int)arguments[0].__n5450ee31ef7e70a7d511aa90(converter);

        if (index < 1 || index >= arguments.Count)
            throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, StringTable.GetLabel(-535531082));

        return arguments[index].Evaluate(converter);
    }

    /// <summary>
    /// With no argument, returns the 1-based column of the cell holding the formula. With a range,
    /// the column indexes from its first to its last column are produced. For example, a range
    /// spanning zero-based columns 2 to 4 gives {3, 4, 5} as a one-row array when the converter
    /// supports reading, and otherwise just 3. A node that is not a cell range raises a Value
    /// error.
    /// </summary>
    public static object ColumnNumber(IList<Argument> arguments, DataConverterBase converter)
    {
        if (arguments.Count == 0)
            return ((CellEvaluator)converter).GetOriginCell().Column.Index + 1;

        var range = CellExtensions.AsCellRange(arguments[0].CreateNode(converter));

        if (range != null)
        {
            var indexes = Enumerable.Range(range.GetSourceRange().FirstColumnIndex, range.GetSourceRange().LastColumnIndex - range.GetSourceRange().FirstColumnIndex + 1);

            if (converter.SupportsReading())
                return new ArrayResult(new[] { indexes.Select(index => (object)(index + 1)).ToArray() });

            return indexes.First() + 1;
        }

        throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, StringTable.GetLabel(-535531011));
    }

    /// <summary>
    /// Unlike ColumnNumber, this accepts any grid, not only a cell range, and returns its column
    /// count.
    /// </summary>
    public static object Columns(IList<Argument> arguments, DataConverterBase converter)
    {
        return arguments[0].CreateNode(converter).AsGrid().ColumnCount();
    }

    /// <summary>
    /// Mirror of ColumnNumber for rows. The array form is one column with one row per index, so
    /// zero-based rows 4 to 6 give {5; 6; 7}.
    /// </summary>
    public static object RowNumber(IList<Argument> arguments, DataConverterBase converter)
    {
        if (arguments.Count == 0)
            return ((CellEvaluator)converter).GetOriginCell().Row.Index + 1;

        var range = CellExtensions.AsCellRange(arguments[0].CreateNode(converter));

        if (range != null)
        {
            var indexes = Enumerable.Range(range.GetSourceRange().FirstRowIndex, range.GetSourceRange().LastRowIndex - range.GetSourceRange().FirstRowIndex + 1);

            if (converter.SupportsReading())
                return new ArrayResult(indexes.Select(index => new object[] { index + 1 }).ToArray());

            return indexes.First() + 1;
        }

        throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, StringTable.GetLabel(-535531011));
    }

    /// <summary>
    /// Counts the rows of any grid; no cell range is required.
    /// </summary>
    public static object Rows(IList<Argument> arguments, DataConverterBase converter)
    {
        return arguments[0].CreateNode(converter).AsGrid().RowCount();
    }

    /// <summary>
    /// The column argument is 1-based and becomes zero-based before the bounds check. The match
    /// flag defaults to true, which selects MatchMode.Lesser: that returns the first item equal to
    /// the lookup value, or the last item below it before the first larger one. False demands an
    /// exact or wildcard match.
    /// </summary>
    public static object VerticalLookup(IList<Argument> arguments, DataConverterBase converter)
    {
        var lookupValue = ValueConverter.NormalizeValue(arguments[0].__nf4c650371d6256aef3fa94ea(converter), false);
        var columnIndex = (int)arguments[2].__n5450ee31ef7e70a7d511aa90(converter) - 1;
        var approximate = arguments.Count == 4 ? arguments[3].__nbfee511565045dcc5dd6ae7e(converter) : true;
        var source = arguments[1].CreateNode(converter);

        // A formula group is accepted only when it wraps exactly one node, which then replaces the
        // group before gridding. A group of more than one node raises NotAvailable.
        if (source is FormulaGroup group)
        {
            if (group.agwr().Count > 1)
                throw new SpreadsheetCalculationException(SpreadsheetCalculationError.NotAvailable, StringTable.GetLabel(-535531246));

            source = group.agwr()[0];
        }

        var table = source.AsGrid();

        // The column index must fit the table. With a 3-column table, argument values 1 to 3 pass
        // and 4 raises a Reference error.
        if (columnIndex < 0 || columnIndex >= table.ColumnCount())
            throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Reference, StringTable.GetLabel(-535531170));

        var firstColumn = table.GetColumnGrid(0);
        // FindIndex throws NotAvailable instead of returning a negative index when nothing
        // qualifies.
        var rowIndex = FindIndex(lookupValue, firstColumn, approximate ? MatchMode.Lesser : MatchMode.Exact, false);
        // An empty cell in the result column is returned as 0 rather than null.
        return table[rowIndex, columnIndex] ?? 0;
    }

    /// <summary>
    /// Argument 3 is the value returned when nothing matches, and argument 4 is the match mode (-1
    /// next smaller, 0 exact, 1 next larger, 2 wildcard, default 0). Argument 5 is the search
    /// order, cast to SearchOrder with default 1.
    /// </summary>
    public static object XLookup(IList<Argument> arguments, DataConverterBase converter)
    {
        var lookupValue = ValueConverter.NormalizeValue(arguments[0].__nf4c650371d6256aef3fa94ea(converter), false);
        var notFound = arguments.Count > 3 ? arguments[3].__nf4c650371d6256aef3fa94ea(converter) : null;
        var mode = (int)(arguments.Count > 4 ? arguments[4].__n5450ee31ef7e70a7d511aa90(converter) : 0d);
        MatchMode matchMode;

        switch (mode)
        {
            case -1: matchMode = MatchMode.Lesser; break;
            case 0: matchMode = MatchMode.Exact; break;
            case 1: matchMode = MatchMode.Greater; break;
            case 2: matchMode = MatchMode.Wildcard; break;
            default: throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, StringTable.GetLabel(-535531146));
        }

        var order = (SearchOrder)(int)(arguments.Count > 5 ? arguments[5].__n5450ee31ef7e70a7d511aa90(converter) : 1d);
        var lookupArray = arguments[1].CreateNode(converter).AsGrid();

        // The lookup array must be a single row or a single column. Its orientation decides
        // whether the return array is read by rows or by columns.
        if (lookupArray.RowCount() > 1 && lookupArray.ColumnCount() > 1)
            throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, StringTable.GetLabel(-535531371));

        // A single cell has one column, so it counts as vertical.
        var horizontal = lookupArray.ColumnCount() > 1;
        var returnArray = arguments[2].CreateNode(converter).AsGrid();
        IEnumerable<object> returnValues;

        if (horizontal)
            returnValues = returnArray.GetRowGrid(0);
        else
            returnValues = returnArray.GetColumnGrid(0);

        // Select is lazy, so normalization happens only as the values are enumerated below.
        returnValues = returnValues.Select(r => ValueConverter.NormalizeValue(r, false));

        // The index counts positions in search order, so with a reversed order, 0 is the last
        // element of the lookup array.
        var index = FindXMatch(lookupValue, lookupArray, matchMode, order);

        if (index < 0)
            return notFound ?? throw new SpreadsheetCalculationException(SpreadsheetCalculationError.NotAvailable, StringTable.GetLabel(-535531307));

        // When the converter supports reading, the whole matching row (vertical lookup) or column
        // (horizontal lookup) of the return array is returned. The search-order index is first
        // mapped back to a source position; with 5 elements and a reversed order, index 1 becomes
        // position 3.
        if (converter.SupportsReading())
        {
            var length = horizontal ? lookupArray.ColumnCount() : lookupArray.RowCount();
            // Only orders 1 and 2 were enumerated forward. Every other value, including -1 and -2,
            // was enumerated reversed by EnumerateInOrder, so the index is mirrored.
            var position = order == SearchOrder.TopToBottom || order == SearchOrder.BinarySearchAsc ? index : length - index - 1;

            if (!horizontal)
                return returnArray.GetRowGrid(position);

            return returnArray.GetColumnGrid(position);
        }

        // Otherwise the return values are walked in the same order as the lookup array, and the
        // element at the matching count is returned. A return array with too few values falls
        // through to the NotAvailable error below.
        foreach (var value in EnumerateInOrder(returnValues, order))
        {
            if (index-- == 0)
                return value;
        }

        throw new SpreadsheetCalculationException(SpreadsheetCalculationError.NotAvailable, StringTable.GetLabel(-535531307));
    }

    /// <summary>
    /// Yields items unchanged for orders 1 and 2 and reversed for any other value. Reversing first
    /// buffers the whole sequence into a list.
    /// </summary>
    private static IEnumerable<object> EnumerateInOrder(IEnumerable<object> items, SearchOrder order)
    {
        if (order == SearchOrder.TopToBottom || order == SearchOrder.BinarySearchAsc)
        {
            foreach (var item in items)
                yield return item;

            yield break;
        }

        var list = items.ToList();

        for (var i = list.Count - 1; i >= 0; i--)
            yield return list[i];
    }

    /// <summary>
    /// Scans every item once in the given order and returns at the first exact match. Meanwhile it
    /// tracks the largest item below the lookup value and the smallest item above it, and the
    /// strict comparisons keep the first of equal candidates. Without an exact match, Lesser
    /// returns the below-index, Greater the above-index, and Exact -1. Example: items 10, 30, 20
    /// and lookup 25 give 2 for Lesser and 1 for Greater.
    /// </summary>
    private static int FindXMatch(object lookupValue, IEnumerable<object> items, MatchMode mode, SearchOrder order)
    {
        items = items.Select(q => ValueConverter.NormalizeValue(q, false));

        // Wildcard mode uses the pattern matcher only when the lookup value is a string containing
        // wildcards; otherwise it falls back to exact comparison.
        if (mode == MatchMode.Wildcard)
        {
            if (lookupValue is string pattern && WildcardMatcher.HasWildcards(pattern))
                return FindWildcardIndex(pattern, items);

            mode = MatchMode.Exact;
        }

        var comparer = GetTypeComparer(lookupValue, out var typeCode);
        var index = -1;
        var lesserIndex = -1;
        object lesserValue = null;
        var greaterIndex = -1;
        object greaterValue = null;

        foreach (var item in EnumerateInOrder(items, order))
        {
            index++;

            // Items of a different type never match and are never candidates, but they still
            // advance the index so positions stay aligned with the source.
            if (Convert.GetTypeCode(item) != typeCode)
                continue;

            var comparison = comparer.Compare(lookupValue, item);

            if (comparison == 0)
                return index;

            if (comparison > 0)
            {
                if (lesserValue == null || comparer.Compare(item, lesserValue) > 0)
                {
                    lesserIndex = index;
                    lesserValue = item;
                }
            }
            else
            {
                if (greaterValue == null || comparer.Compare(item, greaterValue) < 0)
                {
                    greaterIndex = index;
                    greaterValue = item;
                }
            }
        }

        if (mode == MatchMode.Lesser)
            return lesserIndex;

        if (mode == MatchMode.Greater)
            return greaterIndex;

        return -1;
    }

    /// <summary>
    /// Works like VerticalLookup with rows and columns swapped. The first row is searched, and the
    /// value is taken from the given 1-based row of the matching column.
    /// </summary>
    public static object HorizontalLookup(IList<Argument> arguments, DataConverterBase converter)
    {
        var lookupValue = ValueConverter.NormalizeValue(arguments[0].__nf4c650371d6256aef3fa94ea(converter), false);
        var rowIndex = (int)arguments[2].__n5450ee31ef7e70a7d511aa90(converter) - 1;
        var approximate = arguments.Count == 4 ? arguments[3].__nbfee511565045dcc5dd6ae7e(converter) : true;
        var source = arguments[1].CreateNode(converter);

        if (source is FormulaGroup group)
        {
            if (group.agwr().Count > 1)
                throw new SpreadsheetCalculationException(SpreadsheetCalculationError.NotAvailable, StringTable.GetLabel(-535531246));

            source = group.agwr()[0];
        }

        var table = source.AsGrid();

        if (rowIndex < 0 || rowIndex >= table.RowCount())
            throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Reference, StringTable.GetLabel(-535531268));

        var firstRow = table.GetRowGrid(0);
        var columnIndex = FindIndex(lookupValue, firstRow, approximate ? MatchMode.Lesser : MatchMode.Exact, false);
        return table[rowIndex, columnIndex];
    }

    /// <summary>
    /// Searches the first column when the lookup vector has at least as many rows as columns, and
    /// otherwise the first row, always with MatchMode.Lesser. A table of 5 rows by 3 columns is
    /// therefore searched down its first column.
    /// </summary>
    public static object Lookup(IList<Argument> arguments, DataConverterBase converter)
    {
        var lookupValue = ValueConverter.NormalizeValue(arguments[0].__nf4c650371d6256aef3fa94ea(converter), false);
        var evaluator = (CellEvaluator)converter;
        var source = arguments[1].CreateNode(converter);

        if (source is FormulaGroup group)
        {
            if (group.agwr().Count > 1)
                throw new SpreadsheetCalculationException(SpreadsheetCalculationError.NotAvailable, StringTable.GetLabel(-535531246));

            source = group.agwr()[0];
        }

        var lookupVector = source.AsGrid();
        IEnumerable<object> searchValues;

        if (lookupVector.RowCount() >= lookupVector.ColumnCount())
            searchValues = lookupVector.GetColumnGrid(0);
        else
            searchValues = lookupVector.GetRowGrid(0);

        var index = FindIndex(lookupValue, searchValues, MatchMode.Lesser, false);
        // Without a result argument, the lookup table itself supplies the result from its last
        // column or row, so the 5-by-3 table returns from its third column.
        var resultVector = lookupVector;

        // An explicit result vector must be one row or one column, or NotAvailable is raised.
        if (arguments.Count > 2)
        {
            resultVector = arguments[2].CreateNode(converter).AsGrid();

            if (resultVector.RowCount() != 1 && resultVector.ColumnCount() != 1)
                throw new SpreadsheetCalculationException(SpreadsheetCalculationError.NotAvailable, StringTable.GetLabel(-535531503));
        }

        // A cell-range result is passed to WorkbookHelpers.ExpandRange with index + 1 as its size
        // along its long side, keeping its size across, before the indexed read.
        var range = CellExtensions.AsCellRange(resultVector);

        if (range != null)
        {
            if (resultVector.RowCount() >= resultVector.ColumnCount())
            {
                range = WorkbookHelpers.ExpandRange(range, index + 1, range.ColumnCount(), evaluator);
                return range[index, range.ColumnCount() - 1];
            }

            range = WorkbookHelpers.ExpandRange(range, range.RowCount(), index + 1, evaluator);
            return range[range.RowCount() - 1, index];
        }

        if (resultVector.RowCount() >= resultVector.ColumnCount())
            return resultVector[index, resultVector.ColumnCount() - 1];

        return resultVector[resultVector.RowCount() - 1, index];
    }

    /// <summary>
    /// Row and column are 1-based. Omitted optional arguments (NullLiteralExpression) take the
    /// defaults of reference type 1 and the true style flag, and a false style flag raises
    /// NotAvailable.
    /// </summary>
    public static object FormatAddress(IList<Argument> arguments, DataConverterBase converter)
    {
        var rowIndex = (int)arguments[0].__n5450ee31ef7e70a7d511aa90(converter) - 1;
        var columnIndex = (int)arguments[1].__n5450ee31ef7e70a7d511aa90(converter) - 1;
        var referenceType = arguments.Count > 2 && arguments[2] is not NullLiteralExpression ? (int)arguments[2].__n5450ee31ef7e70a7d511aa90(converter) : 1;
        var a1Style = arguments.Count > 3 && arguments[3] is not NullLiteralExpression ? arguments[3].__nbfee511565045dcc5dd6ae7e(converter) : true;
        var sheetName = arguments.Count > 4 ? arguments[4].__n5cb75c16bf5a6a085406c1d3(converter) : null;

        // The checks run on zero-based values, so row arguments 1 to 1048576 and column arguments
        // 1 to 16384 are accepted.
        if (rowIndex < 0 || rowIndex > 1048575)
            throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, StringTable.GetLabel(-535531431));

        if (columnIndex < 0 || columnIndex > 16383)
            throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, StringTable.GetLabel(-535531406));

        if (!a1Style)
            throw new SpreadsheetCalculationException(SpreadsheetCalculationError.NotAvailable, StringTable.GetLabel(-535530610));

        // A non-empty sheet name gets a separator label appended before the address; an empty or
        // absent name adds nothing.
        if (!string.IsNullOrEmpty(sheetName))
            sheetName += StringTable.GetLabel(-535622726);

        // The reference type decides where the same label is inserted: before both column and row
        // for 1, before the row only for 2, before the column only for 3, and nowhere for 4. Any
        // other type raises a Value error. Column and row names are built from the zero-based
        // indexes.
        return referenceType switch
        {
            1 => sheetName + StringTable.GetLabel(-535711338) + ExcelColumnCollection.ColumnIndexToName(columnIndex) + StringTable.GetLabel(-535711338) + ExcelRowCollection.RowIndexToName(rowIndex),
            2 => sheetName + ExcelColumnCollection.ColumnIndexToName(columnIndex) + StringTable.GetLabel(-535711338) + ExcelRowCollection.RowIndexToName(rowIndex),
            3 => sheetName + StringTable.GetLabel(-535711338) + ExcelColumnCollection.ColumnIndexToName(columnIndex) + ExcelRowCollection.RowIndexToName(rowIndex),
            4 => sheetName + ExcelColumnCollection.ColumnIndexToName(columnIndex) + ExcelRowCollection.RowIndexToName(rowIndex),
            _ => throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, StringTable.GetLabel(-535530535))
        };
    }

    /// <summary>
    /// Row and column are 1-based, with 0 meaning a whole column or row, and the column is -1 when
    /// omitted. Negative arguments raise a Value error.
    /// </summary>
    public static object IndexRange(IList<Argument> arguments, DataConverterBase converter)
    {
        var row = (int)arguments[1].__n5450ee31ef7e70a7d511aa90(converter);

        if (row < 0)
            throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, StringTable.GetLabel(-535530512));

        var column = -1;

        if (arguments.Count > 2)
        {
            column = (int)arguments[2].__n5450ee31ef7e70a7d511aa90(converter);

            if (column < 0)
                throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, StringTable.GetLabel(-535530727));
        }

        var grid = arguments[0].CreateNode(converter).AsGrid();

        if (arguments.Count > 3 && (int)arguments[3].__n5450ee31ef7e70a7d511aa90(converter) != 1)
            throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Reference, StringTable.GetLabel(-535530750));

        // For a single-row grid, an omitted column makes the row argument act as the column. On a
        // one-row grid of 5 values, (grid, 3) selects column 3 of row 1, and (grid, 0) selects
        // column 1.
        if (grid.RowCount() == 1)
        {
            if (column < 0)
            {
                column = row > 0 ? row : 1;
                row = 1;
            }
            else if (row < 1)
            {
                row = 1;
            }
        }
        else if (grid.ColumnCount() == 1 && column < 1)
        {
            // A single-column grid with the column omitted or 0 reads from column 1.
            column = 1;
        }

        // Indexes beyond the grid raise a Reference error.
        if (row > grid.RowCount() || column > grid.ColumnCount())
            throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Reference, StringTable.GetLabel(-535530664));

        // Returns the whole grid for (0, 0), a column grid when row is 0, a row grid when column
        // is 0, and otherwise the subgrid at the zero-based cell.
        if (row == 0 && column == 0) return grid;
        if (row == 0) return grid.GetColumnGrid(column - 1);
        if (column == 0) return grid.GetRowGrid(row - 1);
        return grid.GetSubgridAt(row - 1, column - 1);
    }

    /// <summary>
    /// The match type from argument 2 defaults to 1, and values above 1 are treated as 1 (Lesser).
    /// 0 is exact, and -1 (Greater) keeps advancing only while items exceed the lookup value. The
    /// result is the 1-based position.
    /// </summary>
    public static object FindPosition(IList<Argument> arguments, DataConverterBase converter)
    {
        var lookupValue = ValueConverter.NormalizeValue(arguments[0].__nf4c650371d6256aef3fa94ea(converter), false);
        IEnumerable<object> lookupArray = arguments[1].CreateNode(converter);
        var mode = (MatchMode)(arguments.Count > 2 ? (int)arguments[2].__n5450ee31ef7e70a7d511aa90(converter) : 1);

        if ((int)mode > 1)
            mode = MatchMode.Lesser;

        // A string lookup under Lesser switches to exact matching, so wildcard patterns are
        // honoured and no ordering is assumed.
        if (mode == MatchMode.Lesser && lookupValue is string)
            mode = MatchMode.Exact;

        // lastOfEqual is true, so under Lesser a run of equal items reports its last member.
        return FindIndex(lookupValue, lookupArray, mode, true) + 1;
    }

    /// <summary>
    /// Walks items in order, clamps each comparison to -1, 0 or 1, and continues only while it
    /// equals (int)mode. Lesser (1) therefore advances while items are below the lookup value and
    /// Greater (-1) while they are above, with result holding the last such index. Exact mode
    /// returns the first equal item and otherwise records nothing. A string with wildcards in exact
    /// mode goes to FindWildcardIndex. With no result, NotAvailable is thrown.
    /// </summary>
    private static int FindIndex(object lookupValue, IEnumerable<object> items, MatchMode mode, bool lastOfEqual)
    {
        var result = -1;
        items = WorkbookHelpers.ConvertObjects(items);

        if (mode == MatchMode.Exact)
        {
            if (lookupValue is string pattern && WildcardMatcher.HasWildcards(pattern))
                return FindWildcardIndex(pattern, items);
        }

        var comparer = GetTypeComparer(lookupValue, out var typeCode);
        var index = -1;
        var foundEqual = false;

        foreach (var item in items)
        {
            index++;

            // An item of another type is skipped. The exception is a run of equal items already
            // begun under lastOfEqual, which this item ends, returning the previous index.
            if (Convert.GetTypeCode(item) != typeCode)
            {
                if (!(lastOfEqual & foundEqual))
                    continue;

                return index - 1;
            }

            var comparison = comparer.Compare(lookupValue, item);

            // Example with lastOfEqual under Lesser: items 1, 2, 2, 3 with lookup 2 record indexes
            // 0, 1 and 2, then the 3 ends the run and 2 is returned.
            if (comparison == 0)
            {
                if (mode == MatchMode.Lesser & lastOfEqual)
                {
                    foundEqual = true;
                    comparison = 1;
                }
                else
                {
                    return index;
                }
            }
            else if (foundEqual)
            {
                return index - 1;
            }
            else if (comparison < -1)
            {
                // Comparers may return any magnitude, so signs are reduced to -1 or 1 before the
                // match against (int)mode.
                comparison = -1;
            }
            else if (comparison > 1)
            {
                comparison = 1;
            }

            // Under Exact mode, non-equal items are passed over without ending the scan.
            if (mode != MatchMode.Exact)
            {
                if (comparison != (int)mode)
                    break;

                result = index;
            }
        }

        if (result < 0)
            throw new SpreadsheetCalculationException(SpreadsheetCalculationError.NotAvailable, StringTable.GetLabel(-535531307));

        return result;
    }

    /// <summary>
    /// Returns the zero-based position of the first item the pattern matches, or raises
    /// NotAvailable.
    /// </summary>
    private static int FindWildcardIndex(string pattern, IEnumerable<object> items)
    {
        var wildcard = new WildcardMatcher(pattern);
        var i = 0;

        foreach (var item in items)
        {
            if (wildcard.IsMatch(item))
                return i;

            i++;
        }

        throw new SpreadsheetCalculationException(SpreadsheetCalculationError.NotAvailable, StringTable.GetLabel(-535531307));
    }

    /// <summary>
    /// The reference text is parsed against the workbook of the cell holding the formula, with that
    /// cell's worksheet passed along. A false second argument raises a Value error, so only the
    /// default is accepted. A reference whose Target is default raises a Reference error.
    /// </summary>
    public static object ResolveIndirect(IList<Argument> arguments, DataConverterBase converter)
    {
        var referenceText = arguments[0].__n5cb75c16bf5a6a085406c1d3(converter);

        if (arguments.Count > 1 && !arguments[1].__nbfee511565045dcc5dd6ae7e(converter))
            throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, StringTable.GetLabel(-535530634));

        var evaluator = (CellEvaluator)converter;
        var worksheet = evaluator.GetOriginCell().Worksheet;
        var reference = FormulaReference.Create(worksheet.Parent, referenceText, worksheet, null, null, false, false);

        if (reference.Target() == default)
            throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Reference, StringTable.GetLabel(-535530877));

        return CellReferenceOperand.ResolveReference(reference, evaluator, false);
    }

    /// <summary>
    /// Uses the same mode codes as argument 4 of XLookup but always searches top to bottom. The
    /// zero-based position becomes 1-based, and -1 becomes a NotAvailable error.
    /// </summary>
    public static object MatchByMode(IList<Argument> arguments, DataConverterBase converter)
    {
        var lookupValue = ValueConverter.NormalizeValue(arguments[0].__nf4c650371d6256aef3fa94ea(converter), false);
        IEnumerable<object> lookupArray = arguments[1].CreateNode(converter);
        MatchMode mode;

        switch ((int)(arguments.Count > 2 ? arguments[2].__n5450ee31ef7e70a7d511aa90(converter) : 0d))
        {
            case -1: mode = MatchMode.Lesser; break;
            case 0: mode = MatchMode.Exact; break;
            case 1: mode = MatchMode.Greater; break;
            case 2: mode = MatchMode.Wildcard; break;
            default: throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, StringTable.GetLabel(-535531146));
        }

        var index = FindXMatch(lookupValue, lookupArray, mode, SearchOrder.TopToBottom);

        if (index < 0)
            throw new SpreadsheetCalculationException(SpreadsheetCalculationError.NotAvailable, StringTable.GetLabel(-535531307));

        return index + 1;
    }

    /// <summary>
    /// Shifts the first cell of the source range by the row and column offsets and spans height by
    /// width cells, defaulting to the source size. For a 2-by-2 source at zero-based row 1 and
    /// column 1, offsets 2 and 1 give rows 3 to 4 and columns 2 to 3. A zero height or width raises
    /// a Reference error, and a non-range source raises a Value error.
    /// </summary>
    public static object OffsetRange(IList<Argument> arguments, DataConverterBase converter)
    {
        var evaluator = (CellEvaluator)converter;
        var range = CellExtensions.AsCellRange(arguments[0].CreateNode(converter));

        if (range == null)
            throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, StringTable.GetLabel(-535531146));

        var rows = (int)arguments[1].__n5450ee31ef7e70a7d511aa90(converter);
        var columns = (int)arguments[2].__n5450ee31ef7e70a7d511aa90(converter);
        var height = arguments.Count > 3 ? (int)arguments[3].__n5450ee31ef7e70a7d511aa90(converter) : range.GetSourceRange().Height;
        var width = arguments.Count > 4 ? (int)arguments[4].__n5450ee31ef7e70a7d511aa90(converter) : range.GetSourceRange().Width;

        if (height == 0 || width == 0)
            throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Reference, StringTable.GetLabel(-535530847));

        var sourceRange = range.GetSourceRange();
        return LazyCellRange.Create(sourceRange.Parent.Cells.GetSubrangeAbsolute(sourceRange.FirstRowIndex + rows, sourceRange.FirstColumnIndex + columns, sourceRange.FirstRowIndex + rows + height - 1, sourceRange.FirstColumnIndex + columns + width - 1), evaluator);
    }

    /// <summary>
    /// Writes the target onto the formula cell's hyperlink and sets IsExternal from
    /// SpreadsheetHyperlink.ctnu. The returned display text defaults to the target when no friendly
    /// name is given, and with no origin cell only the text is returned.
    /// </summary>
    public static object SetHyperlink(IList<Argument> arguments, DataConverterBase converter)
    {
        var location = arguments[0].__n5cb75c16bf5a6a085406c1d3(converter);
        var friendlyName = arguments.Count > 1 ? arguments[1].__n5cb75c16bf5a6a085406c1d3(converter) : location;
        var cell = ((CellEvaluator)converter).GetOriginCell();

        if (cell != null)
        {
            cell.Hyperlink.Location = location;
            cell.Hyperlink.IsExternal = SpreadsheetHyperlink.ctnu(location);
        }

        return friendlyName;
    }

    /// <summary>
    /// Splits the source into row vectors, or into column vectors when argument 1 is true. By
    /// default the first occurrence of each distinct vector is kept in source order; with argument
    /// 2 true, only vectors occurring once remain. Rows 1,2 / 1,2 / 3,4 give 1,2 and 3,4 by
    /// default, and only 3,4 with argument 2 true.
    /// </summary>
    public static object GetUniqueRows(IList<Argument> arguments, DataConverterBase converter)
    {
        var source = arguments[0].CreateNode(converter).AsGrid();
        var byColumn = arguments.Count > 1 ? arguments[1].__nbfee511565045dcc5dd6ae7e(converter) : false;
        var exactlyOnce = arguments.Count > 2 ? arguments[2].__nbfee511565045dcc5dd6ae7e(converter) : false;
        var vectors = new List<object[]>();
        // Both the counts and Distinct use ArrayComparer, so the two branches agree on which
        // vectors are the same.
        var counts = new Dictionary<object[], int>(new ArrayComparer<object>());

        foreach (var vector in EnumerateVectors(source, byColumn, converter))
        {
            vectors.Add(vector);

            if (!counts.ContainsKey(vector))
                counts[vector] = 0;

            counts[vector]++;
        }

        var result = exactlyOnce ? vectors.Where(v => counts[v] == 1).ToList() : vectors.Distinct(new ArrayComparer<object>()).ToList();

        // An empty result, or vectors with no elements, gives an empty ArrayResult.
        if (result.Count == 0 || result[0].Length == 0)
            return new ArrayResult();

        // In column mode the kept vectors become columns again: each vector's length is the row
        // count, and the number of vectors is the column count.
        var rowCount = byColumn ? result[0].Length : result.Count;
        var columnCount = byColumn ? result.Count : result[0].Length;
        var values = new object[rowCount, columnCount];

        for (var i = 0; i < rowCount; i++)
        {
            for (var j = 0; j < columnCount; j++)
            {
                values[i, j] = byColumn ? result[j][i] : result[i][j];
            }
        }

        return new ArrayResult(values);
    }

    /// <summary>
    /// Yields each row or column as an array built through Flatten.
    /// </summary>
    private static IEnumerable<object[]> EnumerateVectors(IMatrixView source, bool byColumn, DataConverterBase converter)
    {
        if (byColumn)
        {
            for (var i = 0; i < source.ColumnCount(); i++)
                yield return Flatten(source.GetColumnGrid(i), converter).ToArray();
        }
        else
        {
            for (var i = 0; i < source.RowCount(); i++)
                yield return Flatten(source.GetRowGrid(i), converter).ToArray();
        }
    }

    /// <summary>
    /// Items that are themselves LazyCellRange values are expanded in place, so a vector can become
    /// longer than its grid's width.
    /// </summary>
    private static IEnumerable<object> Flatten(IEnumerable<object> items, DataConverterBase converter)
    {
        foreach (var item in items)
        {
            if (item is LazyCellRange range)
            {
                foreach (var value in range)
                    yield return value;
            }
            else
            {
                yield return item;
            }
        }
    }

    /// <summary>
    /// Argument 1 must be a cell range whose top-left cell is the top-left cell of a pivot table on
    /// that worksheet. The data field is found by name first, then by source name. Arguments from
    /// index 2 come in field and item pairs matched with object.Equals, and an unknown field or
    /// item raises a Reference error. The collected filters go to this pivot table's resolver from
    /// the evaluator.
    /// </summary>
    public static object GetPivotData(IList<Argument> arguments, DataConverterBase converter)
    {
        var evaluator = (CellEvaluator)converter;
        var dataFieldName = arguments[0].Evaluate(converter);
        var range = CellExtensions.AsCellRange(arguments[1].CreateNode(converter));

        if (range == null)
            throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Reference, StringTable.GetLabel(-535530810));

        var topLeftCell = range.GetSourceRange()[0];
        var pivotTable = topLeftCell.Worksheet.PivotTables.FirstOrDefault(t => t.TopLeftCell == topLeftCell);

        if (pivotTable == null)
            throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Reference, StringTable.GetLabel(-535530810));

        var dataField = pivotTable.DataFields.FirstOrDefault(f => object.Equals(f.Name, dataFieldName)) ?? pivotTable.DataFields.FirstOrDefault(f => object.Equals(f.SourceName, dataFieldName));

        if (dataField == null)
            throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Reference, StringTable.GetLabel(-535530981));

        var filters = new List<Tuple<PivotField, PivotItem>>();

        for (var i = 2; i < arguments.Count; i += 2)
        {
            var fieldName = arguments[i].Evaluate(converter);
            var itemValue = arguments[i + 1].Evaluate(converter);

            var field = pivotTable.PivotFields.FirstOrDefault(f => object.Equals(f.Name, fieldName));

            if (field == null)
                throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Reference, StringTable.GetLabel(-535530945));

            var item = field.PivotItems.FirstOrDefault(p => object.Equals(p.Value, itemValue));

            if (item == null)
                throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Reference, StringTable.GetLabel(-535530914));

            filters.Add(new Tuple<PivotField, PivotItem>(field, item));
        }

        return evaluator.GetPivotTableResolver(pivotTable).nza(dataField, filters);
    }

    /// <summary>
    /// Builds one flag per index through ToBoolean, so a single invalid value fails the whole
    /// filter.
    /// </summary>
    private static bool[] GetFilterMask(int count, Func<int, object> getValue)
    {
        var mask = new bool[count];

        for (var i = 0; i < count; i++)
            mask[i] = ToBoolean(getValue(i));

        return mask;
    }

    /// <summary>
    /// Booleans are used as they are, and numbers count as true only above zero, so 0 and -1
    /// exclude. Anything else, including null and text, raises a Value error.
    /// </summary>
    private static bool ToBoolean(object value)
    {
        if (value is bool boolValue)
            return boolValue;

        if (value is double doubleValue)
            return doubleValue > 0;

        throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, StringTable.GetLabel(-535530884));
    }

    /// <summary>
    /// The include argument is followed through reference links to a binary expression, which is
    /// evaluated into a grid. A single column with one entry per source row filters rows, and a
    /// single row with one entry per source column filters columns. Any other shape raises a Value
    /// error. When nothing is kept, ifEmpty is returned, or null if it is absent.
    /// </summary>
    public static object FilterArray(IList<Argument> arguments, DataConverterBase converter)
    {
        var source = arguments[0].CreateNode(converter).AsGrid();
        var includeExpression = ResolveExpression(arguments[1]);
        var include = includeExpression.cygs(converter).AsGrid();
        var ifEmpty = arguments.Count > 2 ? arguments[2].__n5cb75c16bf5a6a085406c1d3(converter) : null;

        // This check runs first, so a single-cell include on a one-by-one source acts as a row
        // mask.
        if (include.ColumnCount() == 1 && include.RowCount() == source.RowCount())
        {
            var rowCount = source.RowCount();
            var mask = GetFilterMask(rowCount, i => include[i, 0]);
            var rows = new List<object[]>();

            for (var i = 0; i < rowCount; i++)
            {
                if (mask[i])
                    rows.Add(source.GetRowGrid(i).ToArray());
            }

            if (rows.Count == 0)
                return ifEmpty;

            return new ArrayResult(rows.ToArray());
        }

        // Kept columns are appended into per-row lists so the result keeps the source's row count.
        // A 2-by-3 source with mask true, false, true gives a 2-by-2 result.
        if (include.RowCount() == 1 && include.ColumnCount() == source.ColumnCount())
        {
            var columnCount = source.ColumnCount();
            var rowCount = source.RowCount();
            var mask = GetFilterMask(columnCount, i => include[0, i]);
            var rows = new List<object>[rowCount];

            for (var i = 0; i < rowCount; i++)
            {
                rows[i] = new List<object>();
            }

            for (var i = 0; i < columnCount; i++)
            {
                if (mask[i])
                {
                    var column = source.GetColumnGrid(i).ToArray();

                    for (var j = 0; j < rowCount; j++)
                    {
                        rows[j].Add(column[j]);
                    }
                }
            }

            if (rows.First().Count == 0)
                return ifEmpty;

            return new ArrayResult(rows.Select(row => row.ToArray()).ToArray());
        }

        throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, StringTable.GetLabel(-535530081));
    }

    /// <summary>
    /// Unwraps IReferenceLink chains until a non-link argument is reached, then returns it as a
    /// BinaryExpression, or null if it is not one.
    /// </summary>
    private static BinaryExpression ResolveExpression(Argument argument)
    {
        while (argument is IReferenceLink link)
            argument = link.cyoy();

        return argument as BinaryExpression;
    }

    /// <summary>
    /// The sort index is 1-based (default 1) and becomes zero-based. Order is ascending when
    /// argument 2 is absent or exactly 1, so -1 or any other number gives descending. byRow is true
    /// unless argument 3 is true. Values are copied into a fresh array before ArraySorter runs, so
    /// the source grid is not reordered.
    /// </summary>
    public static object SortArray(IList<Argument> arguments, DataConverterBase converter)
    {
        var source = arguments[0].CreateNode(converter).AsGrid();
        var sortIndex = arguments.Count > 1 ? (int)arguments[1].__n5450ee31ef7e70a7d511aa90(converter) - 1 : 0;
        var ascending = arguments.Count <= 2 || arguments[2].__n5450ee31ef7e70a7d511aa90(converter) == 1d;
        var byRow = arguments.Count <= 3 || !arguments[3].__nbfee511565045dcc5dd6ae7e(converter);
        var rowCount = source.RowCount();
        var columnCount = source.ColumnCount();
        var values = new object[rowCount, columnCount];

        for (var i = 0; i < rowCount; i++)
        {
            for (var j = 0; j < columnCount; j++)
            {
                values[i, j] = source[i, j];
            }
        }

        ArraySorter.cgll<object>(values, sortIndex, ascending, byRow, new SortComparer(converter));
        return new ArrayResult(values);
    }

    /// <summary>
    /// Sorts a copy of the first range by key ranges, each optionally followed by an order where 1
    /// or absence means ascending. Pairs are applied from last to first, so the first key is
    /// applied last. With arguments source, by1, order1, by2, order2 (Count 5), the loop visits 3
    /// then 1; with Count 4, the key at 3 has no order and sorts ascending.
    /// </summary>
    public static object MergeRangeValues(IList<Argument> arguments, DataConverterBase converter)
    {
        var source = CellExtensions.AsCellRange(arguments[0].CreateNode(converter));
        var rowCount = source.RowCount();
        var columnCount = source.ColumnCount();
        var values = new object[rowCount, columnCount];

        for (var i = 0; i < rowCount; i++)
        {
            for (var j = 0; j < columnCount; j++)
            {
                values[i, j] = source[i, j];
            }
        }

        for (var i = arguments.Count - 1 - (arguments.Count % 2 != 0 ? 1 : 0); i >= 1; i -= 2)
        {
            var byRange = CellExtensions.AsCellRange(arguments[i].CreateNode(converter));
            var ascending = arguments.Count <= i + 1 || arguments[i + 1].__n5450ee31ef7e70a7d511aa90(converter) == 1d;
            var isColumn = byRange.ColumnCount() == 1;

            IEnumerable<object> keys;

            // When cohs holds for the source and key ranges, keys are read from the working copy
            // at the key range's offset inside the source, so they follow earlier passes. A source
            // starting at column 1 with a key column at 2 reads offset 1. Otherwise keys come
            // straight from the key range.
            if (source.GetSourceRange().cohs(byRange.GetSourceRange()))
            {
                if (byRange.ColumnCount() == 1)
                {
                    var column = new object[byRange.RowCount()];
                    var offset = byRange.GetSourceRange().FirstColumnIndex - source.GetSourceRange().FirstColumnIndex;

                    for (var j = 0; j < column.Length; j++)
                        column[j] = values[j, offset];

                    keys = column;
                }
                else
                {
                    var row = new object[byRange.ColumnCount()];
                    var offset = byRange.GetSourceRange().FirstRowIndex - source.GetSourceRange().FirstRowIndex;

                    for (var j = 0; j < row.Length; j++)
                        row[j] = values[offset, j];

                    keys = row;
                }
            }
            else
            {
                keys = byRange.ColumnCount() == 1 ? byRange.GetColumnGrid(0) : byRange.GetRowGrid(0);
            }

            // isColumn is true for a one-column key range and goes to ArraySorter with the keys,
            // direction and a SortComparer.
            ArraySorter.cgll<object, object>(values, keys, ascending, isColumn, new SortComparer(converter));
        }

        return new ArrayResult(values);
    }

    /// <summary>
    /// Defaults give a 1-by-1 array of decimals between 0 and 1. Rows or columns below 1 raise a
    /// Calc error, and a minimum not below the maximum raises a Value error.
    /// </summary>
    public static object CreateRandomArray(IList<Argument> arguments, DataConverterBase converter)
    {
        var rows = arguments.Count <= 0 ? 1 : (int)arguments[0].__n5450ee31ef7e70a7d511aa90(converter);
        var cols = arguments.Count <= 1 ? 1 : (int)arguments[1].__n5450ee31ef7e70a7d511aa90(converter);
        var minimum = arguments.Count <= 2 ? 0d : arguments[2].__n5450ee31ef7e70a7d511aa90(converter);
        var maximum = arguments.Count <= 3 ? 1d : arguments[3].__n5450ee31ef7e70a7d511aa90(converter);
        var integer = arguments.Count > 4 && arguments[4].__nbfee511565045dcc5dd6ae7e(converter);

        if (rows < 1)
            throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Calc, StringTable.GetLabel(-535530024));
        if (cols < 1)
            throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Calc, StringTable.GetLabel(-535529989));
        if (minimum >= maximum)
            throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, StringTable.GetLabel(-535530223));

        // One Random instance serves every cell of this call.
        var random = new Random();

        Func<object> generateValue;

        // Integer mode requires whole bounds. Random.Next excludes its upper bound, so maximum + 1
        // makes the maximum reachable: bounds 1 and 6 call Next(1, 7) and give 1 to 6. At
        // int.MaxValue, adding 1 would overflow, so that bound is passed unchanged.
        if (integer)
        {
            if (minimum % 1d != 0d || maximum % 1d != 0d)
                throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, StringTable.GetLabel(-535530201));
            var minValue = (int)minimum;
            var maxValue = (int)maximum;
            generateValue = () => random.Next(minValue, maxValue == int.MaxValue ? maxValue : maxValue + 1);
        }
        else
        {
            // NextDouble lies in [0, 1), so values fall in [minimum, maximum); bounds 10 and 20
            // give 10 + r * 10.
            var span = maximum - minimum;
            generateValue = () => random.NextDouble() * span + minimum;
        }

        var arr = new object[rows, cols];
        var rows1 = arr.GetLength(0);
        var cols1 = arr.GetLength(1);

        for (var i = 0; i < rows1; i++)
        {
            for (var j = 0; j < cols1; j++)
            {
                arr[i, j] = generateValue();
            }
        }

        return new ArrayResult(arr);
    }

    /// <summary>
    /// Element (i, j) moves to (j, i), so a 2-by-3 source gives a 3-by-2 array.
    /// </summary>
    public static object TransposeArray(IList<Argument> arguments, DataConverterBase converter)
    {
        var source = arguments[0].CreateNode(converter).AsGrid();
        var values = new object[source.ColumnCount(), source.RowCount()];

        for (var i = 0; i < source.RowCount(); i++)
        {
            for (var j = 0; j < source.ColumnCount(); j++)
                values[j, i] = source[i, j];
        }

        return new ArrayResult(values);
    }

    private static object PassThrough(IList<Argument> arguments, DataConverterBase converter)
    {
        return arguments[0].__nf4c650371d6256aef3fa94ea(converter);
    }

    /// <summary>
    /// The argument must be a cell range of exactly one cell, or a Reference error is raised. The
    /// value is read through the cell's cqya with the evaluator.
    /// </summary>
    private static object GetSingleCellValue(IList<Argument> arguments, DataConverterBase converter)
    {
        var range = CellExtensions.AsCellRange(arguments[0].CreateNode(converter));

        if (range == null || range.RowCount() != 1 || range.ColumnCount() != 1)
            throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Reference, StringTable.GetLabel(-535530356));

        return range.GetSourceRange()[0, 0].cqya((CellEvaluator)converter);
    }

    /// <summary>
    /// The image source text supplies both the stream and the picture format. Optional alt text,
    /// sizing (default 0, cast to int), and height and width (null when omitted) follow. The
    /// picture's setters receive, in turn, the source, the alt text, the constant 1, the sizing,
    /// the height and the width.
    /// </summary>
    private static object CreateImage(IList<Argument> arguments, DataConverterBase converter)
    {
        var source = arguments[0].__n5cb75c16bf5a6a085406c1d3(converter);
        MemoryStream stream = StreamCopier.abqo(source);

        var format = ExcelPicture.crsi(source, false);
        var altText = arguments.Count > 1 ? arguments[1].__n5cb75c16bf5a6a085406c1d3(converter) : null;
        var sizing = arguments.Count > 2 ? arguments[2].__n5450ee31ef7e70a7d511aa90(converter) : 0d;
        var height = arguments.Count <= 3 ? (double?)null : arguments[3].__n5450ee31ef7e70a7d511aa90(converter);
        var width = arguments.Count <= 4 ? (double?)null : arguments[4].__n5450ee31ef7e70a7d511aa90(converter);

        var picture = new RichPictureValue(stream, format);
        picture.ctia(source);
        picture.cthy(altText);
        picture.cthw(1);
        picture.ctie((int)sizing);
        picture.ctii(height);
        picture.ctig(width);

        return picture;
    }

    /// <summary>
    /// Keeps every source row but only the listed 1-based columns, in the listed order, and a
    /// column may repeat. Indexes 3, 1 put source column 3 first.
    /// </summary>
    private static object ChooseColumns(IList<Argument> arguments, DataConverterBase converter)
    {
        var source = arguments[0].CreateNode(converter).AsGrid();
        var indexes = GetIndexes(arguments, converter);

        var result = new object[source.RowCount(), indexes.Count];

        for (var i = 0; i < source.RowCount(); i++)
        {
            for (var j = 0; j < indexes.Count; j++)
            {
                result[i, j] = source[i, indexes[j] - 1];
            }
        }

        return new ArrayResult(result);
    }

    /// <summary>
    /// Same as ChooseColumns, applied to rows.
    /// </summary>
    private static object ChooseRows(IList<Argument> arguments, DataConverterBase converter)
    {
        var source = arguments[0].CreateNode(converter).AsGrid();
        var indexes = GetIndexes(arguments, converter);

        var result = new object[indexes.Count, source.ColumnCount()];

        for (var i = 0; i < indexes.Count; i++)
        {
            for (var j = 0; j < source.ColumnCount(); j++)
            {
                result[i, j] = source[indexes[i] - 1, j];
            }
        }

        return new ArrayResult(result);
    }

    /// <summary>
    /// If argument 1 is a single value, it and each later argument supply one index each. Otherwise
    /// the numeric entries of argument 1's grid are taken in grid order, non-numbers are dropped
    /// and later arguments are ignored. All values are truncated to int.
    /// </summary>
    private static IList<int> GetIndexes(IList<Argument> arguments, DataConverterBase converter)
    {
        var grid = arguments[1].CreateNode(converter).AsGrid();
        var indexes = new List<int>();

        if (grid.RowCount() == 1 && grid.ColumnCount() == 1)
        {
            indexes.Add((int)grid.__n5d0970ddc7410effd2d47475(0, 0).__n5450ee31ef7e70a7d511aa90(converter));

            for (var i = 2; i < arguments.Count; i++)
                indexes.Add((int)arguments[i].__n5450ee31ef7e70a7d511aa90(converter));
        }
        else
        {
            indexes.AddRange(grid.Where(f => f is double).Select(f => (int)(double)f));
        }

        return indexes;
    }

    /// <summary>
    /// Flattens the source into one column. Argument 1 selects what to skip (0 nothing, 1 empty
    /// cells, 2 errors, 3 both), and a true argument 2 scans column by column.
    /// </summary>
    private static object ToColumn(IList<Argument> arguments, DataConverterBase converter)
    {
        var source = arguments[0].CreateNode(converter).AsGrid();
        var ignore = arguments.Count > 1 ? (int)arguments[1].__n5450ee31ef7e70a7d511aa90(converter) : 0;
        var scanByColumn = arguments.Count > 2 && arguments[2].__nbfee511565045dcc5dd6ae7e(converter);
        return new ArrayResult(CollectValues(source, ignore, scanByColumn).Select(value => new object[] { value }).ToArray());
    }

    /// <summary>
    /// Same flattening as ToColumn, laid out as a single row.
    /// </summary>
    private static object ToRow(IList<Argument> arguments, DataConverterBase converter)
    {
        var source = arguments[0].CreateNode(converter).AsGrid();
        var ignore = arguments.Count > 1 ? (int)arguments[1].__n5450ee31ef7e70a7d511aa90(converter) : 0;
        var scanByColumn = arguments.Count > 2 && arguments[2].__nbfee511565045dcc5dd6ae7e(converter);
        var values = CollectValues(source, ignore, scanByColumn);
        return new ArrayResult(new[] { values.Select(value => (object)value).ToArray() });
    }

    /// <summary>
    /// Visits cells in the order given by ArrayAccessor.ddfw. Reading a cell can throw; a kept
    /// error becomes a LazyValue that rethrows only when evaluated, so it does not stop collection.
    /// </summary>
    private static IList<Argument> CollectValues(IMatrixView source, int ignore, bool scanByColumn)
    {
        var values = new List<Argument>();

        foreach (var (row, column) in ArrayAccessor.ddfw(source, scanByColumn))
        {
            try
            {
                var value = source[row, column];

                // Empty cells are dropped for ignore codes 1 and 3.
                if (value == null && (ignore == 1 || ignore == 3))
                    continue;

                values.Add(new LiteralValue(value));
            }
            catch (Exception ex)
            {
                // Errors are dropped for ignore codes 2 and 3.
                if (ignore != 2 && ignore != 3)
                    values.Add(new LazyValue(() => throw ex));
            }
        }

        return values;
    }

    /// <summary>
    /// Values mirror the numeric search-order argument. EnumerateInOrder treats 1 and 2 as forward
    /// and every other value as reversed.
    /// </summary>
    private enum SearchOrder
    {
        TopToBottom = 1,
        BottomToTop = -1,
        BinarySearchAsc = 2,
        BinarySearchDesc = -2,
    }

    /// <summary>
    /// Lesser and Greater equal the clamped comparison sign on which FindIndex keeps advancing.
    /// Exact is 0, and Wildcard is 2, which no clamped comparison reaches.
    /// </summary>
    private enum MatchMode
    {
        Lesser = 1,
        Exact = 0,
        Greater = -1,
        Wildcard = 2,
    }
}
