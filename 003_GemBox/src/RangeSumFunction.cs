/// <summary>
/// Sums values whose matching cell meets a criterion. The criterion is turned into a Comparer2,
/// every cell of the test range is checked, and for each match the cell at the same position in the
/// sum range is added if it is a NumberValue. Without a sum range, the tested range is summed
/// itself. Operand problems raise CodedException, and both Evaluate overloads return that as an
/// error value instead of letting it propagate.
/// </summary>
internal sealed class RangeSumFunction : OperatorBase {

	public RangeSumFunction() {}


	public override Expression Evaluate(int row, int column, Expression range, Expression criteria) {
		IGridMatrix rangeMatrix;
		try {
			rangeMatrix = GetMatrix(range);
		} catch (CodedException e) {
			return e.Error();
		}

		return Sum(row, column, criteria, rangeMatrix, rangeMatrix);
	}

	public override Expression Evaluate(int row, int column, Expression range, Expression criteria, Expression sumRange) {
		IGridMatrix rangeMatrix;
		IGridMatrix sumMatrix;
		try {
			rangeMatrix = GetMatrix(range);
			sumMatrix = GetSumMatrix(sumRange, rangeMatrix);
		} catch (CodedException e) {
			return e.Error();
		}

		return Sum(row, column, criteria, rangeMatrix, sumMatrix);
	}

	private static Expression Sum(int row, int column, Expression criteria, IGridMatrix range, IGridMatrix sumRange) {
		var comparer = PairMinimum.awdk(criteria, row, column);

		return new NumberValue(RangeSumFunction.SumMatching(range, comparer, sumRange));
	}

	private static double SumMatching(IGridMatrix range, Comparer2 comparer, IGridMatrix sumRange) {
		var total = 0.0;
		for (int i = 0; i < range.__nc0b8d37c6f2aec5ff772d7c5(); i++) {
			for (int j = 0; j < range.__n8f46ca9a91c880aa6d72f76f(); j++) {
				total += RangeSumFunction.ValueAt(range, comparer, sumRange, i, j);
			}
		}

		return total;
	}

	private static double ValueAt(IGridMatrix range, Comparer2 comparer, IGridMatrix sumRange, int i, int j) {
		Expression item = range.GetColumn(i, j);
		// Cells that fail the criterion add nothing, whatever the sum range holds at that
		// position.
		if (!comparer.__nf24f4c4bdbe4b764b52e7053(item)) {
			return 0.0;
		}

		var number = sumRange.GetColumn(i, j) as NumberValue;
		// Cells in the sum range that are not NumberValue add 0.
		if (number != null) {
			return number.__nc44a2bf926abe932e012c31d();
		}

		return 0.0;
	}

	private static IGridMatrix GetSumMatrix(Expression value, IGridMatrix range) {
		if (value is IGridMatrix matrix) {

			// Takes a block the size of the test range from the sum range's first cell, using the
			// range's two dimensions. A sum range of a different size is therefore read as if it
			// had the test range's shape.
			return matrix.GetSubMatrix(0, range.__nc0b8d37c6f2aec5ff772d7c5() - 1, 0, range.__n8f46ca9a91c880aa6d72f76f() - 1);
		} else if (value is ReferenceValue reference) {

			return reference.__n913e41434b14222df0ea8dbe(0, range.__nc0b8d37c6f2aec5ff772d7c5() - 1, 0, range.__n8f46ca9a91c880aa6d72f76f() - 1) as IGridMatrix;
		}

		// An operand that is neither a matrix nor a reference raises the umv error, which the
		// Evaluate overloads return as their result.
		throw new CodedException(ErrorValue.umv);
	}

	private static IGridMatrix GetMatrix(Expression value) {
		if (value is IGridMatrix matrix) {

			return matrix;
		} else if (value is ReferenceValue reference) {

			// A reference is resolved with bounds 0, 0, 0, 0. If the result is not an IGridMatrix,
			// `as` yields null.
			return reference.__n913e41434b14222df0ea8dbe(0, 0, 0, 0) as IGridMatrix;
		}

		throw new CodedException(ErrorValue.umv);
	}
}
