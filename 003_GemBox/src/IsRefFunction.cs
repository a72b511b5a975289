/// <summary>
/// Yields True only when the argument is a ReferenceValue or IGridMatrix.
/// </summary>
internal sealed class IsRefFunction : FunctionBase2
{
    public override Expression SelectType(int a, int b, Expression c)
    {
        return c is ReferenceValue or IGridMatrix ? BooleanOperand.True : BooleanOperand.False;
    }
}
