/// <summary>
/// Divides two doubles, raising a coded divide-by-zero error instead of returning infinity or NaN
/// when the divisor is zero.
/// </summary>
internal sealed class SafeDivider : BinaryArithmeticFunction
{
    public SafeDivider() { }

    public override double Compute(double dividend, double divisor)
    {
        if (divisor == 0.0)
            throw new CodedException(ErrorValue.DivideByZero);

        return dividend / divisor;
    }
}
