/*
 * Boolean OR combiner: false is the identity value, and the non-short-circuit | operator joins two
 * operands.
 */
#pragma warning disable 1591

internal sealed class LogicalOrOperation : BoolOperationBase
{
    public LogicalOrOperation()
    {
    }

    protected override bool GetIdentity()
    {
        return false;
    }

    protected override bool Combine(bool left, bool right)
    {
        return left | right;
    }
}
