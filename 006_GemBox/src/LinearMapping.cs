/*
 * Maps a value from an input interval to an output interval along a straight line fixed at
 * construction: Map returns outputStart + (value - inputStart) * slope.
 */
using System.Diagnostics;

internal readonly struct LinearMapping
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly double inputStart;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly double inputEnd;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly double outputStart;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly double outputEnd;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly double slope;

    public LinearMapping(Background input, Background output)
    {
        inputStart = input.GetStart();
        inputEnd = input.GetEnd();

        outputStart = output.GetStart();
        outputEnd = output.GetEnd();

        // A zero-width input interval gives slope 0, so every value maps to outputStart instead of
        // dividing by zero.
        if (input.GetStart() == input.GetEnd())
        {
            slope = 0d;
        }
        else
        {
            // For example, input 0..10 and output 100..200 give slope 10, so Map(5) is 150; values
            // outside the input range extrapolate rather than clamp.
            slope = (outputEnd - outputStart) / (input.GetEnd() - inputStart);
        }
    }

    public double GetOutputStart() => outputStart;

    public double GetOutputEnd() => outputEnd;

    public double GetInputStart() => inputStart;

    public double GetInputEnd() => inputEnd;

    public double Map(double value) => outputStart + ((value - inputStart) * slope);

    public void Map(ref double value) => value = Map(value);
}
