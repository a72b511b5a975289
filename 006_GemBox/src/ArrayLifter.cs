/*
 * Applies a function cell by cell across operand grids, stretching single-row or single-column
 * grids, and defers each cell's evaluation. The one- and two-operand overloads wrap their function
 * for the list overload, which returns either an unwrapped 1×1 result or an ObjectMatrix.
 */
using System;
using System.Collections.Generic;
using System.Linq;

#nullable enable

internal sealed class ArrayLifter
{

	public static CompiledNode Lift(
		CompiledNode operand,
		Func<DataValue, object> function
	) =>
		Lift(new[] { operand }, values => function(values[0]));

	public static CompiledNode Lift(
		CompiledNode left,
		CompiledNode right,
		Func<DataValue, DataValue, object> function
	) =>
		Lift(new[] { left, right }, values => function(values[0], values[1]));

	public static CompiledNode Lift(
		IList<CompiledNode> operands,
		Func<IList<DataValue>, object> function
	) {

		var grids = operands.Select(operand => operand.__ne20b26a9638b80dafcee40ac()).ToList();
		// The result takes the largest size of each dimension over all operands, so a 3×1 and a
		// 1×4 operand give 3×4.
		var cells = new object[
			grids.Max(grid => grid.GetRowCount()),
			grids.Max(grid => grid.__n0acad58483633e3f2b2f8a57())
		];

		for (var row = 0; row < cells.GetLength(0); row++)
		{
			for (var column = 0; column < cells.GetLength(1); column++)
			{
				// Each cell gets a new list, so its deferred lambda captures only that cell's
				// values.
				var values = new List<DataValue>();

				foreach (var grid in grids)
				{
					var gridRow = MapIndex(row, grid.GetRowCount());
					var gridColumn = MapIndex(column, grid.__n0acad58483633e3f2b2f8a57());

					if (!gridRow.HasValue || !gridColumn.HasValue)
						values.Add(new DeferredValue(() => throw new TextWriterException()));
					else
						values.Add(grid.GetCellNode(gridRow.Value, gridColumn.Value));
				}

				cells[row, column] = new DeferredValue(() => function(values));
			}
		}

		if (TryGetSingle(cells, out var single))
			return single!;

		return new ObjectMatrix(cells);

	}

	private static bool TryGetSingle(
		object[,] cells,
		out CompiledNode? node
	) {

		node = null;

		if (cells.GetLength(0) != 1 || cells.GetLength(1) != 1)
			return false;

		if (cells[0, 0] is CompiledNode compiled)
		{
			node = compiled;
			return true;
		}

		if (cells[0, 0] is IValueProvider2 provider)
		{
			// Any exception from the provider is swallowed, and Lift then returns the grid as a
			// matrix.
			try
			{
				if (provider.__n7f35e8794a033acd99e1836d() is CompiledNode value)
				{
					node = value;
					return true;
				}
			}
			catch
			{
			}
		}

		return false;

	}

	/// <summary>
	/// An index inside the range is kept, and a size-1 dimension maps every index to 0. Anything
	/// else gives null, which becomes a value that throws TextWriterException when read.
	/// </summary>
	private static int? MapIndex(
		int index,
		int count
	) {

		if (index < count)
			return index;

		if (count == 1)
			return 0;

		return null;

	}

}
