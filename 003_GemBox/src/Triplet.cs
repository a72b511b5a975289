/*
 * Immutable value of three unsigned integers that can only be built with non-default values by
 * reading them from a stream. The constructor is private, so Read is the only way to fill it.
 */
using System.IO;

internal readonly struct Triplet : IDataStruct
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly uint first;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly uint second;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly uint third;

    private Triplet(uint first, uint second, uint third)
    {
        this.first = first;
        this.second = second;
        this.third = third;
    }

    public uint GetFirst() => first;

    public uint GetSecond() => second;

    public uint GetThird() => third;

    /// <summary>
    /// Values are read with StreamExtensions.ReadUInt32LE and assigned in read order: the first
    /// goes to first, the second to second, the third to third.
    /// </summary>
    public static Triplet Read(Stream stream)
    {
        var valueSource = StreamExtensions.ReadUInt32LE(stream);
        var valueType = StreamExtensions.ReadUInt32LE(stream);
        var additionalAllOperate = StreamExtensions.ReadUInt32LE(stream);
        return new Triplet(valueSource, valueType, additionalAllOperate);
    }
}
