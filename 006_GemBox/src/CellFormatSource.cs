/// <summary>
/// Holds two NumberingRestart values and a count. The count is stored minus one and Count adds one
/// back, so a default-initialized struct reports a count of one, not zero.
/// </summary>
internal struct CellFormatSource
{
    private readonly NumberingRestart first;

    private readonly NumberingRestart second;

    private readonly int countMinusOne;

    public CellFormatSource(NumberingRestart first, NumberingRestart second, int count)
    {
        this.first = first;
        this.second = second;
        countMinusOne = count - 1;
    }

    public NumberingRestart First()
    {
        return first;
    }

    public NumberingRestart Second()
    {
        return second;
    }

    public int Count()
    {
        return countMinusOne + 1;
    }
}
