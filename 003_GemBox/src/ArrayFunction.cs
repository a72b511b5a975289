/// <summary>
/// Evaluates an array of doubles by handing it unchanged to MathFunctions2.Compute.
/// </summary>
internal sealed class ArrayFunction : ArrayFunctionBase
{
    public ArrayFunction()
    {
    }

    protected internal override double Evaluate(double[] arg)
    {
        return MathFunctions2.Compute(arg);
    }
}
