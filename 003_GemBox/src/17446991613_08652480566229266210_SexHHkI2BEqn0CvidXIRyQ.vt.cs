/*
 * Returns the smallest range covering both operands. ToMatrix turns each operand into an
 * IGridMatrix, resolving a ReferenceValue through a zero-offset sub-range. An ErrorValue is thrown
 * as a CodedException, which Evaluate returns as its result; other operand types raise
 * ArgumentException, which is not caught here.
 */
using System;

internal sealed class RangeHullFunction : FormulaFunctionBase
{
	private RangeHullFunction()
	{
	}

	public static CalcFunctionBase Instance = new RangeHullFunction();

	/// <summary>
	/// Called from the <c>Evaluator</c> to evaluate this function.
	/// </summary>
	/// <returns>The function evaluation result.</returns>
	public override Expression Evaluate(int row, int column, Expression left, Expression right)
	{
		try
		{
			IGridMatrix first = ToMatrix(left);
			IGridMatrix second = ToMatrix(right);
			return CombineRanges(first, second);
		}
		catch (CodedException ex)
		{
			return ex.Error();
		}
	}

	private static IGridMatrix CombineRanges(IGridMatrix offsetDataList, IGridMatrix rangeDataList)
	{
		// GetRowCount and GetSheetCount act as the first row and column, and GetColumnCount and
		// GetCellCount as the last. The offsets are passed relative to the first matrix's start;
		// for example, rows 2–5 and 4–9 give 2–9, requested as 0–7.
		int rowStart = offsetDataList.GetRowCount();
		int columnStart = offsetDataList.GetSheetCount();
		int firstRow = System.Math.Min(rowStart, rangeDataList.GetRowCount());
		int lastRow = System.Math.Max(offsetDataList.GetColumnCount(), rangeDataList.GetColumnCount());
		int firstColumn = System.Math.Min(columnStart, rangeDataList.GetSheetCount());
		int lastColumn = System.Math.Max(offsetDataList.GetCellCount(), rangeDataList.GetCellCount());
		return offsetDataList.GetSubMatrix(firstRow - rowStart, lastRow - rowStart, firstColumn - columnStart, lastColumn - columnStart);
	}

	private static IGridMatrix ToMatrix(Expression value)
	{
		if (value is IGridMatrix)
		{
			return (IGridMatrix)value;
		}
		if (value is ReferenceValue)
		{
			return ((ReferenceValue)value).__n913e41434b14222df0ea8dbe(0, 0, 0, 0);
		}
		if (value is ErrorValue)
		{
			throw new CodedException((ErrorValue)value);
		}
		throw new ArgumentException(StringTable.GetLabel(-535697876) + value.GetType().Name + StringTable.GetLabel(-535621368));
	}
}
