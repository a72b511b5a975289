using System.Diagnostics;
using System.Globalization;
using System.Runtime.CompilerServices;

/// <summary>
/// Cursor over a byte buffer that walks bits from most significant (index 7) to least (index 0).
/// Bounds are checked only by the array access itself.
/// </summary>
internal struct BitCursor : IBitCursor, IBitAccessor {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte[] buffer;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int byteIndex;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int bitIndex;
    internal BitCursor(byte[] buffer, int byteIndex = 0, int bitIndex = 7) {
        this.buffer = buffer;
        this.byteIndex = byteIndex;
        this.bitIndex = bitIndex;
    }
    /// <summary>
    ///   Gets or sets the value of the current bit.
    /// </summary>
    public int Bit {
        get {
            // Example: byte 0xA0 with bitIndex 7 gives 1, with bitIndex 6 gives 0.
            return buffer[byteIndex] >> bitIndex & 1;
        }
        set {
            int mask = 1 << bitIndex;
            int current = buffer[byteIndex] & ~mask;
            // Any nonzero value sets the bit, so 2 and -1 both write a 1.
            if (value != 0) {
                current |= mask;
            }
            buffer[byteIndex] = (byte)current;
        }
    }
    /// <summary>
    ///   Sets all bits until the end of the current byte to specified value.
    /// </summary>
    /// <param name="value">Value to be set to all bits.</param>
    public void PadBits(int value) {
        // Stops at the next byte start; if already aligned, nothing is written and the cursor
        // stays put.
        while (bitIndex != 7) {
            Bit = value;
            AdvanceBit();
        }
    }
    /// <summary>
    ///   Moves the position by one bit to the right.
    /// </summary>
    public void AdvanceBit() {
        // After the last bit of a byte, the cursor moves to the high bit of the next byte and may
        // point past the buffer end.
        if (bitIndex == 0) {
            byteIndex++;
            bitIndex = 7;
            return;
        }
        bitIndex--;
    }
    /// <summary>
    ///   Moves the position by one bit to the left.
    /// </summary>
    public void RetreatBit() {
        // Retreating from the high bit of the first byte leaves byteIndex at -1.
        if (bitIndex == 7) {
            byteIndex--;
            bitIndex = 0;
            return;
        }
        bitIndex++;
    }
    /// <summary>
    ///   Moves the position to the first bit of the next byte.
    /// </summary>
    public void AlignToByte() {
        // An aligned cursor stays in place, so alignment never skips a whole byte.
        if (bitIndex != 7) {
            byteIndex++;
            bitIndex = 7;
        }
    }
    /// <inheritdoc />
    public override string ToString() {
        return string.Format((System.IFormatProvider)CultureInfo.InvariantCulture, StringResources.GetString(1104334512), (object)Bit);
    }
}
/// <summary>
/// View over a two-byte record holding 5, 6 and 5 bit fields, with the first field in the lowest
/// bits of a little-endian value.
/// </summary>
internal struct RecordHeader2 {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte[] data;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int offset;
    internal RecordHeader2(byte[] data, int offset) {
        this.data = data;
        this.offset = offset;
    }
    [IndexerName("Item")]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public byte this[int index] {
        get {
            return data[offset + index];
        }
        set {
            data[offset + index] = value;
        }
    }
    private int ReadUInt16(int index) {
        // Little-endian: bytes 0x3F, 0x01 read as 0x013F.
        return this[index + 1] << 8 | this[index];
    }
    private void WriteUInt16(int index, int value) {
        this[index] = (byte)value;
        this[index + 1] = (byte)(value >> 8);
    }
    /// <summary>
    ///   Gets the 5-bit value in the low bits of the first byte.
    /// </summary>
    public int GetFirstValue() {
        return this[0] & 31;
    }
    /// <summary>
    ///   Sets the 5-bit value in the low bits of the first byte.
    /// </summary>
    /// <param name="value">Value to be set.</param>
    public void SetFirstValue(int value) {
        // The value is not masked, so anything above 31 spills into the upper three bits.
        this[0] = (byte)(this[0] & 224 | value);
    }
    /// <summary>
    ///   Gets the 6-bit value that spans both bytes.
    /// </summary>
    public int GetSecondValue() {
        // Bits 5 to 10 of the 16-bit value, taking three bits from byte 0 and three from byte 1.
        return ReadUInt16(0) >> 5 & 63;
    }
    /// <summary>
    ///   Sets the 6-bit value that spans both bytes.
    /// </summary>
    public void SetSecondValue(int value) {
        // 63519 is 0xF81F, which clears bits 5 to 10. The value is not masked, so anything above
        // 63 overwrites the third field.
        WriteUInt16(0, (ReadUInt16(0) & 63519) | (value << 5));
    }
    /// <summary>
    ///   Gets the 5-bit value in the high bits of the second byte.
    /// </summary>
    public int GetThirdValue() {
        return this[1] >> 3 & 31;
    }
    /// <summary>
    ///   Sets the 5-bit value in the high bits of the second byte.
    /// </summary>
    public void SetThirdValue(int value) {
        // Keeps the low three bits, which belong to the second field.
        this[1] = (byte)(this[1] & 7 | (value << 3));
    }
    /// <summary>
    ///   Advances the internal block pointer so that it points to the next block.
    /// </summary>
    public void SkipRecord() {
        // Records are two bytes apart, and the view moves with no bounds check.
        offset += 2;
    }
    /// <inheritdoc />
    public override string ToString() {
        return string.Format((System.IFormatProvider)CultureInfo.InvariantCulture, StringResources.GetString(1104353499), GetFirstValue(), GetSecondValue(), GetThirdValue(), IndexHelper.idx(GetFirstValue(), 5), IndexHelper.idx(GetSecondValue(), 6), IndexHelper.idx(GetThirdValue(), 5));
    }
}
