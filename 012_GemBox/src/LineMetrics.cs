/*
 * Holds six int fields and ten double fields as plain public fields, so copying the struct copies
 * all sixteen values. Every field is hidden from the debugger's variable view, so inspecting an
 * instance shows none of them.
 */
using System.Diagnostics;

internal struct LineMetrics
{
    /// <summary>
    /// Takes 6×4 + 10×8 = 104 bytes; the 24 bytes of ints are a multiple of 8, so the doubles that
    /// follow need no padding.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int FirstInt;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int SecondInt;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int ThirdInt;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int FourthInt;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int FifthInt;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int SixthInt;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public double FirstDouble;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public double SecondDouble;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public double ThirdDouble;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public double FourthDouble;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public double FifthDouble;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public double SixthDouble;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public double SeventhDouble;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public double EighthDouble;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public double NinthDouble;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public double TenthDouble;
}
