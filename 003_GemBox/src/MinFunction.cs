/// <summary>
/// Treats a non-empty, even-length argument list as consecutive pairs, runs PairMinimum on each
/// pair with the context's annb() and annc(), and returns the smallest resulting number.
/// </summary>
sealed internal class MinFunction : IImageMixer
{
	#region Construction
	public MinFunction()
	{
	}
	#endregion
	public static IImageMixer Instance = new MinFunction();
	#region Implementation
	public Expression Evaluate(Expression[] fargs, EvalContext cny)
	{
		double num = double.NaN;
		if (fargs.Length == 0 || fargs.Length % 2 > 0)
		{
			return ErrorValue.umv;
		}

		NumberValue min;
		for (int i = 0; i < fargs.Length; i += 2)
		{
			Expression v = fargs[i];
			Expression r = fargs[i+1];
			{
				min = (NumberValue)new PairMinimum().Evaluate(new Expression[] { v, r }, cny.annb(), cny.annc());
			}
			if (double.IsNaN(num))
			{
				num = min.__nc44a2bf926abe932e012c31d();
			}
			else if (min.__nc44a2bf926abe932e012c31d() < num)
			{
				num = min.__nc44a2bf926abe932e012c31d();
			}
		}

		// NaN means nothing has been seen yet; if it is still NaN after the loop, 0 is returned.
		return new NumberValue(double.IsNaN(num) ? 0 : num);
	}
	#endregion
}
