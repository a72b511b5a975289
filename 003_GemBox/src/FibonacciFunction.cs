/*
 * Spreadsheet function of one argument. The argument is converted to an integer; it becomes a
 * value error if conversion fails and a number error if it is negative. Otherwise it is passed to
 * GetFibonacci, and the big-number result is returned as a double.
 */
using System.Collections.Generic;

internal sealed class FibonacciFunction : FunctionBase2, IImageMixer
{
	public FibonacciFunction()
	{
	}

	public static IImageMixer Instance = new FibonacciFunction();

	private static Dictionary<int, BigNumber> cache = new Dictionary<int, BigNumber>();

	public override Expression Evaluate(int row, int column, Expression argument)
	{
		int number;
		try
		{
			number = ValueConverter3.ToInt32(argument);
		}
		catch (CodedException)
		{
			return ErrorValue.Value;
		}
		if (number < 0)
		{
			return ErrorValue.Num;
		}
		return new NumberValue((double)GetFibonacci(number).ToInt64());
	}

	/// <summary>
	/// Sums k over n, n-2, n-4 and so on down to 1 or 2, reusing the static cache shared by all
	/// calls. It steps down by 2 to the nearest cached entry of the same parity, then climbs back,
	/// adding and caching each k. For n = 4 with an empty cache, start falls to 0; k = 2 then gives
	/// 2 and k = 4 gives 6. New keys lie strictly between the cached start and the uncached n, so
	/// Add never meets a duplicate.
	/// </summary>
	public static BigNumber GetFibonacci(int n)
	{
		if (n == 0 || n < 0)
		{
			return BigNumber.Zero;
		}
		if (cache.ContainsKey(n))
		{
			return cache[n];
		}
		int start = n;
		while (start > 0 && !cache.ContainsKey(start))
		{
			start -= 2;
		}
		BigNumber result = start > 0 ? cache[start] : BigNumber.Zero;
		for (int k = start; k < n; )
		{
			k += 2;
			result = BigNumber.FromInt64(k).Add(result);
			cache.Add(k, result);
		}
		return result;
	}

	public Expression Evaluate(Expression[] arguments, EvalContext context)
	{
		if (arguments.Length != 1)
		{
			return ErrorValue.Value;
		}
		return Evaluate(context.GetRow(), context.GetColumn(), arguments[0]);
	}
}
