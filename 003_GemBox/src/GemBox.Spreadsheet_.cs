/*
 * Turns a formula value source into one range or a flat stream of cells, and provides a single
 * shared object for a null literal in expression trees. EnumerateCells reads ranges directly and
 * recurses into formula group children and array items, so nested sources flatten into one
 * sequence. The null literal evaluates to null, has no children and simplifies to itself.
 */
using GemBox.Spreadsheet;

internal static class CellExtensions {
    /// <summary>
    /// A LazyCellRange is returned as is. A FormulaGroup qualifies only when agwr() holds exactly
    /// one element, and then its AsGrid() result is cast, giving null if that grid is not a
    /// LazyCellRange. Every other source gives null, so callers must check the result.
    /// </summary>
    public static LazyCellRange AsCellRange(this CellValueSource source) { LazyCellRange range = (object)source as LazyCellRange; if ((object)range != null) return range; FormulaGroup group = (object)source as FormulaGroup; if ((object)group != null && group.agwr().Count == 1) return (object)source.AsGrid() as LazyCellRange; return null; }
    /// <summary>
    /// Cells are yielded lazily, depth first, in source order. Each inner enumerator is disposed in
    /// a finally block even if the caller stops early. Array items that are neither ExcelCell nor
    /// CellValueSource are skipped, so an array {A1, 5, range B1:B2} yields A1, B1, B2.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<ExcelCell> EnumerateCells(this CellValueSource source) { LazyCellRange range = (object)source as LazyCellRange; if ((object)range != null) { System.Collections.Generic.IEnumerator<ExcelCell> rangeCells = range.GetSourceRange().GetEnumerator(); try { while (rangeCells.MoveNext()) { ExcelCell cell = rangeCells.Current; yield return cell; } } finally { if (rangeCells != null) rangeCells.Dispose(); } } else { FormulaGroup group = (object)source as FormulaGroup; if ((object)group != null) { System.Collections.Generic.IEnumerator<CellValueSource> sources = group.agwr().GetEnumerator(); try { while (sources.MoveNext()) { CellValueSource child = sources.Current; System.Collections.Generic.IEnumerator<ExcelCell> childCells = EnumerateCells(child).GetEnumerator(); try { while (childCells.MoveNext()) { ExcelCell childCell = childCells.Current; yield return childCell; } } finally { if (childCells != null) childCells.Dispose(); } } } finally { if (sources != null) sources.Dispose(); } } else { ArrayResult array = (object)source as ArrayResult; if ((object)array != null) { System.Collections.Generic.IEnumerator<object> items = array.GetEnumerator(); try { while (items.MoveNext()) { object item = items.Current; ExcelCell itemCell = item as ExcelCell; if ((object)itemCell != null) { yield return itemCell; continue; } CellValueSource itemSource = item as CellValueSource; if (itemSource != null) { System.Collections.Generic.IEnumerator<ExcelCell> itemCells = EnumerateCells(itemSource).GetEnumerator(); try { while (itemCells.MoveNext()) { ExcelCell nestedCell = itemCells.Current; yield return nestedCell; } } finally { if (itemCells != null) itemCells.Dispose(); } } } } finally { if (items != null) items.Dispose(); } } } } }
}
/// <summary>
/// Only the instance from GetInstance exists. Equals accepts any NullLiteralExpression and
/// GetHashCode is constant, so the two stay consistent. CreateNode wraps null in a new ArrayResult
/// on each call, and the StringBuilder override appends nothing.
/// </summary>
internal sealed class NullLiteralExpression : Argument { private static readonly NullLiteralExpression instance = new NullLiteralExpression(); private NullLiteralExpression() { } public static NullLiteralExpression GetInstance() { return instance; } [System.Runtime.CompilerServices.SpecialName] public override CellValueKind2 __nb6eddb032eba36fc28735157() { return CellValueKind2.Literal; } public override object Evaluate(DataConverterBase converter) { return null; } public override CellValueSource CreateNode(DataConverterBase converter) { return new ArrayResult(null); } public override System.Collections.Generic.IEnumerable<Argument> GetChildren() { yield break; } public override Argument Simplify(DataConverterBase converter) { return this; } internal override void __n2424047c07da8e709cddbe82(System.Text.StringBuilder builder, bool first, bool second, DataConverterBase converter) { } public override bool Equals(object obj) { return obj is NullLiteralExpression; } public override int GetHashCode() { return 0; }
}
