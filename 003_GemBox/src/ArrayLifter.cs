/*
 * Applies a function cell by cell across one or more cell value sources and stretches them to a
 * common size. The one- and two-source overloads wrap their function and forward to the list
 * overload. That overload turns each source into a matrix, sizes the result to the largest row and
 * column counts, and stores in each cell a LazyValue that calls the function only when read. A 1x1
 * result is unwrapped when TryGetSingle allows; any other grid becomes an ArrayResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class ArrayLifter
{
	public static CellValueSource Lift(CellValueSource source, Func<Argument, object> function)
	{
		return Lift(new CellValueSource[] { source }, arguments => function(arguments[0]));
	}

	public static CellValueSource Lift(CellValueSource first, CellValueSource second, Func<Argument, Argument, object> function)
	{
		return Lift(new CellValueSource[] { first, second }, arguments => function(arguments[0], arguments[1]));
	}

	public static CellValueSource Lift(IList<CellValueSource> sources, Func<IList<Argument>, object> function)
	{
		List<IMatrixView> matrices = sources.Select(source => source.ToMatrix()).ToList();
		// Example: a 3x1 source and a 1x4 source give a 3x4 result. Max throws
		// InvalidOperationException when the source list is empty.
		var results = new object[matrices.Max(matrix => matrix.RowCount()), matrices.Max(matrix => matrix.ColumnCount())];

		for (int row = 0; row < results.GetLength(0); row++)
		{
			for (int column = 0; column < results.GetLength(1); column++)
			{
				var arguments = new List<Argument>();
				foreach (IMatrixView matrix in matrices)
				{
					int? rowIndex = MapIndex(row, matrix.RowCount());
					int? columnIndex = MapIndex(column, matrix.ColumnCount());

					Argument argument;
					// A source too small for this cell gets an argument that throws
					// DeferredException only if the function actually reads it.
					if (!rowIndex.HasValue || !columnIndex.HasValue)
						argument = new LazyValue(() => throw new DeferredException());
					else
						argument = matrix.GetItem(rowIndex.Value, columnIndex.Value);

					arguments.Add(argument);
				}

				// arguments is a new list for each cell, so each lambda captures only its own
				// cell's arguments.
				results[row, column] = new LazyValue(() => function(arguments));
			}
		}

		if (TryGetSingle(results, out CellValueSource single))
			return single;

		return new ArrayResult(results);
	}

	/// <summary>
	/// Only a 1x1 grid qualifies. An IDeferredResult is evaluated here, and any exception it throws
	/// just yields false.
	/// </summary>
	private static bool TryGetSingle(object[,] values, out CellValueSource result)
	{
		result = null;
		if (values.GetLength(0) != 1 || values.GetLength(1) != 1)
			return false;

		if (values[0, 0] is CellValueSource source)
		{
			result = source;
			return true;
		}

		if (values[0, 0] is IDeferredResult deferred)
		{
			try
			{
				if (deferred.GetValue() is CellValueSource value)
				{
					result = value;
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
	/// Example with index 2: count 3 gives 2, count 1 gives 0 so a single row or column repeats,
	/// and count 2 gives null.
	/// </summary>
	private static int? MapIndex(int index, int count)
	{
		if (index < count)
			return index;

		if (count == 1)
			return 0;

		return null;
	}
}
