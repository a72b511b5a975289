/*
 * Turns a formula operand that points at a cell, range, table or defined name into values during
 * calculation. Source resolution goes through the converter's cache to ResolveReference, which
 * yields a LazyCellRange, a FormulaGroup of resolved parts, or null. The scalar path then picks
 * one cell from a range by implicit intersection with the origin cell's row or column. When the
 * evaluator has a formula whose first reference is a CellRangeReference context, ResolveCell and
 * ResolveRangeReference move the target by the origin cell's offset from that reference's top-left
 * cell, unless the reference's flags pin that axis. Converters passed in must be CellEvaluator
 * instances for the casts to succeed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.CalculationEngine;


/// <summary>
/// The token is set once in the constructor and can never be null, so every member calls GetToken()
/// without a null check.
/// </summary>
internal sealed class CellReferenceOperand : Argument
{
    ///<summary>Initializes a new instance of the <see cref="CellReferenceOperand" /> class.</summary>
    ///<param name="reference">The formula reference.</param>
    ///<exception cref="ArgumentNullException"><paramref name="reference" /> is <c>null</c>.</exception>
    public CellReferenceOperand(FormulaReference reference) { token = reference ?? throw new ArgumentNullException(StringTable.GetLabel(-535535104)); }
    public FormulaReference GetToken() { return token; }

    [SpecialName]
    public override CellValueKind2 __nb6eddb032eba36fc28735157() {
        return CellValueKind2.Reference;
    }

    public bool IsMultiCell() { return IsMultiCellReference(GetToken()); }

    internal override void __n2424047c07da8e709cddbe82(StringBuilder builder, bool addSpace, bool hasPrevious, DataConverterBase converter)
    {
        // A separating space is written only when both addSpace and hasPrevious are true.
        if (addSpace && hasPrevious) builder.Append(' ');
        var evaluator = (CellEvaluator) converter;
        // A null converter gives a null evaluator, so the null-conditional calls fall back to
        // false and null and the plain token text is used.
        var isDirty = evaluator?.IsDirtyMarked() ?? default(bool);
        var cell = evaluator?.GetEvaluatedCell();
        var writer = evaluator?.GetCalcState() ?? null;
        // With a calculation state, dirty marking picks Format relative to the evaluated cell;
        // without one, the dirty path still formats relative to that cell.
        if (writer != null) builder.Append(isDirty ? GetToken().Format(writer, cell) : GetToken().__n2424047c07da8e709cddbe82(writer));
        else builder.Append(isDirty ? GetToken().__n1366c4766598dee03da35949(cell) : GetToken().ToString());
    }

    public override Object __n0ad612ea67b5ee175f5522c5(DataConverterBase converter)
    {
        Object cached;
        // The first call on a converter computes the source and stores it under this operand;
        // later calls return the stored result without resolving again.
        if (converter.TryGetValue(this, out cached)) return cached;
        Object value = EvaluateValue(converter);
        converter.SetValue(this, value);
        return value;
    }

    public Object EvaluateValue(DataConverterBase converter) {
        // Returns the resolved source (range, group or null), not a scalar, with the
        // implicit-intersection exclusion turned on by the overload below.
        return __ned20d409db3906685f02d979(converter);
    }

    public override Object __nf4c650371d6256aef3fa94ea(DataConverterBase converter)
    {
        converter.Reset();
        return __nf4c650371d6256aef3fa94ea(GetToken(), (CellEvaluator) converter);
    }

    /// <exception cref="SpreadsheetCalculationException"><see cref="SpreadsheetCalculationError.NotAvailable" />.</exception>
    public static Object __nf4c650371d6256aef3fa94ea(FormulaReference reference, CellEvaluator evaluator)
    {
        // Resolution here passes false, so ranges are wrapped without the exclusion step before
        // one value is picked.
        var matrix = FindMatrix(ResolveReference(reference, evaluator, false));
        // A null source, or a group with no parts, ends here as #N/A.
        if (matrix == default(IMatrixView)) throw new SpreadsheetCalculationException(SpreadsheetCalculationError.NotAvailable, StringTable.GetLabel(-535535045));
        var lazyRange = matrix as LazyCellRange;
        // A matrix that is not a lazy range is reduced to its top-left element.
        if (lazyRange == default(LazyCellRange)) return matrix[0, 0];
        if (lazyRange.RowCount() == 1 && lazyRange.ColumnCount() == 1) return lazyRange[0, 0];
        // Multi-cell ranges fall to implicit intersection: for A1:A10 evaluated from a formula in
        // row 4, ReadRangeValue returns A4.
        return ReadRangeValue(lazyRange.GetSourceRange(), evaluator);
    }

    /// <summary>
    /// Groups unwrap recursively into their first part only, so a name covering two areas yields
    /// the first area's matrix; an empty group or null source gives null.
    /// </summary>
    static IMatrixView FindMatrix(CellValueSource source) {
        var matrix = source as IMatrixView;
        if (matrix != default(IMatrixView)) return matrix;
        var group = source as FormulaGroup;
        if (group != default(FormulaGroup) && group.agwr().Count > 0) return FindMatrix(group.agwr()[0]);
        return null;
    }

    public override CellValueSource __ned20d409db3906685f02d979(DataConverterBase converter) {
        return __ned20d409db3906685f02d979(converter, true);
    }
    public CellValueSource __ned20d409db3906685f02d979(DataConverterBase converter, bool excludeImplicitIntersectionRange) {
        return ResolveReference(GetToken(), (CellEvaluator) converter, excludeImplicitIntersectionRange);
    }

    /// <exception cref="SpreadsheetCalculationException"><see cref="SpreadsheetCalculationError.Reference" />.</exception>
    /// <exception cref="SpreadsheetCalculationException"><see cref="SpreadsheetCalculationError.NotAvailable" />.</exception>
    public static CellValueSource ResolveReference(FormulaReference reference, CellEvaluator evaluator, bool excludeImplicitIntersectionRange)
    {
        // Only these three kinds get special handling; AbstractRange just validates and then falls
        // through to the general cell, range and name path below.
        switch (reference.Target()) {
        case NameKind.ConstantOrFormula:
            // The reference value's text is prefixed with a label, passed with the evaluator to
            // the owner, and the returned operand is resolved against the same evaluator.
            return evaluator.GetOwner().__nb1a4fee32ba64b58f3a5d487(StringTable.GetLabel(-535704661) + reference.Value()?.ToString(), evaluator).__ned20d409db3906685f02d979(evaluator);
        case NameKind.Table:
            var table = (TableRefToken) reference;
            // With a header row, only the table row matching the origin cell is used, and
            // GetRowSubrange throws #VALUE! when the origin row lies outside the table.
            var tableRange = table.GetHasHeaderRow() ? GetRowSubrange(table.GetRange(), evaluator.GetOriginCell()) : table.GetRange();
            if (tableRange == default(CellRange)) throw new SpreadsheetCalculationException(SpreadsheetCalculationError.NotAvailable, StringTable.GetLabel(-535535015));
            // Table ranges are always wrapped with the exclusion flag set, whatever the caller
            // passed.
            return CreateRange(tableRange, evaluator, true);
        case NameKind.AbstractRange:
            if (!((CellRangeReference) reference).IsRange()) throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Reference, StringTable.GetLabel(-535534981));
            break;
        }
        // The order matters: a single cell wins over a range, which wins over a defined name;
        // single cells are wrapped without the exclusion step.
        var cell = ResolveCell(reference, evaluator);
        if (cell != default(ExcelCell)) return CreateRange(cell.__n512bde90c607c340bbe46664(), evaluator, default(bool));
        var range = ResolveRangeReference(reference, evaluator);
        if (range != default(CellRange)) return CreateRange(range, evaluator, excludeImplicitIntersectionRange);
        if (reference.Value() is DefinedName definedName) {
            // When cqhg() is true the result is null, which the scalar path above turns into #N/A.
            if (definedName.cqhg()) return null;
            var group = new FormulaGroup();
            // Each part of the name is resolved recursively with the exclusion flag set, so nested
            // names become nested groups.
            foreach (var part in definedName.cqgw()) group.agwr().Add(ResolveReference(part, evaluator, true));
            return group;
        }
        throw new SpreadsheetCalculationException(SpreadsheetCalculationError.NotAvailable, StringTable.GetLabel(-535535045));
    }

    static LazyCellRange CreateRange(CellRange range, CellEvaluator evaluator, Boolean excludeImplicitIntersection) {
        // When asked, the range is replaced by its coih() result before being wrapped.
        if (excludeImplicitIntersection) range = range.coih();
        return LazyCellRange.Create(range, evaluator);
    }

    public override Argument __n1ca1706ff94d39ba172ed58f(DataConverterBase converter)
    {
        // A reference operand needs no conversion and is returned unchanged.
        return this;
    }

    public override IEnumerable<Argument> __n8c3fbc64b0db17fb2faaa870() {
        // A reference has no child arguments, so the sequence is empty.
        yield break;
    }

    private static CellRange GetRowSubrange(CellRange range, ExcelCell cell)
    {
        // Example: a table on zero-based rows 1 to 9 and columns 1 to 3 with the origin on row 5
        // yields the one-row subrange at row 5, columns 1 to 3.
        if (cell.Row.Index > range.LastRowIndex || cell.Row.Index < range.FirstRowIndex) throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, StringTable.GetLabel(-535535004));
        return range.GetSubrangeAbsolute(cell.Row.Index, range.FirstColumnIndex, cell.Row.Index, range.LastColumnIndex);
    }

    static Boolean IsMultiCellReference(FormulaReference reference)
    {
        // Constant or formula names and single cells count as single; any CellRange counts as
        // multi-cell, even a 1x1 one.
        if (reference.Target() == NameKind.ConstantOrFormula || reference.Value() is ExcelCell) return default(bool);
        if (reference.Value() is CellRange) return true;
        var definedName = reference.Value() as DefinedName;
        if (definedName == default(DefinedName)) throw new SpreadsheetCalculationException(SpreadsheetCalculationError.NotAvailable, StringTable.GetLabel(-535535045));
        // A defined name is multi-cell when cqgw().cwyl() is above 1; otherwise the answer comes
        // from its first element.
        if (definedName.cqgw().cwyl() > 1) return true;
        return IsMultiCellReference(definedName.cqgw()[0]);
    }

    /// <summary>
    /// Mirrors ResolveReference but returns the raw CellRange rather than a lazy wrapper, and a
    /// defined name contributes only its first element.
    /// </summary>
    static CellRange ResolveRange(FormulaReference reference, CellEvaluator evaluator) {
        if (reference.Target() == NameKind.ConstantOrFormula) {
            var lazyRange = evaluator.GetOwner().__nb1a4fee32ba64b58f3a5d487(StringTable.GetLabel(-535704661) + reference.Value()?.ToString(), evaluator).__ned20d409db3906685f02d979(evaluator) as LazyCellRange;
            if (lazyRange != default(LazyCellRange)) return lazyRange.GetSourceRange();
            // A constant or formula name must evaluate to a lazy range here; any other result is
            // #REF!.
            throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Reference, StringTable.GetLabel(-535534981));
        }
        var cell = ResolveCell(reference, evaluator);
        if (cell != default(ExcelCell)) return cell.__n512bde90c607c340bbe46664();
        var range = ResolveRangeReference(reference, evaluator);
        if (range != default(CellRange)) return range;
        if (reference.Value() is DefinedName defName) return ResolveRange(defName.cqgw()[0], evaluator);
        if (reference.Target() == NameKind.Table) {
            var table = (TableRefToken) reference;
            if (!table.GetHasHeaderRow()) return table.GetRange();
            return GetRowSubrange(table.GetRange(), evaluator.GetOriginCell());
        }
        throw new SpreadsheetCalculationException(SpreadsheetCalculationError.NotAvailable, StringTable.GetLabel(-535535045));
    }

    public static Object ReadRangeValue(CellRange range, CellEvaluator evaluator)
    {
        // The column check runs first, so a 1x1 range is read by ReadColumnValue; a range more
        // than one cell wide and tall gives #VALUE!.
        if (range.Width == 1) return ReadColumnValue(range, evaluator);
        if (range.Height == 1) return ReadRowValue(range, evaluator);
        throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, StringTable.GetLabel(-535534156), true);
    }

    /// <exception cref="SpreadsheetCalculationException"><see cref="SpreadsheetCalculationError.Value" />.</exception>
    /// <exception cref="SpreadsheetCalculationException"><see cref="SpreadsheetCalculationError.Value" />.</exception>
    static Object ReadColumnValue(CellRange range, CellEvaluator evaluator)
    {
        ExcelCell cell;
        if (range.Width == 1 && range.Height == 1) cell = range[0, 0];
        else {
            if (range.Width > 1) throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, StringTable.GetLabel(-535534156), true);
            // Example: for A3:A7 (rows 2 to 6) and an origin on row index 4, the index is 4 - 2 =
            // 2, giving A5; an origin outside rows 2 to 6 gives #VALUE!.
            if (evaluator.GetOriginCell().Row.Index > range.LastRowIndex || evaluator.GetOriginCell().Row.Index < range.FirstRowIndex) throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, StringTable.GetLabel(-535534125), true);
            cell = range[evaluator.GetOriginCell().Row.Index - range.FirstRowIndex];
        }
        return evaluator.GetCellValue(cell);
    }

    /// <exception cref="SpreadsheetCalculationException"><see cref="SpreadsheetCalculationError.Value" />.</exception>
    /// <exception cref="SpreadsheetCalculationException"><see cref="SpreadsheetCalculationError.Value" />.</exception>
    static Object ReadRowValue(CellRange range, CellEvaluator evaluator)
    {
        ExcelCell cell;
        if (range.Width == 1 && range.Height == 1) cell = range[0, 0];
        else {
            if (range.Height > 1) throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, StringTable.GetLabel(-535534156), true);
            // Same intersection along the row: the origin column must lie inside the range, and
            // its offset from the first column selects the cell.
            if (evaluator.GetOriginCell().Column.Index > range.LastColumnIndex || evaluator.GetOriginCell().Column.Index < range.FirstColumnIndex) throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, StringTable.GetLabel(-535534125), true);
            cell = range[evaluator.GetOriginCell().Column.Index - range.FirstColumnIndex];
        }
        return evaluator.GetCellValue(cell);
    }

    private static ExcelCell ResolveCell(FormulaReference reference, CellEvaluator evaluator)
    {
        var cell = reference.Value() as ExcelCell;
        // Null tells the caller to try the range path next.
        if (cell == default(ExcelCell)) return null;
        var rangeReference = reference as CellRangeReference;
        if (rangeReference == default(CellRangeReference)) return cell;
        // Without a formula context, or when both flags are set, there is nothing to shift from
        // and the stored cell is used.
        if (evaluator.GetFormula() == null || evaluator.GetFormula().cwyl() == 0) return cell;
        if (rangeReference.keepFirstColumn && rangeReference.shiftRowsDown) return cell;
        // The anchor is the first cell of the formula's first reference, resolved with a fresh
        // evaluator on the origin cell.
        var origin = ResolveRange(evaluator.GetFormula()[0], new CellEvaluator(evaluator.GetOriginCell(), default))[0];
        var rowOffset = rangeReference.shiftRowsDown ? 0 : evaluator.GetOriginCell().Row.Index - origin.Row.Index;
        var columnOffset = rangeReference.keepFirstColumn ? 0 : evaluator.GetOriginCell().Column.Index - origin.Column.Index;
        // Example: anchor C2 (row 1, column 2) and origin E5 (row 4, column 4) give offsets 3 and
        // 2, so a stored A1 becomes C4; shiftRowsDown zeroes the row offset and keepFirstColumn
        // the column offset.
        return cell.Parent.Cells[cell.Row.Index + rowOffset, cell.Column.Index + columnOffset];
    }

    private static CellRange ResolveRangeReference(FormulaReference reference, CellEvaluator evaluator)
    {
        // The first element of GetFormula() is used only when its cwyl() is positive; otherwise
        // null is passed and the range stays unshifted.
        var formulaReference = evaluator.GetFormula()?.cwyl() > 0 ? evaluator.GetFormula()[0] : default;
        return ResolveRangeReference(reference, evaluator.GetOriginCell(), formulaReference, evaluator);
    }

    internal static CellRange ResolveRangeReference(FormulaReference reference, ExcelCell cell, FormulaReference formulaReference, CellEvaluator evaluator)
    {
        var range = reference.Value() as CellRange;
        if (range == default(CellRange)) {
            // Defined names are turned into a range by cqhi(evaluator); any other non-range value
            // returns null.
            if (reference.Value() is DefinedName definedName) range = definedName.cqhi(evaluator);
            else return null;
        }
        var rangeReference = reference as CellRangeReference;
        if (rangeReference == default(CellRangeReference)) return range;
        if (formulaReference == default(FormulaReference)) return range;
        var originRange = ResolveRange(formulaReference, new CellEvaluator(cell, default));
        var rowOffset = cell.Row.Index - originRange[0].Row.Index;
        var columnOffset = cell.Column.Index - originRange[0].Column.Index;
        // Each of the four edge indexes receives the row or column offset unless the flag tested
        // for that edge is set; with offsets 3 and 2 and no flags, A1:B2 becomes C4:D5.
        return range.Parent.Cells.GetSubrangeAbsolute(range.FirstRowIndex + (rangeReference.shiftRowsDown ? 0 : rowOffset), range.FirstColumnIndex + (rangeReference.keepFirstColumn ? 0 : columnOffset), range.LastRowIndex + (rangeReference.shiftColumnsRight ? 0 : rowOffset), range.LastColumnIndex + (rangeReference.shiftColumnsLeft ? 0 : columnOffset));
    }

    private Boolean EqualsCore(CellReferenceOperand other) { return Equals(GetToken(), other.GetToken()); }
    public override Boolean Equals(Object obj) { 
		// Null is never equal; equality otherwise rests on the wrapped tokens only.
		if (obj == default(Object)) return default(Boolean);
		if (ReferenceEquals(this, obj)) return true;
		return obj is CellReferenceOperand && EqualsCore((CellReferenceOperand) obj);
	}
    /// <summary>
    /// The hash is derived from the token alone, matching Equals, so operands with equal tokens
    /// hash alike.
    /// </summary>
    public override Int32 GetHashCode() { return 53 * HashCodeExtensions.SafeHashCode(GetToken()); }
    readonly FormulaReference token;
}
