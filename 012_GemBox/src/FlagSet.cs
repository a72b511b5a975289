/*
 * Immutable value holding three flags and a 16-bit count, set once by the constructor and read
 * back through getters.
 */
using System.Diagnostics;

internal readonly struct FlagSet
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool firstFlag, secondFlag, thirdFlag;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ushort count;

    /// <summary>
    /// Maps the flags in order: isOtmf is the first, isCff the second, hasVerticalTables the third.
    /// numberOfHMetrics becomes the count.
    /// </summary>
    public FlagSet(bool isOtmf, bool isCff, bool hasVerticalTables, ushort numberOfHMetrics)
    {
        firstFlag = isOtmf;
        secondFlag = isCff;
        thirdFlag = hasVerticalTables;
        count = numberOfHMetrics;
    }

    public bool GetFirstFlag()
    {
        return firstFlag;
    }

    public bool GetSecondFlag()
    {
        return secondFlag;
    }

    public bool GetThirdFlag()
    {
        return thirdFlag;
    }

    public ushort GetCount()
    {
        return count;
    }
}
