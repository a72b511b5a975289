/*
 * Tests whether the integer part of a value is even or odd; Even and Odd share one implementation
 * and differ only in the parity they compare against.
 */
using System;

internal sealed class ParityFunction : IImageMixer
{
    private int parity;

    private ParityFunction(int fParity)
    {
        this.parity = fParity;
    }

    public static readonly IImageMixer Even = new ParityFunction(0);
    public static readonly IImageMixer Odd = new ParityFunction(1);

    public Expression Evaluate(Expression[] operands, EvalContext srcCell)
    {
        // Exactly one operand is required; any other count returns ErrorValue.umv instead of
        // throwing.
        if (operands.Length != 1)
        {
            return ErrorValue.umv;
        }

        try
        {
            int result = GetParity(operands[0], srcCell.annb(), srcCell.annc());
            return BooleanOperand.FromBool(result == this.parity);
        }
        catch (CodedException e)
        {
            // Conversion failures raised as CodedException come back as their error value.
            return e.Error();
        }
    }

    private static int GetParity(Expression eval, int srcRowAbsoluteIndex, int srcColAbsoluteIndex)
    {
        double d = ValueConverter3.acfg(ValueConverter3.acfb(eval, srcRowAbsoluteIndex, srcColAbsoluteIndex));
        // The sign is dropped before flooring, so negatives round toward zero: -3.7 becomes 3,
        // whose low bit is 1, so Odd yields true.
        if (d < 0.0)
        {
            d = -d;
        }
        return (int)((long)Math.Floor(d) & 1L);
    }
}
