/// <summary>
/// Immutable pair of 32-bit unsigned values whose only constructor is private and used by Read.
/// Read takes two consecutive values from a stream, and the first becomes Low and the second High.
/// </summary>
internal readonly struct UIntPair : IDataStruct {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly uint low;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly uint high;

    private UIntPair(uint low, uint high) {
        this.low = low;
        this.high = high;
    }

    public uint Low() {
        return low;
    }

    public uint High() {
        return high;
    }

    /**
      * <param name="stream">The input stream.</param>
      */
    public static UIntPair Read(System.IO.Stream stream) {
        uint lowValue = StreamExtensions.ReadUInt32LE(stream);
        uint highValue = StreamExtensions.ReadUInt32LE(stream);
        return new UIntPair(lowValue, highValue);
    }
}
