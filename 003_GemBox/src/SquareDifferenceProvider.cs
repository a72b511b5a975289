/// <summary>
/// Supplies one shared binary function, computing x * x - y * y, as the combiner of this vector
/// operation; for example, Apply(3, 2) gives 5.
/// </summary>
internal sealed class SquareDifferenceProvider : BinaryVectorOperation
{
	private static BinaryFunction combiner = new SquareDifferenceFunction();

	public override BinaryFunction GetCombiner()
	{
		return combiner;
	}

	internal sealed class SquareDifferenceFunction : BinaryFunction
	{
		public double Apply(double x, double y)
		{
			return x * x - y * y;
		}
	}
}
