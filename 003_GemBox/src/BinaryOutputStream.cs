/// <summary>
/// Writes primitive values to a wrapped stream in little-endian byte order and turns each
/// IOException raised by a write into a ChainException. WriteDouble and WriteLong both reduce to
/// WriteInt, which emits four single bytes, so every multi-byte value shares the same byte order.
/// Dispose releases the wrapped stream and clears the field, and later writes can no longer reach
/// it.
/// </summary>
internal sealed class BinaryOutputStream : BiffWriter, System.IDisposable {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.IO.Stream stream;

    public BinaryOutputStream(System.IO.Stream stream) {
        this.stream = stream;
    }

    public void Dispose() {
        Dispose(true);
        System.GC.SuppressFinalize((object)this);
    }

    protected void Dispose(bool disposing) {
        if (disposing && stream != null) {
            stream.Dispose();
            stream = null;
        }
    }

    public void WriteByte(int value) {
        try {
            stream.WriteByte((byte)value);
        } catch (System.IO.IOException exception) {
            throw new ChainException((System.Exception)exception);
        }
    }

    /// <summary>
    /// Writes the raw IEEE 754 bit pattern of the double, not a text or rounded form.
    /// </summary>
    public void WriteDouble(double value) {
        WriteLong(System.BitConverter.DoubleToInt64Bits(value));
    }

    /// <summary>
    /// Emits the lowest byte first, so 0x01020304 is written as 04 03 02 01.
    /// </summary>
    public void WriteInt(int value) {
        int byte3 = value >> 24 & 255;
        int byte2 = value >> 16 & 255;
        int byte1 = value >> 8 & 255;
        int byte0 = value & 255;
        try {
            stream.WriteByte((byte)byte0);
            stream.WriteByte((byte)byte1);
            stream.WriteByte((byte)byte2);
            stream.WriteByte((byte)byte3);
        } catch (System.IO.IOException exception) {
            throw new ChainException((System.Exception)exception);
        }
    }

    /// <summary>
    /// The low 32 bits go first and the high 32 bits second, so all eight bytes come out in
    /// little-endian order.
    /// </summary>
    public void WriteLong(long value) {
        WriteInt((int)value);
        WriteInt((int)(value >> 32));
    }

    /// <summary>
    /// Only the low 16 bits are written, low byte first: 0x1234 becomes 34 12, and 0x12345 becomes
    /// 45 23.
    /// </summary>
    public void WriteShort(int value) {
        int highByte = value >> 8 & 255;
        int lowByte = value & 255;
        try {
            stream.WriteByte((byte)lowByte);
            stream.WriteByte((byte)highByte);
        } catch (System.IO.IOException exception) {
            throw new ChainException((System.Exception)exception);
        }
    }

    public void Write(byte[] buffer) {
        try {
            stream.Write(buffer, 0, buffer.Length);
        } catch (System.IO.IOException exception) {
            throw new ChainException((System.Exception)exception);
        }
    }

    public void Write(byte[] buffer, int offset, int count) {
        try {
            stream.Write(buffer, offset, count);
        } catch (System.IO.IOException exception) {
            throw new ChainException((System.Exception)exception);
        }
    }

    public void Flush() {
        stream.Flush();
    }
}
