/// <summary>
/// Immutable triple of a byte code, a character and an integer position, set once by the
/// constructor and read back through readonly getters, which allow reads without defensive copies
/// of the struct.
/// </summary>
internal struct TaggedValue {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly byte code;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly char symbol;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int position;

    public TaggedValue(byte code, char symbol, int position)
    {
        this.code = code;
        this.symbol = symbol;
        this.position = position;
    }

    public readonly byte GetCode()
    {
        return code;
    }

    public readonly char GetSymbol()
    {
        return symbol;
    }

    public readonly int GetPosition()
    {
        return position;
    }
}
