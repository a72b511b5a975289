/*
 * Maps a number to its arctangent in radians using Math.Atan.
 */
using System;

internal sealed class ArcTangentFunction : MathFunctionBase
{
    public ArcTangentFunction()
    {
    }

    public override double Evaluate(double number)
    {
        return Math.Atan(number);
    }
}
