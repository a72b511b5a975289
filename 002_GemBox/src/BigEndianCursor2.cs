/// <summary>
/// Treats four bytes of a byte array, starting at the current position, as one 32-bit signed
/// integer stored most significant byte first, and reads or writes it in place. Advance and Rewind
/// move the position by one such four-byte word. ToString shows the value and the four bytes in
/// binary.
/// </summary>
internal struct BigEndianCursor2 : IBitCursor {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly byte[] buffer;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int position;
    internal BigEndianCursor2(byte[] buffer, int position = 0) {
        this.buffer = buffer;
        this.position = position;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int BigEndianValue() {
        // Example: the bytes 0x12 0x34 0x56 0x78 give 0x12345678. A first byte of 0x80 or more
        // makes the result negative.
        return buffer[position] << 24 | buffer[position + 1] << 16 | buffer[position + 2] << 8 | buffer[position + 3];
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetBigEndianValue(int value) {
        buffer[position] = (byte)(value >> 24);
        buffer[position + 1] = (byte)(value >> 16);
        buffer[position + 2] = (byte)(value >> 8);
        buffer[position + 3] = (byte)value;
    }
    public void Advance() {
        position += 4;
    }
    public void Rewind() {
        position -= 4;
    }
    public override string ToString() {
        // The binary text starts with the byte at position + 3, so the low-order byte comes first.
        return string.Format((System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898293742), (object)BigEndianValue(), (object)(BinaryFormat.ToBinaryString(buffer[position + 3], 8) + ResourceStrings.ResolveString(1898377685) + BinaryFormat.ToBinaryString(buffer[position + 2], 8) + ResourceStrings.ResolveString(1898377685) + BinaryFormat.ToBinaryString(buffer[position + 1], 8) + ResourceStrings.ResolveString(1898377685) + BinaryFormat.ToBinaryString(buffer[position], 8)));
    }
}
