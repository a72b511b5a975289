/*
 * Numeric and range helpers for the spreadsheet calculation engine. They gather argument values,
 * compute factorials, round to a multiple, clone or widen cell ranges, enumerate sources while
 * tolerating errors, and transpose, multiply and invert dense matrices. Inversion is a chain:
 * Invert calls DecomposeLU once to get a packed LU matrix and a row permutation, then calls
 * SolveLU once per identity column. A matrix that is not square, or a zero pivot column that
 * cannot be swapped away, raises a SpreadsheetCalculationException with the Value error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GemBox.Spreadsheet.CalculationEngine;


internal static partial class WorkbookHelpers
{
	/// <summary>
	/// The flag picks the mode: true gives SortMode.Average, false gives SortMode.Sample.
	/// </summary>
	public static IList<double> ComputeValues(IList<Argument> a, DataConverterBase b, bool c)
	{
		return WorkbookHelpers.ComputeValues(a, b, c ? SortMode.Average : SortMode.Sample);
	}


	public static IList<double> ComputeValues(IList<Argument> a, DataConverterBase b, SortMode c)
	{
		List<double> d = new List<double>();

		foreach (Argument f in a)
		{
			// Every argument gets the same list d, in argument order.
			WorkbookHelpers.ComputeValues(f, b, c, d);
		}

		return d;
	}


	public static IList<double> ComputeValues(Argument a, DataConverterBase b, SortMode c)
	{
		List<double> d = new List<double>();

		WorkbookHelpers.ComputeValues(a, b, c, d);

		return d;
	}


	public static Int32 Factorial(Int32 a)
	{
		if (a < 0)
		{
			throw new ArgumentException(StringTable.GetLabel(-535786143), StringTable.GetLabel(-535526676));
		}

		// 0! and 1! both return 1 without entering the loop; for example, 5 runs 1·1·2·3·4·5 =
		// 120.
		if (a < 2)
		{
			return 1;
		}

		Int32 b = 1;

		// Int32 overflows above 12!; checked arithmetic throws instead of wrapping.
		for (Int32 c = 1; c <= a; c++)
		{
			b = checked(b * c);
		}

		return b;
	}


	/// <summary>
	/// When a is not already a multiple of b, c = true gives the multiple above and false the
	/// multiple below (for b &gt; 0). For example, a = 7, b = 5 gives 10 or 5, and a = -7, b = 5
	/// gives -5 or -10.
	/// </summary>
	public static Double RoundToMultiple(Double a, Double b, Boolean c)
	{
		if ((a / b % 1) != 0)
		{
			// The cast truncates toward zero, so negative values land on the multiple above. The
			// sign checks below correct for that: -7/5 = -1.4 → -1 → -5.
			a = (Int32)(a / b) * b;

			if (c)
			{
				if (a < 0 && b > 0)
					return a;

				return a + b;
			}
			else
			{
				if (a < 0 && b > 0)
					return a - b;

				return a;
			}
		}

		return a;
	}


	public static Decimal RoundToMultiple(Decimal a, Decimal b, Boolean c)
	{
		if ((a / b % 1) != 0)
		{
			a = (Int32)(a / b) * b;

			if (c)
			{
				// The Decimal built here is 0.0, which compares equal to zero. Dividing a decimal
				// by a zero b throws DivideByZeroException.
				if (a < (new Decimal(0, 0, 0, false, 1)) && b > (new Decimal(0, 0, 0, false, 1)))
					return a;

				return a + b;
			}
			else
			{
				if (a < (new Decimal(0, 0, 0, false, 1)) && b > (new Decimal(0, 0, 0, false, 1)))
					return a - b;

				return a;
			}
		}

		return a;
	}


	/// <summary>
	/// Returns the range unchanged when no calculation is pending, or when the criterion matches an
	/// empty string or null. Otherwise it returns CloneGrid's copy.
	/// </summary>
	public static LazyCellRange ApplyEvaluationOption(LazyCellRange a, Criterion b, CellEvaluator c)
	{
		if (!c.IsCalculationPending())
		{
			return a;
		}

		if (b.IsMatch(string.Empty, c) || b.IsMatch(null, c))
		{
			return a;
		}

		return a.CloneGrid();
	}


	/// <summary>
	/// Pairs each range with the criterion at the same index.
	/// </summary>
	public static List<LazyCellRange> ApplyEvaluationOption(IList<LazyCellRange> a, IList<Criterion> b, CellEvaluator c)
	{
		List<LazyCellRange> d = new List<LazyCellRange>();

		for (Int32 e = 0; e < a.Count || e < b.Count; e++)
		{
			d.Add(WorkbookHelpers.ApplyEvaluationOption(a[e], b[e], c));
		}

		return d;
	}


	public static IEnumerable<Object> ConvertObjects(IEnumerable<Object> a)
	{
		return WorkbookHelpers.EnumerateSource(a).Select(b => ValueConverter.NormalizeValue(b, false));
	}


	/// <summary>
	/// Turns a SpreadsheetCalculationException or DivideByZeroException from MoveNext or Current
	/// into an element, then keeps enumerating. The value goes through c because C# forbids yield
	/// return inside a try block that has a catch clause.
	/// </summary>
	public static IEnumerable<Object> EnumerateSource(IEnumerable<Object> a)
	{
		using (IEnumerator<Object> b = a.GetEnumerator())
		{
			while (true)
			{
				Object c;

				try
				{
					if (!b.MoveNext())
						break;

					c = b.Current;
				}
				catch (SpreadsheetCalculationException d)
				{
					c = d;
				}
				catch (DivideByZeroException e)
				{
					c = e;
				}

				yield return c;
			}
		}
	}


	public static LazyCellRange ExpandRange(LazyCellRange a, LazyCellRange b, CellEvaluator c)
	{
		return WorkbookHelpers.ExpandRange(a, b.RowCount(), b.ColumnCount(), c);
	}


	/// <summary>
	/// Grows a to at least b rows and c columns, keeping its top-left cell. When a is already that
	/// large, it returns the same object.
	/// </summary>
	public static LazyCellRange ExpandRange(LazyCellRange a, Int32 b, Int32 c, CellEvaluator d)
	{
		if (a.RowCount() < b || a.ColumnCount() < c)
		{
			// For example, rows 0–1 with b = 5 become rows 0 to max(1, 0 + 5 - 1) = 4. A larger
			// existing extent is kept.
			return LazyCellRange.Create(a.GetSourceRange().Parent.Cells.GetSubrangeAbsolute(a.GetSourceRange().FirstRowIndex, a.GetSourceRange().FirstColumnIndex, Math.Max(a.GetSourceRange().LastRowIndex, a.GetSourceRange().FirstRowIndex + b - 1), Math.Max(a.GetSourceRange().LastColumnIndex, a.GetSourceRange().FirstColumnIndex + c - 1)), d);
		}
		else
		{
			return a;
		}
	}


	internal static Double[][] Transpose(Double[][] a)
	{
		Int32 b;

		Int32 c;

		Double[][] d;

		// Transposing given matrix, i.e., transforming rows to columns and vice versa.

		var e = a.Length;
		var f = a[0].Length;

		// The result has one row per column of a[0]; a 2×3 input gives 3×2. Each row is allocated
		// the first time it is touched.
		d = new Double[f][];

		for (c = 0; c < e; c++)
		{
			for (b = 0; b < f; b++)
			{
				if (d[b] == null)
				{
					d[b] = new Double[e];
				}

				d[b][c] = a[c][b];
			}
		}

		return d;
	}


	/// <summary>
	/// Computes b × a, not a × b: the columns of b must equal the rows of a, otherwise it returns
	/// an empty array. A 2×3 b times a 3×4 a gives 2×4.
	/// </summary>
	internal static Double[][] Multiply(Double[][] a, Double[][] b)
	{
		Int32 c;

		Int32 d;

		Int32 e;

		Double f;

		Double[][] g;

		var h = b.Length;
		var i = b[0].Length;

		Int32 j;

		var k = a.Length;
		j = a[0].Length;

		if (i != k)
		{
			return Array.Empty<Double[]>();
		}

		f = 0;

		g = new Double[h][];

		for (c = 0; c < h; c++)
		{
			g[c] = new Double[j];

			for (d = 0; d < j; d++)
			{
				// The sum is reset for each output cell.
				f = 0;
				for (e = 0; e < i; e++)
				{
					f += b[c][e] * a[e][d];
				}

				g[c][d] = f;
			}
		}

		return g;
	}


	/// <summary>
	/// Returns a new matrix, so a is left untouched.
	/// </summary>
	internal static Double[][] Invert(Double[][] a)
	{
		Int32 b, c, d;
		var e = a.Length;

		Double[] f;

		Double[][] g = WorkbookHelpers.CopyMatrix(a);

		Double[][] h;

		Double[] i;
		Int32[] j;
		Int32 k;

		h = WorkbookHelpers.DecomposeLU(a, out j, out k);

		if (h == null)
		{
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, StringTable.GetLabel(-535526681));
		}

		f = new Double[e];

		for (c = 0; c < e; c++)
		{
			for (b = 0; b < e; b++)
			{
				// Builds column c of the identity in the row order of the permutation, so solving
				// against the permuted LU gives column c of the inverse.
				if (c == j[b])
				{
					f[b] = 1;
				}
				else
				{
					f[b] = 0;
				}
			}

			i = WorkbookHelpers.SolveLU(h, f);

			for (d = 0; d < e; d++)
			{
				g[d][c] = i[d];
			}
		}

		return g;
	}


	/// <summary>
	/// Copies each row into a new array, so writes to the copy never reach the input.
	/// </summary>
	private static Double[][] CopyMatrix(Double[][] a)
	{
		// Copying matrices to prevent calculation errors.

		Double[][] b = new Double[a.Length][];

		for (var c = 0; c < a.Length; c++)
		{
			b[c] = new Double[a[0].Length];

			for (var d = 0; d < a[c].Length; d++)
			{
				b[c][d] = a[c][d];
			}
		}

		return b;
	}


	/// <summary>
	/// Doolittle decomposition with partial pivoting. L's multipliers sit below the diagonal (its
	/// unit diagonal is implicit) and U sits on and above it. b records the row order, and c starts
	/// at +1 and flips sign on every row swap.
	/// </summary>
	private static Double[][] DecomposeLU(Double[][] a, out Int32[] b, out Int32 c)
	{
		var t = a.Length;
		Int32 d;
		Double[][] e;
		Int32 f, g, h, i, j, k, l, m;
		Double n;
		var o = a[0].Length;

		if (t != o)
		{
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, StringTable.GetLabel(-535526681));
		}

		f = t;
		e = WorkbookHelpers.CopyMatrix(a);
		b = new Int32[f];
		for (k = 0; k < f; k++)
		{
			b[k] = k;
		}

		c = 1;

		for (d = 0; d < f - 1; d++)
		{
			// Picks the row with the largest absolute value in column d at or below the diagonal.
			n = Math.Abs(e[d][d]);

			g = d;

			for (h = d + 1; h < f; h++)
			{
				if (Math.Abs(e[h][d]) > n)
				{
					n = Math.Abs(e[h][d]);
					g = h;
				}
			}

			if (g != d)
			{
				Double[] p = e[g];
				e[g] = e[d];
				e[d] = p;
				Int32 q = b[g];
				b[g] = b[d];
				b[d] = q;
				c = -c;
			}

			// A zero pivot that remains after the search means the whole column below is zero, so
			// the throw below is reached.
			if (e[d][d] == 0)
			{
				i = -1;
				for (l = d + 1; l < f; l++)
				{
					if (e[l][d] != 0)
					{
						i = l;
					}
				}

				if (i == -1)
				{
					throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, StringTable.GetLabel(-535526681));
				}

				Double[] r = e[i];
				e[i] = e[d];
				e[d] = r;
				Int32 s = b[i];
				b[i] = b[d];
				b[d] = s;
				c = -c;
			}

			for (j = d + 1; j < f; j++)
			{
				// Stores the multiplier in place of the eliminated entry and then updates the rest
				// of the row.
				e[j][d] /= e[d][d];

				for (m = d + 1; m < f; m++)
				{
					e[j][m] -= e[j][d] * e[d][m];
				}
			}
		}

		return e;
	}


	/// <summary>
	/// Works on a copy of b. Forward substitution uses the unit-diagonal L, so it needs no
	/// division; back substitution divides by U's diagonal.
	/// </summary>
	private static Double[] SolveLU(Double[][] a, Double[] b)
	{
		Int32 d;

		Double[] c;

		var e = a.Length;

		c = new Double[e];

		b.CopyTo(c, 0);

		Int32 f, g, h;
		for (f = 1; f < e; f++)
		{
			var i = c[f];
			for (g = 0; g < f; g++)
			{
				i -= a[f][g] * c[g];
			}

			c[f] = i;
		}

		c[e - 1] /= a[e - 1][e - 1];

		for (d = e - 2; d >= 0; d--)
		{
			var j = c[d];
			for (h = d + 1; h < e; h++)
			{
				j -= a[d][h] * c[h];
			}

			c[d] = j / a[d][d];
		}

		return c;
	}

}
