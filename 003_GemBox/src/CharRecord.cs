/*
 * Immutable record of a flag byte, a character and an integer position. All three are set only by
 * the constructor and read through readonly getters.
 */
using System.Diagnostics;

internal struct CharRecord
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly byte flags;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly char symbol;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly int position;

    public CharRecord(byte flags, char symbol, int position)
    {
        this.flags = flags;
        this.symbol = symbol;
        this.position = position;
    }

    public readonly byte GetFlags()
    {
        return this.flags;
    }

    public readonly char GetSymbol()
    {
        return this.symbol;
    }

    public readonly int GetPosition()
    {
        return this.position;
    }
}
