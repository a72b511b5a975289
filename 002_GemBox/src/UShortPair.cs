/*
 * Immutable pair of 16-bit values, read in bulk from a ByteReader.
 */
#nullable enable

#region Using Directives

using System.Diagnostics;

#endregion

internal readonly struct UShortPair
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ushort first;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ushort second;

    public UShortPair(ushort first, ushort second)
    {
        this.first = first;
        this.second = second;
    }

    public ushort GetFirst()
    {
        return first;
    }

    public ushort GetSecond()
    {
        return second;
    }

    /// <summary>
    /// Reads count pairs in order, two UInt16 values each, first value first. A count of 0 gives an
    /// empty array, and a negative count throws OverflowException.
    /// </summary>
    public static UShortPair[] ReadArray(ByteReader reader, int count)
    {
        UShortPair[] pairs = new UShortPair[count];

        for (int i = 0; i < pairs.Length; i++)
        {
            pairs[i] = new UShortPair(reader.ReadUInt16(), reader.ReadUInt16());
        }

        return pairs;
    }
}
