/*
 * Immutable value holding a ushort code and two nullable doubles, set once by the constructor and
 * returned unchanged by the three getters.
 */
using global::System.Diagnostics;

internal readonly struct ColorSample
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ushort value;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly double? option;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly double? style;

    public ColorSample(ushort value, double? option, double? style)
    {
        this.value = value;
        this.option = option;
        this.style = style;
    }

    public ushort GetCode()
    {
        return this.value;
    }

    /// <summary>
    /// Returns the constructor's second argument (option), which is null when none was given.
    /// </summary>
    public double? GetMinValue()
    {
        return this.option;
    }

    public double? GetMaxValue()
    {
        return this.style;
    }
}
