/// <summary>
/// Immutable value pairing a ushort code with optional lower and upper bounds, either of which may
/// be null. The constructor arguments map in order to code, minValue and maxValue, so the second
/// argument becomes the minimum and the third the maximum.
/// </summary>
readonly struct RangeEntry
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    readonly ushort code;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    readonly System.Nullable<double> minValue;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    readonly System.Nullable<double> maxValue;

    public RangeEntry(ushort value, System.Nullable<double> fromRightAngleValue, System.Nullable<double> fromAbsFlipValue)
    {
        code = value;
        minValue = fromRightAngleValue;
        maxValue = fromAbsFlipValue;
    }

    public ushort GetCode()
    {
        return code;
    }

    public System.Nullable<double> GetMinValue()
    {
        return minValue;
    }

    public System.Nullable<double> GetMaxValue()
    {
        return maxValue;
    }
}
