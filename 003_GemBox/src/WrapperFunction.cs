/// <summary>
/// Forwards evaluation of an array of numbers to the wrapped function, but always reports itself as
/// not volatile.
/// </summary>
internal sealed class WrapperFunction : ArrayFunctionBase
{
	private ArrayFunctionBase inner;

	public WrapperFunction(ArrayFunctionBase inner)
	{
		this.inner = inner;
	}

	public override bool IsVolatile()
	{
		return false;
	}

	protected internal override double Evaluate(double[] values)
	{
		return inner.Evaluate(values);
	}
}
