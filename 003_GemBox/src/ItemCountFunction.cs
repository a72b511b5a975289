/// <summary>
/// Returns the count reported by an IGridMatrix argument, 1 for any other ReferenceValue, and
/// ErrorValue.umv for anything else.
/// </summary>
internal sealed class ItemCountFunction : FunctionBase2
{
    public ItemCountFunction()
    {
    }

    public override Expression Evaluate(int firstRow, int firstCol, Expression arg0)
    {
        int tabIndex;

        if (arg0 is IGridMatrix numRef)
            tabIndex = numRef.__n8f46ca9a91c880aa6d72f76f();
        else if (arg0 is ReferenceValue)
            tabIndex = 1;
        else
            return ErrorValue.umv;

        return new NumberValue(tabIndex);
    }
}
