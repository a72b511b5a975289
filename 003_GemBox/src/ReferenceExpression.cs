/*
 * Turns a reference held in a formula (a cell, a range, a defined name, a table, or a name
 * resolved by parsing it again) into either one scalar value or a grid of cell values, and writes
 * it back out as formula text. Evaluate caches the grid per context, while EvaluateScalar reduces
 * a range to one value by intersecting it with the row or column of the current cell. Relative
 * references are shifted by the offset between the current cell and the first anchor reference in
 * the context, so one expression can give different cells for each cell it is evaluated in. Cell
 * values are calculated at recursion depth zero and read from cache deeper down, and are
 * optionally rounded to their displayed precision.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.CalculationEngine;

/// <summary>
/// Represents a cell, range, defined name or table reference in a formula.
/// </summary>
internal sealed class ReferenceExpression : FormulaExpression
{
    /// <summary>
    /// The wrapped reference; the constructor guarantees it is never null, and evaluation,
    /// formatting and equality all go through it.
    /// </summary>
    private readonly CellBinder reference;

    /// <summary>
    /// Initializes a new instance of the <see cref="ReferenceExpression"/> class.
    /// </summary>
    /// <param name="reference">The reference.</param>
    public ReferenceExpression(CellBinder reference)
    {
        // Rejecting null here lets every later GetReference call use the reference without further
        // checks.
        this.reference = reference ?? throw new ArgumentNullException(ResourceStrings.Get(-568988483));
    }

    public CellBinder GetReference()
    {
        return this.reference;
    }

    public override ExpressionType GetExpressionType()
    {
        return ExpressionType.Reference;
    }

    /// <summary>
    /// False for Name-kind references and single cells; true for ranges and for defined names with
    /// several references or whose first reference is itself multi-cell.
    /// </summary>
    public bool ReferencesMultipleCells()
    {
        return ReferenceExpression.IsMultiCellReference(this.GetReference());
    }

    internal override void ToFormulaString(
      StringBuilder str,
      bool referencesMultipleCells,
      bool addedWhiteSpace,
      IEvaluationContext context)
    {
      // The leading space is written only when the caller reports both a multi-cell context and
      // added white space.
      if (referencesMultipleCells && addedWhiteSpace)
        str.Append(' ');
      // A null context flows through the null-conditional calls below, leaving relative notation
      // off and no target, so the plain ToString form is used.
      CalcContext calcContext = (CalcContext) context;
      bool useRelativeNotation = calcContext?.UsesRelativeNotation() ?? false;
      ExcelCell excelCell = calcContext?.GetFormulaCell();
      ReferenceTarget worksheet = calcContext?.GetReferenceTarget();
      // With a reference target the reference is rendered against it; without one it is rendered
      // alone, and in both cases relative notation is measured from the formula cell.
      if (worksheet != null)
        str.Append(useRelativeNotation ? this.GetReference().ToRelativeString(worksheet, excelCell) : this.GetReference().ToFormulaString(worksheet));
      else
        str.Append(useRelativeNotation ? this.GetReference().ToRelativeString(excelCell) : this.GetReference().ToString());
    }

    public override object Evaluate(IEvaluationContext context)
    {
      object result;
      // The grid is computed once per context; later evaluations of this expression in the same
      // context return the cached object.
      if (context.TryGetCachedValue(this, out result))
        return result;
      object result1 = this.EvaluateCore(context);
      context.SetCachedValue(this, result1);
      return result1;
    }

    public object EvaluateCore(
      IEvaluationContext excelCalculationContext)
    {
      // Full evaluation always trims the result to the used cells.
      return this.EvaluateAsReference(excelCalculationContext, true);
    }

    public override object EvaluateScalar(IEvaluationContext context)
    {
      // Cancellation is checked before any resolution, so long chains of scalar lookups can be
      // stopped.
      context.CheckCancellation();
      return ReferenceExpression.EvaluateScalar(this.GetReference(), (CalcContext) context);
    }

    public static object EvaluateScalar(CellBinder reference, CalcContext context)
    {
        // Name-kind references are resolved by parsing a formula built from a resource prefix and
        // the target's text, then evaluating it in the same context; a null target adds nothing to
        // the prefix.
        if (reference.GetKind() == ReferenceKind.Name)
          return context.GetParser().Parse(ResourceStrings.Get(-569346646) + reference.GetTarget()?.ToString(), context).Evaluate(context);
        // The order of the checks sets precedence: a single cell, then a range or a name resolving
        // to one, then a defined name's first reference, then a table.
        ExcelCell cell = ReferenceExpression.GetCell(reference, context);
        if (cell != null)
          return ReferenceExpression.GetCellValue(cell, context);
        CellRange cellRange = ReferenceExpression.GetRelativeRange(reference, context);
        if (cellRange != null)
          return ReferenceExpression.GetIntersectionValue(cellRange, context);
        // For a scalar only the first reference of a defined name is used; a name with no
        // references falls through to the table check and then to the not-available error.
        DefinedName definedName = reference.GetTarget() as DefinedName;
        if (definedName != null && definedName.GetReferences().GetCount() > 0)
          return ReferenceExpression.EvaluateScalar(definedName.GetReferences()[0], context);
        if (reference.GetKind() == ReferenceKind.Table)
        {
          TableReference table = (TableReference) reference;
          // A this-row table reference is first cut to the current row, so the following
          // intersection picks a column from that one-row range.
          return ReferenceExpression.GetIntersectionValue(table.IsThisRow() ? ReferenceExpression.GetTableRowRange(table.GetRange(), context.GetCurrentCell()) : table.GetRange(), context);
        }
        throw new SpreadsheetCalculationException(SpreadsheetCalculationError.NotAvailable, ResourceStrings.Get(-568988490));
    }

    public override EvaluatedValue EvaluateAsReference(
      IEvaluationContext context)
    {
      return this.EvaluateAsReference(context, true);
    }

    public EvaluatedValue EvaluateAsReference(IEvaluationContext context, bool limitToUsedCells)
    {
      return ReferenceExpression.EvaluateReference(this.GetReference(), (CalcContext) context, limitToUsedCells);
    }

    public static EvaluatedValue EvaluateReference(
      CellBinder reference,
      CalcContext context,
      bool limitToUsedCells)
    {
        // Same re-parsing as in EvaluateScalar, but the result is kept as a reference.
        if (reference.GetKind() == ReferenceKind.Name)
          return context.GetParser().Parse(ResourceStrings.Get(-569346646) + reference.GetTarget()?.ToString(), context).EvaluateAsReference(context);
        if (reference.GetKind() == ReferenceKind.Table)
        {
          TableReference table = (TableReference) reference;
          // Table grids are always trimmed to used cells, whatever limitToUsedCells says.
          CellRange cellRange = table.IsThisRow() ? ReferenceExpression.GetTableRowRange(table.GetRange(), context.GetCurrentCell()) : table.GetRange();
          if (cellRange == null)
            throw new SpreadsheetCalculationException(SpreadsheetCalculationError.NotAvailable, ResourceStrings.Get(-568988460));
          return ReferenceExpression.CreateGrid(cellRange, context, true);
        }
        // An unresolved abstract range fails with a reference error before any cell lookup.
        if (reference.GetKind() == ReferenceKind.AbstractRange && !((RelativeReference) reference).IsResolved())
          throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Reference, ResourceStrings.Get(-568988426));
        ExcelCell cell = ReferenceExpression.GetCell(reference, context);
        if (cell != null)
          return ReferenceExpression.CreateGrid(cell.GetCellRange(), context, true);
        CellRange cellRange1 = ReferenceExpression.GetRelativeRange(reference, context);
        // Only ranges found here honour limitToUsedCells; single cells are always trimmed.
        if (cellRange1 != null)
          return ReferenceExpression.CreateGrid(cellRange1, context, limitToUsedCells);
        DefinedName definedName = reference.GetTarget() as DefinedName;
        if (definedName != null)
        {
          // An undefined name returns null rather than an error, so callers must handle a null
          // result.
          if (definedName.IsUndefined())
            return null;
          // Each reference of the name is evaluated in turn, trimmed to used cells, and added in
          // order, so a name with three areas gives three entries.
          ArrayResult arrayResult = new ArrayResult();
          foreach (CellBinder nameReference in definedName.GetReferences())
            arrayResult.GetValues().Add(ReferenceExpression.EvaluateReference(nameReference, context, true));
          return arrayResult;
        }
        throw new SpreadsheetCalculationException(SpreadsheetCalculationError.NotAvailable, ResourceStrings.Get(-568988490));
    }

    private static CachedCellGrid CreateGrid(
      CellRange cellRange,
      CalcContext context,
      bool limitToUsedCells)
    {
      // Trimming to the used subrange means values are produced only for the used part of the
      // range.
      if (limitToUsedCells)
        cellRange = cellRange.GetUsedSubrange();
      // The grid gets a callback rather than values; each cell is read through GetCellValue with
      // the captured context.
      return new CachedCellGrid(cellRange, new Func<ExcelCell, object>(cell => ReferenceExpression.GetCellValue(cell, context)));
    }

    private static object GetCellValue(ExcelCell cell, CalcContext calculationContext)
    {
      // Nested evaluation, with depth above zero, reads the cell's cached value instead of
      // calculating the cell again.
      object o = calculationContext.GetRecursionDepth() > 0 ? cell.GetCachedValue() : cell.Calculate(calculationContext, true);
      if (!calculationContext.GetPrecisionAsDisplayed())
        return o;
      // With precision as displayed, the value is rounded by the cell's number format, using the
      // workbook's 1904 date system flag.
      return NumberFormatParser.NumberFormatFactory.GetNumberFormatFactory(cell.Parent.Parent.Use1904DateSystem, false).RoundToDisplayedValue(o, cell.Style.CurrentCultureNumberFormat);
    }

    public override FormulaExpression Resolve(IEvaluationContext context)
    {
      // References need no further resolution, so the same instance is returned.
      return this;
    }

    public override IEnumerable<FormulaExpression> GetChildren()
    {
      // A reference is a leaf of the expression tree and has no children.
      yield break;
    }

    private static CellRange GetTableRowRange(
      CellRange cellRange,
      ExcelCell cell)
    {
      // The current row must lie inside the range; for a table on rows 2 to 10, current row 5
      // gives row 5 across all the table's columns, and row 12 gives a value error.
      if (cell.Row.Index > cellRange.LastRowIndex || cell.Row.Index < cellRange.FirstRowIndex)
        throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, ResourceStrings.Get(-568988655));
      return cellRange.GetSubrangeAbsolute(cell.Row.Index, cellRange.FirstColumnIndex, cell.Row.Index, cellRange.LastColumnIndex);
    }

    private static bool IsMultiCellReference(CellBinder reference)
    {
      // The Name kind is checked before the target type, so a named reference counts as
      // single-cell whatever it resolves to.
      if (reference.GetKind() == ReferenceKind.Name || reference.GetTarget() is ExcelCell)
        return false;
      if (reference.GetTarget() is CellRange)
        return true;
      DefinedName definedName = reference.GetTarget() as DefinedName;
      if (definedName == null)
        throw new SpreadsheetCalculationException(SpreadsheetCalculationError.NotAvailable, ResourceStrings.Get(-568988490));
      // Several references always count as multi-cell; otherwise the answer comes from the first
      // reference.
      if (definedName.GetReferences().GetCount() > 1)
        return true;
      return ReferenceExpression.IsMultiCellReference(definedName.GetReferences()[0]);
    }

    /// <summary>
    /// Follows the same precedence as EvaluateScalar but returns a range; GetCell and
    /// GetRelativeRange use it to find anchor cells.
    /// </summary>
    private static CellRange ResolveRange(
      CellBinder reference,
      CalcContext context)
    {
        if (reference.GetKind() == ReferenceKind.Name)
        {
          // The re-parsed name must evaluate to a single grid; any other result, such as an array
          // of areas or null, gives a reference error.
          CachedCellGrid grid = context.GetParser().Parse(ResourceStrings.Get(-569346646) + reference.GetTarget()?.ToString(), context).EvaluateAsReference(context) as CachedCellGrid;
          if (grid != null)
            return grid.GetRange();
          throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Reference, ResourceStrings.Get(-568988426));
        }
        ExcelCell cell = ReferenceExpression.GetCell(reference, context);
        if (cell != null)
          return cell.GetCellRange();
        CellRange cellRange = ReferenceExpression.GetRelativeRange(reference, context);
        if (cellRange != null)
          return cellRange;
        DefinedName definedName = reference.GetTarget() as DefinedName;
        // Only the first reference of a defined name gives the range.
        if (definedName != null)
          return ReferenceExpression.ResolveRange(definedName.GetReferences()[0], context);
        if (reference.GetKind() == ReferenceKind.Table)
        {
          TableReference table = (TableReference) reference;
          if (!table.IsThisRow())
            return table.GetRange();
          return ReferenceExpression.GetTableRowRange(table.GetRange(), context.GetCurrentCell());
        }
        throw new SpreadsheetCalculationException(SpreadsheetCalculationError.NotAvailable, ResourceStrings.Get(-568988490));
    }

    /// <summary>
    /// Width is tested before height, so a one-by-one range takes the column path and returns its
    /// only cell; a range wider and taller than one cell gives a value error.
    /// </summary>
    public static object GetIntersectionValue(
      CellRange cellRange,
      CalcContext calculationContext)
    {
      if (cellRange.Width == 1)
        return ReferenceExpression.GetColumnIntersectionValue(cellRange, calculationContext);
      if (cellRange.Height == 1)
        return ReferenceExpression.GetRowIntersectionValue(cellRange, calculationContext);
      throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, ResourceStrings.Get(-568988639), true);
    }

    private static object GetColumnIntersectionValue(
      CellRange cellRange,
      CalcContext calculationContext)
    {
      ExcelCell cell;
      if (cellRange.Width == 1 && cellRange.Height == 1)
      {
        cell = cellRange[0, 0];
      }
      else
      {
        // This method also rejects ranges wider than one column on its own.
        if (cellRange.Width > 1)
          throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, ResourceStrings.Get(-568988639), true);
        // For a range on row indexes 2 to 6 and a current cell on row index 4, the cell taken is
        // the one at offset 4 - 2 = 2; a current row outside 2 to 6 gives a value error.
        if (calculationContext.GetCurrentCell().Row.Index > cellRange.LastRowIndex || calculationContext.GetCurrentCell().Row.Index < cellRange.FirstRowIndex)
          throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, ResourceStrings.Get(-568988594), true);
        cell = cellRange[calculationContext.GetCurrentCell().Row.Index - cellRange.FirstRowIndex];
      }
      // Same depth rule as GetCellValue, but without the rounding to displayed precision.
      if (calculationContext.GetRecursionDepth() <= 0)
        return cell.Calculate(calculationContext, true);
      return cell.GetCachedValue();
    }

    private static object GetRowIntersectionValue(
      CellRange cellRange,
      CalcContext calculationContext)
    {
      ExcelCell cell;
      if (cellRange.Width == 1 && cellRange.Height == 1)
      {
        cell = cellRange[0, 0];
      }
      else
      {
        if (cellRange.Height > 1)
          throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, ResourceStrings.Get(-568988639), true);
        if (calculationContext.GetCurrentCell().Column.Index > cellRange.LastColumnIndex || calculationContext.GetCurrentCell().Column.Index < cellRange.FirstColumnIndex)
          throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, ResourceStrings.Get(-568988594), true);
        // Mirrors the column case: the offset is the current column index minus the range's first
        // column index.
        cell = cellRange[calculationContext.GetCurrentCell().Column.Index - cellRange.FirstColumnIndex];
      }
      if (calculationContext.GetRecursionDepth() <= 0)
        return cell.Calculate(calculationContext, true);
      return cell.GetCachedValue();
    }

    /// <summary>
    /// Returns null when the target is not a single cell, so callers go on to the range path.
    /// </summary>
    private static ExcelCell GetCell(
      CellBinder reference,
      CalcContext context)
    {
        ExcelCell excelCell = reference.GetTarget() as ExcelCell;
        if (excelCell == null)
          return null;
        RelativeReference relativeReference = reference as RelativeReference;
        if (relativeReference == null)
          return excelCell;
        // Non-relative references, contexts with no anchors, and references absolute in both row
        // and column return the target unchanged.
        if (context.GetAnchorReferences() == null || context.GetAnchorReferences().GetCount() == 0)
          return excelCell;
        if (relativeReference.IsFirstColumnAbsolute && relativeReference.IsFirstRowAbsolute)
          return excelCell;
        // The first cell of the first anchor reference is the origin, resolved in a new context
        // built on the current cell.
        ExcelCell anchorCell = ReferenceExpression.ResolveRange(context.GetAnchorReferences()[0], new CalcContext(context.GetCurrentCell(), new bool?()))[0];
        // For a relative target C5 with anchor A1 and current cell B3, rowDiff is 2 and colDiff is
        // 1, giving D7; an absolute axis keeps a zero offset.
        int rowDiff = relativeReference.IsFirstRowAbsolute ? 0 : context.GetCurrentCell().Row.Index - anchorCell.Row.Index;
        int colDiff = relativeReference.IsFirstColumnAbsolute ? 0 : context.GetCurrentCell().Column.Index - anchorCell.Column.Index;
        return excelCell.Parent.Cells[excelCell.Row.Index + rowDiff, excelCell.Column.Index + colDiff];
    }

    private static CellRange GetRelativeRange(
      CellBinder reference,
      CalcContext context)
    {
        // Only the first anchor is used; a null or empty anchor list leaves the range unshifted.
        CellBinder anchorReference = context.GetAnchorReferences()?.GetCount() > 0 ? context.GetAnchorReferences()[0] : null;
        return ReferenceExpression.GetRelativeRange(reference, context.GetCurrentCell(), anchorReference, context);
    }

    internal static CellRange GetRelativeRange(
      CellBinder reference,
      ExcelCell currentCell,
      CellBinder anchorReference,
      CalcContext context)
    {
        // Ranges are used directly and defined names through their ResolveRange; any other target
        // returns null.
        CellRange cellRange = reference.GetTarget() as CellRange;
        if (cellRange == null)
        {
          DefinedName definedName = reference.GetTarget() as DefinedName;
          if (definedName != null)
            cellRange = definedName.ResolveRange(context);
          else
            return null;
        }
        RelativeReference relativeReference = reference as RelativeReference;
        if (relativeReference == null)
          return cellRange;
        if (anchorReference == null)
          return cellRange;
        // As in GetCell, the origin is the first cell of the anchor's range.
        ExcelCell anchorCell = ReferenceExpression.ResolveRange(anchorReference, new CalcContext(currentCell, new bool?()))[0];
        int rowDiff = currentCell.Row.Index - anchorCell.Row.Index;
        int colDiff = currentCell.Column.Index - anchorCell.Column.Index;
        // Each of the four edges moves on its own by its absolute flag; $A1:B2 shifted one row and
        // one column becomes A2:C3.
        return cellRange.Parent.Cells.GetSubrangeAbsolute(cellRange.FirstRowIndex + (relativeReference.IsFirstRowAbsolute ? 0 : rowDiff), cellRange.FirstColumnIndex + (relativeReference.IsFirstColumnAbsolute ? 0 : colDiff), cellRange.LastRowIndex + (relativeReference.IsLastRowAbsolute ? 0 : rowDiff), cellRange.LastColumnIndex + (relativeReference.IsLastColumnAbsolute ? 0 : colDiff));
    }

    /// <summary>
    /// Two expressions are equal when their references are equal, whatever instance holds them.
    /// </summary>
    private bool EqualsCore(ReferenceExpression other) => object.Equals((object) this.GetReference(), (object) other.GetReference());

    public override bool Equals(object otherObj)
    {
      if (otherObj == null)
        return false;
      if (object.ReferenceEquals((object) this, otherObj))
        return true;
      return otherObj is ReferenceExpression && this.EqualsCore((ReferenceExpression) otherObj);
    }

    /// <summary>
    /// The hash comes only from the reference, so it agrees with Equals.
    /// </summary>
    public override int GetHashCode() => 53 * HashHelper.GetHash<CellBinder>(this.GetReference());
}
