/*
 * Evaluates a one-input function at a parameter t, which a subclass derives from a 2D point
 * through TryMap. A t inside [0,1] is mapped into the domain through afjg. A t outside that range
 * makes the call fail unless the matching extend flag is set. When the flag is set, the call
 * reuses the function's output at the fixed domain value afiz (below) or afja (above). That output
 * is computed once and cached together with its success flag.
 */
using System;

internal abstract class ClampedFunction : RangeChecker
{
    private readonly Corner2 domain;

    private readonly IEvaluator function;

    protected readonly bool extendBelow;

    protected readonly bool extendAbove;

    /// <summary>
    /// Each cache is sized from the output span seen on its first use. Later calls copy it into
    /// their output, so they need an output at least that long.
    /// </summary>
    private double[] belowValues;

    private double[] aboveValues;

    /// <summary>
    /// Success flags stored with the cached outputs, so repeated out-of-range points return the
    /// same result without evaluating again.
    /// </summary>
    private bool belowResult;

    private bool aboveResult;

    protected abstract bool TryMap(double x, double y, out double t);

    public ClampedFunction(Point2D range, IEvaluator evaluator, bool extendStart, bool extendEnd)
    {
        domain = new Corner2(range.amtv(), range.amtw(), true);
        function = evaluator;
        extendBelow = extendStart;
        extendAbove = extendEnd;
    }

    public sealed override bool __n74dace269a45bbcb225e6e06(double x, double y, Span<double> output)
    {
        if (TryMap(x, y, out var t))
        {
            // A t of exactly 0 or 1 is evaluated normally. Only values strictly outside [0,1] take
            // the extend branches.
            if (t < 0.0)
            {
                if (extendBelow)
                {
                    if (belowValues == null)
                    {
                        belowValues = new double[output.Length];
                        belowResult = EvaluateAt(domain.afiz, belowValues);
                    }
                    MemoryExtensions.CopyTo(belowValues, output);
                    return belowResult;
                }
                // Without extension, an out-of-range point returns false and leaves the output
                // untouched.
                return false;
            }
            if (t > 1.0)
            {
                if (extendAbove)
                {
                    if (aboveValues == null)
                    {
                        aboveValues = new double[output.Length];
                        aboveResult = EvaluateAt(domain.afja, aboveValues);
                    }
                    MemoryExtensions.CopyTo(aboveValues, output);
                    return aboveResult;
                }
                return false;
            }
            return EvaluateAt(domain.afjg(t), output);
        }
        return false;
    }

    private bool EvaluateAt(double value, Span<double> output)
    {
        Span<double> span = stackalloc double[1];
        span[0] = value;
        // The evaluator's result is inverted: a true return from __ne1cef8b8ccd40ee94670a865 is
        // reported here as false.
        if (function.__ne1cef8b8ccd40ee94670a865(span, output, out var _))
        {
            return false;
        }
        return true;
    }
}
