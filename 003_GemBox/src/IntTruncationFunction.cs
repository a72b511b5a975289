/// <summary>
/// Truncates the input toward zero with an int cast, then returns ComputeForInteger of that
/// integer.
/// </summary>
sealed class IntTruncationFunction : MathFunctionBase
{
    public IntTruncationFunction()
    {
    }
    public override double Evaluate(double value)
    {
        return MathFunctions.ComputeForInteger((int)value);
    }
}
