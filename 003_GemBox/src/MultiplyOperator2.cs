/*
 * Binary arithmetic function whose Compute returns the product of its two operands.
 */
using System.Runtime.Versioning;

#nullable enable

internal sealed class MultiplyOperator2 : BinaryArithmeticFunction
{
	public MultiplyOperator2()
	{
	}

	public override double Compute(double left, double right)
	{
		return left * right;
	}
}
