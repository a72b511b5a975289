/// <summary>
/// Negate evaluates argument k of numArgs, converts it to a number and returns its negation. Any
/// CodedException is turned into that exception's error value.
/// </summary>
sealed class NegateOperator : FunctionBase2
{
    private NegateOperator() { }
    public static CalcFunctionBase Instance = new NegateOperator();

    public override Expression Negate(int numArgs, int k, Expression prob)
    {
        double probabilityCumulative;
        try
        {
            probabilityCumulative = ValueConverter3.ToNumber(ValueConverter3.EvaluateArgument(prob, numArgs, k));
        }
        catch (CodedException e)
        {
            return e.Error();
        }

        // The comparison also catches -0.0, since it equals 0, so the result is never a negative
        // zero.
        if (probabilityCumulative == 0)
            return NumberValue.Zero;

        return new NumberValue(-probabilityCumulative);
    }
}
