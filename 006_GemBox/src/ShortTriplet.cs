/*
 * An immutable trio of ushort values, each 0 to 65535, read through getters. The default instance
 * holds three zeros.
 */
using System.Diagnostics;

internal readonly struct ShortTriplet(ushort firstValue, ushort secondValue, ushort thirdValue)
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ushort first = firstValue;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ushort second = secondValue;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ushort third = thirdValue;

    public ushort GetFirst() => first;
    public ushort GetSecond() => second;
    public ushort GetThird() => third;
}
