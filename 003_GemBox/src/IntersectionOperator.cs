/*
 * Formula operator that intersects cell ranges. Each operand is calculated to a range and folded
 * left with IntersectWith. The result is a lazy range, or a reference for callers that need one.
 * The text form joins the operands with single spaces.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.CalculationEngine;

internal sealed class IntersectionOperator : Argument
{
	private readonly IList<Argument> operands;

	public IntersectionOperator(params Argument[] expressions)
	{
		// The passed array itself is kept as the operand list.
		operands = expressions;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override CellValueKind2 GetKind()
	{
		return CellValueKind2.Intersection;
	}

	public IList<Argument> GetOperands()
	{
		return operands;
	}

	internal override void AppendTo(StringBuilder builder, bool isParent, bool areSpacesRequired, DataConverterBase context)
	{
		// A leading space is added only at the top level when spaces are required; nested operands
		// are always written with isParent false.
		if (isParent && areSpacesRequired)
		{
			builder.Append(' ');
		}
		for (int i = 0; i < GetOperands().Count; i++)
		{
			GetOperands()[i].AppendTo(builder, isParent: false, areSpacesRequired, context);
			if (i < GetOperands().Count - 1)
			{
				builder.Append(' ');
			}
		}
	}

	public override object Evaluate(DataConverterBase context)
	{
		if (!(GetOperands()[0].Calculate(context).AsGrid() is LazyCellRange firstRange))
		{
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, StringTable.GetLabel(-535534956));
		}
		CellRange cellRange = firstRange.GetSourceRange();
		foreach (Argument item in GetOperands().Skip(1))
		{
			if (!(item.Calculate(context).AsGrid() is LazyCellRange nextRange))
			{
				throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, StringTable.GetLabel(-535534956));
			}
			cellRange = cellRange.IntersectWith(nextRange.GetSourceRange());
			// Disjoint ranges raise the Null error, while a non-range operand raises the Value
			// error; for example, A1:B2 and C3:D4 give Null.
			if (cellRange == null)
			{
				throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Null, StringTable.GetLabel(-535534912));
			}
		}
		return LazyCellRange.Create(cellRange, (CellEvaluator)context);
	}

	public override object EvaluateToReference(DataConverterBase context)
	{
		context.Reset();
		LazyCellRange range = (LazyCellRange)Evaluate(context);
		return CellReferenceOperand.EvaluateToReference(new CellRangeReference(range.GetSourceRange().Parent.Parent, range.GetSourceRange()), (CellEvaluator)context);
	}

	public override Argument Simplify(DataConverterBase context)
	{
		// No folding is done: the operator is returned unchanged.
		return this;
	}

	public override IEnumerable<Argument> GetChildren()
	{
		return GetOperands();
	}
}
