/*
 * Resolves a function argument for a given cell position to a single value or an error.
 */
using System.Runtime.CompilerServices;

#pragma warning disable 612, 618
internal abstract class ReferenceResolverBase : IFunctionNode, jro
{
	public abstract jro Apply(jro[] arguments, int rowIndex, short columnIndex);
	[SpecialName]
	public abstract int GetArgumentCount();
	/// <summary>
	/// A grid operand yields unb when IsCellSet is true. It resolves only when the row or column
	/// check for this position passes, after calling __n17a28318c0858191f221a22d. Any other grid
	/// yields umx.
	/// </summary>
	protected Expression ResolveOperand(jro operand, int rowIndex, short columnIndex)
	{
		Expression result;
		if (operand is IGridMatrix grid)
		{
			if (grid.IsCellSet(rowIndex, columnIndex))
				result = ErrorValue.unb;
			else if (grid.__n42fb9d3c48a6a0036702db9f())
			{
				if (grid.IsRowSet(columnIndex))
				{
					((IRange)grid).__n17a28318c0858191f221a22d(grid.GetRowCount(), columnIndex);
					result = ResolveValue(operand);
				}
				else
					result = ErrorValue.umx;
			}
			else if (grid.__n285b0ee5959b374bb3e080cf())
			{
				if (grid.IsColumnSet(rowIndex))
				{
					((IRange)grid).__n17a28318c0858191f221a22d(rowIndex, grid.GetSheetCount());
					result = ResolveValue(operand);
				}
				else
					result = ErrorValue.umx;
			}
			else
				result = ErrorValue.umx;
		}
		else
			result = ResolveValue(operand);
		return result;
	}
	/// <summary>
	/// Named values and blanks pass through unchanged. A ReferenceValue yields its first element
	/// only when that element is named or blank. Everything else yields umx.
	/// </summary>
	private Expression ResolveValue(jro value)
	{
		Expression result;
		if (value is IHasName named)
			result = named;
		else if (value is ReferenceValue reference)
		{
			Expression first = reference.__n6275e2267f48dc208c95dea9(0);
			if (first is IHasName || first is BlankCellValue)
				result = first;
			else
				result = ErrorValue.umx;
		}
		else if (value is BlankCellValue blank)
			result = blank;
		else
			result = ErrorValue.umx;
		return result;
	}
}
#pragma warning restore 612, 618
