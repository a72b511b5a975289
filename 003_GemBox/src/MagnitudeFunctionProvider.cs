/// <summary>
/// Hands out one shared static combiner that maps a pair (x, y) to x*x + y*y, the squared magnitude
/// with no square root: (3, 4) gives 25.
/// </summary>
internal sealed class MagnitudeFunctionProvider : BinaryVectorOperation
{
	public MagnitudeFunctionProvider()
	{
	}

	public override BinaryFunction GetCombiner()
	{
		return MagnitudeFunctionProvider.combiner;
	}

	private static BinaryFunction combiner = new MagnitudeFunctionProvider.SquaredMagnitudeFunction();

	internal sealed class SquaredMagnitudeFunction : BinaryFunction
	{
		public SquaredMagnitudeFunction()
		{
		}

		public double Evaluate(double x, double y)
		{
			return x * x + y * y;
		}
	}
}
