/*
 * Represents a range expression that joins two operand arguments with a colon. It serializes as
 * start, colon, end. It evaluates by combining the cell ranges that both operands yield into one
 * rectangular range on the first operand's worksheet. BuildCellRange can also fold two single-cell
 * references into one range operand without evaluating anything.
 */
using System.Collections.Generic;
using System.Text;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.CalculationEngine;

internal sealed class RangeOperator : Argument
{
    private readonly Argument firstCell;
    private readonly Argument secondCell;

    public RangeOperator(Argument firstCell, Argument secondCell)
    {
        this.firstCell = firstCell;
        this.secondCell = secondCell;
    }

    public Argument Start()
    {
        return firstCell;
    }

    public Argument End()
    {
        return secondCell;
    }

    public override CellValueKind2 ExpressionConstant
    {
        get { return CellValueKind2.Range; }
    }

    internal override void SerializeFormula(StringBuilder builder, bool firstIsRelative, bool isRelative, DataConverterBase options)
    {
        // Only the start operand receives the caller's firstIsRelative flag; the end operand is
        // always serialized with false.
        this.Start().SerializeFormula(builder, firstIsRelative, isRelative, options);
        builder.Append(':');
        this.End().SerializeFormula(builder, false, isRelative, options);
    }

    public override object Evaluate(DataConverterBase converter)
    {
        return this.EvaluateReference(converter);
    }

    public override CellValueSource EvaluateReference(DataConverterBase converter)
    {
        object firstReference = this.Start().Evaluate(converter);
        object secondReference = this.End().Evaluate(converter);

        LazyCellRange firstRange = firstReference as LazyCellRange;
        if (firstRange != null)
        {
            LazyCellRange secondRange = secondReference as LazyCellRange;
            if (secondRange != null)
            {
                // The result spans from the first range's top-left corner to the second range's
                // bottom-right corner, so A1 and C3 give rows 0 to 2 and columns 0 to 2. The
                // converter must be a CellEvaluator, or the cast throws.
                return LazyCellRange.Create(firstRange.GetSourceRange().Parent.Cells.GetSubrangeAbsolute(firstRange.GetSourceRange().FirstRowIndex, firstRange.GetSourceRange().FirstColumnIndex, secondRange.GetSourceRange().LastRowIndex, secondRange.GetSourceRange().LastColumnIndex), (CellEvaluator)converter);
            }
        }
        // Reached when either operand fails to evaluate to a LazyCellRange, ending evaluation with
        // a Value calculation error.
        throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, StringTable.GetLabel(-535535076));
    }

    public override object ResolveRange(DataConverterBase converter)
    {
        converter.Reset();
        // The cast holds because EvaluateReference either returns a LazyCellRange or throws.
        LazyCellRange range = (LazyCellRange)this.Evaluate(converter);
        return CellReferenceOperand.ResolveRange(new CellRangeReference(range.GetSourceRange().Parent.Parent, range.GetSourceRange()), (CellEvaluator)converter);
    }

    public CellReferenceOperand BuildCellRange()
    {
        CellReferenceOperand firstOperand = this.Start() as CellReferenceOperand;
        CellReferenceOperand secondOperand = this.End() as CellReferenceOperand;
        // Returns null unless both operands are cell references whose token is a
        // CellRangeReference holding a single ExcelCell.
        if (firstOperand == null || secondOperand == null)
        {
            return null;
        }

        CellRangeReference firstReference = firstOperand.GetToken() as CellRangeReference;
        CellRangeReference secondReference = secondOperand.GetToken() as CellRangeReference;
        if (firstReference == null || secondReference == null)
        {
            return null;
        }

        ExcelCell firstExcelCell = firstReference.Value as ExcelCell;
        ExcelCell secondExcelCell = secondReference.Value as ExcelCell;
        if (firstExcelCell == null || secondExcelCell == null)
        {
            return null;
        }

        // File, marking and anchor worksheet come from the first reference; the flags are the
        // first reference's three followed by the second reference's shiftRowsDown and
        // keepFirstColumn.
        return new CellReferenceOperand(new CellRangeReference(firstReference.File, new CellRange(firstExcelCell.Worksheet, firstExcelCell.Row.Index, firstExcelCell.Column.Index, secondExcelCell.Row.Index, secondExcelCell.Column.Index), firstReference.keepFirstRow, firstReference.shiftRowsDown, firstReference.keepFirstColumn, secondReference.shiftRowsDown, secondReference.keepFirstColumn, firstReference.IsMarked(), firstReference.GetAnchorWorksheet()));
    }

    public override Argument Simplify(DataConverterBase converter)
    {
        // Range operators are never reduced; the same instance is returned.
        return this;
    }

    public override IEnumerable<Argument> GetOperands()
    {
        // Operands are yielded in source order, start before end.
        yield return this.Start();
        yield return this.End();
    }
}
