/*
 * Checks the point against the base class's IsInBounds, built from left, top, right and bottom,
 * and only then lets the wrapped comparison state evaluate and fill the output.
 */
using System;

internal sealed class ClippedPredicate : BoundedShape
{
    private readonly ComparisonState state;
    public ClippedPredicate(ComparisonState state, double left, double top, double right, double bottom)
    : base(left, top, right, bottom)
    {
        this.state = state;
    }
    public override bool Evaluate(double x, double y, Span<double> output)
        => IsInBounds(x, y) && state.Evaluate(x, y, output);
}
