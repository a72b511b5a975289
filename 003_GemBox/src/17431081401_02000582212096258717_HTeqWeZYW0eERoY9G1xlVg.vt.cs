using System;
using System.Diagnostics;
using System.Text;

/// <summary>
/// Returns a range moved by row and column offsets, with an optional size, relative to a reference
/// or matrix.
/// </summary>
internal sealed class OffsetFunction : CalcFunctionBase
{
	/// <summary>
	/// Initializes a new instance of the <c>Offset</c> class.
	/// </summary>
	public OffsetFunction()
	{
	}

	/// <summary>
	/// Called from the <c>Evaluator</c> to evaluate this function.
	/// </summary>
	/// <param name="args">The function arguments.</param>
	/// <param name="row">The function expression row.</param>
	/// <param name="column">The function expression column.</param>
	/// <returns>The function evaluation result.</returns>
	public Expression Evaluate(Expression[] args, int row, int column)
	{
		Expression result;
		// Three to five arguments are accepted; any other count gives the value error.
		if (args.Length < 3 || args.Length > 5)
		{
			result = ErrorValue.umv;
		}
		else
		{
			ReferenceInfo reference;
			int height;
			int width;
			try
			{
				reference = GetReference(args[0]);
				int rowOffset = ToInt(args[1], row, column);
				int columnOffset = ToInt(args[2], row, column);
				height = reference.GetColumnCount();
				width = reference.GetRowCount();
				switch (args.Length)
				{
				case 4:
					height = ToInt(args[3], row, column);
					break;
				case 5:
					width = ToInt(args[4], row, column);
					goto case 4;
				}
				// A size of zero gives this error before any span is built, because IndexSpan
				// rejects a zero length.
				if (height == 0 || width == 0)
				{
					return ErrorValue.umw;
				}
				IndexSpan rows = new IndexSpan(rowOffset, height);
				IndexSpan columns = new IndexSpan(columnOffset, width);
				return GetOffsetRange(reference, rows, columns);
			}
			catch (CodedException ex)
			{
				return ex.Error();
			}
			catch (EvaluationError2 error)
			{
				return error.GetError();
			}
		}
		return result;
	}

	private static IGridMatrix GetOffsetRange(ReferenceInfo reference, IndexSpan rows, IndexSpan columns)
	{
		// Negative lengths are normalized here and the span is moved by the reference start, so
		// the bounds check sees absolute positions.
		IndexSpan absoluteRows = rows.Offset(reference.GetRowStart());
		IndexSpan absoluteColumns = columns.Offset(reference.GetColumnStart());
		// Absolute rows must lie within 0 to 65535, and columns within 0 to 255.
		if (absoluteRows.IsOutOfBounds(0, 65535))
		{
			throw new CodedException(ErrorValue.umw);
		}
		if (absoluteColumns.IsOutOfBounds(0, 255))
		{
			throw new CodedException(ErrorValue.umw);
		}
		return reference.Resolve((ushort)absoluteRows.GetFirstIndex() - reference.GetRowStart(), (ushort)absoluteRows.GetLastIndex() - reference.GetRowStart(),
			(ushort)absoluteColumns.GetFirstIndex() - reference.GetColumnStart(), (ushort)absoluteColumns.GetLastIndex() - reference.GetColumnStart());
	}

	private static ReferenceInfo GetReference(Expression value)
	{
		if (value is ReferenceValue)
		{
			return new ReferenceInfo((ReferenceValue)value);
		}
		if (value is IGridMatrix)
		{
			return new ReferenceInfo((IGridMatrix)value);
		}
		// An error passed as the reference is handed back unchanged; any other value type gives
		// the value error.
		if (value is ErrorValue)
		{
			throw new EvaluationError2((ErrorValue)value);
		}
		throw new EvaluationError2(ErrorValue.umv);
	}

	/// <summary>
	/// Evaluates argument into 32-bit signed integer.
	/// </summary>
	public static int ToInt(Expression value, int row, int column)
	{
		return FloorToInt(ToDouble(value, row, column));
	}

	/// <summary>
	/// Returns an integral value that results from performing an arithmetical floor operation on specified number.
	/// </summary>
	/// <param name="value">The double-precision floating-point number.</param>
	/// <returns>The largest integral value that is equal or less than specified number.</returns>
	public static int FloorToInt(double value)
	{
		// Floor rounds toward negative infinity, so -1.5 becomes -2. Values outside the int range
		// are not clamped here.
		return (int)System.Math.Floor(value);
	}

	/// <summary>
	/// Evaluates argument into double-precision floating-point number.
	/// </summary>
	private static double ToDouble(Expression value, int row, int column)
	{
		Expression evaluated = ValueConverter3.acfb(value, row, column);
		if (evaluated is FloatValue)
		{
			return ((FloatValue)evaluated).__nc44a2bf926abe932e012c31d();
		}
		// Text is parsed as a number, and text that does not parse gives the value error.
		if (evaluated is StringPtg)
		{
			double num = ValueConverter3.acfh(((StringPtg)evaluated).GetName());
			if (double.IsNaN(num))
			{
				throw new EvaluationError2(ErrorValue.umv);
			}
			return num;
		}
		// Booleans count as 1 for true and 0 for false.
		if (evaluated is BooleanOperand)
		{
			if (((BooleanOperand)evaluated).GetValue())
			{
				return 1.0;
			}
			return 0.0;
		}
		throw new Exception(StringTable.GetLabel(-535692857) + evaluated.GetType().Name + StringTable.GetLabel(-535621368));
	}

	/// <summary>
	/// Represents a reference range.
	/// </summary>
	internal sealed class IndexSpan
	{
		private int start;

		private int length;

		/// <summary>
		/// Initializes a new instance of the <c>IndexSpan</c> class.
		/// </summary>
		public IndexSpan(int a, int b)
		{
			// A zero length is rejected because it has no last index.
			if (b == 0)
			{
				throw new ArgumentException(StringTable.GetLabel(-535693178));
			}
			start = a;
			length = b;
		}

		/// <summary>
		/// Gets the first position of the span.
		/// </summary>
		public short GetFirstIndex()
		{
			return (short)start;
		}

		/// <summary>
		/// Gets the last position of the span.
		/// </summary>
		public short GetLastIndex()
		{
			// The last index is inclusive; start 3 with length 2 gives 4. The result is truncated
			// to short.
			return (short)(start + length - 1);
		}

		/// <summary>
		/// Moves the span by the specified amount and normalizes a negative length.
		/// </summary>
		public IndexSpan Offset(int a)
		{
			// For a positive length, a zero offset returns the same instance rather than a copy.
			if (length > 0)
			{
				if (a == 0)
				{
					return this;
				}
				return new IndexSpan(a + start, length);
			}
			// A negative length is turned into a positive span that ends at the original start.
			// For example, start 5 with length -3 and an offset of 0 gives start 3 and length 3,
			// which covers 3 to 5.
			return new IndexSpan(a + start + length + 1, -length);
		}

		/// <summary>
		/// Determines whether the span lies outside the specified bounds.
		/// </summary>
		public bool IsOutOfBounds(int a, int b)
		{
			// Both bounds are inclusive.
			if (start < a)
			{
				return true;
			}
			if (start + length - 1 > b)
			{
				return true;
			}
			return false;
		}

		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder(64);
			stringBuilder.Append(GetType().Name).Append(StringTable.GetLabel(-535622967));
			stringBuilder.Append(start).Append(StringTable.GetLabel(-535694787)).Append(GetLastIndex());
			stringBuilder.Append(']');
			return stringBuilder.ToString();
		}
	}

	[Serializable]
	private sealed class EvaluationError2 : Exception
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ErrorValue error;

		public EvaluationError2(ErrorValue error)
		{
			this.error = error;
		}

		public ErrorValue GetError()
		{
			return error;
		}
	}

	private sealed class ReferenceInfo
	{
		private int rowStart;

		private int columnStart;

		private int rowCount;

		private int columnCount;

		private ReferenceValue reference;

		private IGridMatrix matrix;

		public ReferenceInfo(ReferenceValue reference)
		{
			this.reference = reference;
			matrix = null;
			rowStart = reference.__n34874a61047b97c060fc4a82();
			columnStart = reference.__n529e264917d55fefea695aaa();
			columnCount = 1;
			rowCount = 1;
		}

		public ReferenceInfo(IGridMatrix matrix)
		{
			reference = null;
			this.matrix = matrix;
			// For a matrix, the first-row and first-column getters are read, and the counts are
			// derived inclusively as last - first + 1.
			rowStart = matrix.GetRowCount();
			columnStart = matrix.GetSheetCount();
			columnCount = matrix.GetColumnCount() - matrix.GetRowCount() + 1;
			rowCount = matrix.GetCellCount() - matrix.GetSheetCount() + 1;
		}

		public int GetRowCount()
		{
			return rowCount;
		}

		public int GetColumnCount()
		{
			return columnCount;
		}

		public int GetRowStart()
		{
			return rowStart;
		}

		public int GetColumnStart()
		{
			return columnStart;
		}

		public IGridMatrix Resolve(int firstRow, int lastRow, int firstColumn, int lastColumn)
		{
			// Resolves through whichever source was supplied; exactly one of the two sources is
			// set.
			if (reference == null)
			{
				return matrix.GetSubMatrix(firstRow, lastRow, firstColumn, lastColumn);
			}
			return reference.__n913e41434b14222df0ea8dbe(firstRow, lastRow, firstColumn, lastColumn);
		}
	}
}
