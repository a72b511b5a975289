/// <summary>
/// Counts matching values across 1 to 30 arguments, adding what ValueEvaluator.bwgf reports for
/// each argument under the instance's filter. The public constructor uses the number-or-blank
/// filter, while Create uses a filter that treats single values the same way but, for range cells,
/// accepts those where the range's check returns false.
/// </summary>
internal sealed class CountFunction : CalcFunctionBase
{
	private Comparer2 filter;

	public CountFunction()
	{
		filter = numberOrBlankFilter;
	}

	private CountFunction(Comparer2 rawValuesValidator)
	{
		filter = rawValuesValidator;
	}

	/// <summary>
	/// Static initializers run before any instance is built, so the public constructor reads this
	/// field as already set.
	/// </summary>
	private static Comparer2 numberOrBlankFilter = new NumberOrBlankFilter();

	private static Comparer2 negatedFilter = new NegatedFilter();

	/// <summary>
	/// Called from the <c>Evaluator</c> to evaluate this function.
	/// </summary>
	/// <param name="args">The function arguments.</param>
	/// <param name="row">The function expression row.</param>
	/// <param name="column">The function expression column.</param>
	/// <returns>The function evaluation result.</returns>
	public Expression Evaluate(Expression[] args, int row, int column)
	{
		int count = args.Length;
		// Fewer than one or more than 30 arguments return umv before any argument is evaluated.
		if (count < 1)
		{
			return ErrorValue.umv;
		}
		if (count > 30)
		{
			return ErrorValue.umv;
		}
		int total = 0;
		for (int i = 0; i < count; i++)
		{
			total += ValueEvaluator.bwgf(args[i], filter);
		}
		return new NumberValue((double)total);
	}

	public static CountFunction Create()
	{
		return new CountFunction(negatedFilter);
	}

	private sealed class NegatedFilter : ICellRangeFilter, Comparer2
	{
		public NegatedFilter()
		{
		}

		public bool __nf24f4c4bdbe4b764b52e7053(Expression value)
		{
			return numberOrBlankFilter.__nf24f4c4bdbe4b764b52e7053(value);
		}

		public bool __nf24f4c4bdbe4b764b52e7053(IRange range, int row, int column)
		{
			return !range.__n06e26b84b64a26cb4a3118c2(row, column);
		}
	}

	private sealed class NumberOrBlankFilter : Comparer2
	{
		public NumberOrBlankFilter()
		{
		}

		public bool __nf24f4c4bdbe4b764b52e7053(Expression value)
		{
			if (value is NumberValue)
			{
				return true;
			}
			// Matched by reference against the shared BlankValue.cgbg instance.
			if (ReferenceEquals(value, BlankValue.cgbg))
			{
				return true;
			}
			return false;
		}
	}
}
