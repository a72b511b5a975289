/// <summary>
/// Mutable pair of a signed int and an unsigned int, exposed through get and set methods; both
/// fields are hidden from the debugger view.
/// </summary>
internal struct Pixel2
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int firstValue;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private uint secondValue;

    public readonly int GetFirstValue() => firstValue;

    public void SetFirstValue(int value) => firstValue = value;

    public readonly uint GetSecondValue() => secondValue;

    public void SetSecondValue(uint value) => secondValue = value;
}
