/*
 * Immutable record read in one pass from a stream: a 16-bit id, then one ValueRecord2 for each
 * side, whose layouts follow the two ValueFormat arguments.
 */
using System.Diagnostics;

internal readonly struct ShapeLookupPair
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ushort _id;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ValueRecord2 _first;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ValueRecord2 _second;

    /// <summary>
    /// Field order matters: the id is read first and each value record continues from the reader's
    /// position, so the stream must start at the id.
    /// </summary>
    public ShapeLookupPair(BinaryStreamReader data, ValueFormat firstFormat, ValueFormat secondFormat)
    {
        _id = data.bkqc();
        _first = new ValueRecord2(data, firstFormat);
        _second = new ValueRecord2(data, secondFormat);
    }

    public ushort GetId()
    {
        return _id;
    }

    public ValueRecord2 GetFirst()
    {
        return _first;
    }

    public ValueRecord2 GetSecond()
    {
        return _second;
    }
}
