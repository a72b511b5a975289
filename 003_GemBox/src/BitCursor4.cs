/// <summary>
/// Cursor that reads and writes 4-bit values in a byte array, high nibble first: shift 4 selects
/// the high half of buffer[index] and shift 0 the low half. Flush steps forward one nibble and
/// Reset steps back one; as a struct, each copy keeps its own position over the same buffer.
/// </summary>
internal struct BitCursor4 : IResettable, IStreamCursor2 {

    #region Constructors

    internal BitCursor4(byte[] buffer, int index = 0, int shift = 4) {
        this.buffer = buffer;
        this.index = index;
        this.shift = shift;
    }

    #endregion


    #region Methods

    [System.Runtime.CompilerServices.SpecialName]
    public int ReadInt() {
        // With buffer[index] 0xAB, shift 4 reads 0xA and shift 0 reads 0xB.
        return (buffer[index] >> shift) & 0xf;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void WriteInt(int value) {
        int bitmask = 0xf << shift;
        // Clears the nibble first so old bits never mix with the new value.
        int b = buffer[index] & ~bitmask; if (value != 0) b |= value << shift;
        buffer[index] = (byte)b;
    }

    public void FillNibble(int value) {
        // Writes value into each remaining nibble until the cursor is byte-aligned; at shift 4
        // nothing is written.
        while (shift != 4) {
            WriteInt(value); Flush();
        }
    }

    public void Flush() {
        // Example: index 0, shift 4 goes to shift 0, then to index 1, shift 4.
        if (shift == 0) { index++; shift = 4; return; }
        shift = shift - 4;
    }

    public void Reset() {
        if (shift == 4) { index--; shift = 0; return; }
        shift = shift + 4;
    }

    public void Reset2() {
        // A cursor already at a high nibble stays put.
        if (shift != 4) { index++; shift = 4; }
    }

    public override string ToString() {
        return string.Format(System.Globalization.CultureInfo.InvariantCulture, StringTable.GetLabel(-535358404), ReadInt(), BinaryFormatter.ToBinaryPadded(ReadInt(), 4));
    }

    #endregion


    #region Instance fields

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly byte[] buffer;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int index;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int shift;

    #endregion
}
