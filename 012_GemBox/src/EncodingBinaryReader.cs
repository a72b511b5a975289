/*
 * Extends BinaryReader with reads for GUIDs and for fixed-length, length-prefixed and
 * zero-terminated strings, plus a peek helper that puts the stream position back afterwards. A
 * stored encoding, kept apart from the one given to the base reader, is used whenever a string
 * method receives a null encoding. Each bulk read borrows a buffer from the shared ArrayPool and
 * returns it in a finally block. A stream that ends too early raises EndOfStreamException.
 */
using System;
using System.Buffers;
using System.Diagnostics;
using System.IO;
using System.Text;

/// <summary>
/// Reads primitive data types as binary values in a specific encoding.
/// </summary>
internal sealed class EncodingBinaryReader : BinaryReader
{
    /// <summary>
    /// The fallback encoding for the string readers. It can be replaced at any time through
    /// SetEncoding without affecting the base reader's own decoder.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Encoding encoding;

    /// <summary>
    /// Initializes a new instance of the <see cref="EncodingBinaryReader" /> class.
    /// </summary>
    /// <param name="input">The input stream.</param>
    public EncodingBinaryReader(Stream input) : base(input, Encoding.UTF8)
    {
        SetEncoding(Encoding.UTF8);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="EncodingBinaryReader" /> class.
    /// </summary>
    /// <param name="input">The input stream.</param>
    /// <param name="encoding">The character encoding to use.</param>
    public EncodingBinaryReader(Stream input, Encoding encoding) : base(input, encoding)
    {
        SetEncoding(encoding);
    }

    public Encoding GetEncoding()
    {
        return encoding;
    }

    public void SetEncoding(Encoding value)
    {
        encoding = value;
    }

    /// <summary>
    /// Reads an item with the given delegate and then restores the stream position.
    /// </summary>
    /// <typeparam name="T">Type of item data.</typeparam>
    /// <param name="read">Delegate that returns the data item.</param>
    /// <returns>The data item.</returns>
    public T PeekWith<T>(Func<T> read)
    {
        // The base stream must be seekable. The position is saved before the delegate runs and set
        // back after it returns.
        var p = BaseStream.Position;
        var r = read();
        BaseStream.Position = p;
        return r;
    }

    /// <summary>
    /// Reads the .NET <see cref="Guid" /> value from the current stream.
    /// </summary>
    /// <returns>The value of the guid.</returns>
    public Guid ReadGuid()
    {
        var pool = ArrayPool<Byte>.Shared;
        var buffer = pool.Rent(16);
        try {
            // Rent may hand back an array longer than 16 bytes, so only the first 16 bytes are
            // filled and read.
            ReadFully(buffer, 16);
            // The first three fields are stored little-endian, as in Guid's own byte layout. For
            // example, the bytes 78 56 34 12 give data1 = 0x12345678, and the last eight bytes are
            // used in order.
            Int32 data1 = buffer[3] << 24 | buffer[2] << 16 | buffer[1] << 8 | buffer[0];
            Int16 data2 = (Int16)(buffer[5] << 8 | buffer[4]);
            Int16 data3 = (Int16)(buffer[7] << 8 | buffer[6]);
            Byte byte8 = buffer[8], byte9 = buffer[9], byte10 = buffer[10], byte11 = buffer[11], byte12 = buffer[12], byte13 = buffer[13], byte14 = buffer[14], byte15 = buffer[15];
            return new Guid(data1, data2, data3, byte8, byte9, byte10, byte11, byte12, byte13, byte14, byte15);
        }
        finally {
            pool.Return(buffer);
        }
    }

    /// <summary>
    /// Reads the string value from the current stream, given the known length in bytes.
    /// </summary>
    /// <param name="length">The number of bytes to use for creating a string.</param>
    /// <param name="stringEncoding">The character encoding to use.</param>
    /// <param name="bytesPerChar">The number of bytes in a character in a utf16 string.</param>
    /// <returns>The value of the string.</returns>
    public String ReadFixedString(UInt32 length, Encoding stringEncoding, Int32 bytesPerChar)
    {
        if (length == 0) {
            return String.Empty;
        }

        var pool = ArrayPool<Byte>.Shared;
        // The length counts characters, not bytes. For example, length 5 with bytesPerChar 2 reads
        // 10 bytes.
        var byteCount = (Int32)length * bytesPerChar;
        var buffer = pool.Rent(byteCount);
        try {
            ReadFully(buffer, byteCount);
            String text = (stringEncoding ?? GetEncoding()).GetString(buffer, 0, byteCount);
            // Fixed-width fields are padded with zero characters. Checking the last character
            // first means TrimEnd runs only when padding is actually there.
            if (text[text.Length - 1] == '\0') {
                text = text.TrimEnd('\0');
            }

            return text;
        }
        finally {
            pool.Return(buffer);
        }
    }

    /// <summary>
    /// Reads the string value from the current stream, first reading its length.
    /// </summary>
    /// <param name="stringEncoding">The character encoding to use.</param>
    /// <param name="bytesPerChar">The number of bytes in a character in a utf16 string.</param>
    /// <returns>The value of the string.</returns>
    public String ReadLengthPrefixedString(Encoding stringEncoding, Int32 bytesPerChar)
    {
        // The prefix is a little-endian UInt32 character count, which ReadFixedString multiplies
        // by bytesPerChar.
        var length = this.ReadUInt32();
        return ReadFixedString(length, stringEncoding, bytesPerChar);
    }

    public String ReadNullTerminatedString(Encoding stringEncoding)
    {
        var pool = ArrayPool<Byte>.Shared;
        var buffer = pool.Rent(1024);
        try {
            var count = 0;
            for (; ; ) {
                // Reads one byte at a time until it reaches a zero byte. The zero byte is consumed
                // but not included in the text, and ReadByte throws at the end of the stream.
                var value = ReadByte();
                if (value == 0) {
                    break;
                }

                // When the rented buffer is full, a buffer twice as large is rented, the bytes
                // read so far are copied into it, and the old buffer goes back to the pool. The
                // finally block returns whichever buffer is current at that point.
                if (count == buffer.Length) {
                    var larger = pool.Rent(buffer.Length * 2);
                    Buffer.BlockCopy(buffer, 0, larger, 0, count);
                    pool.Return(buffer);
                    buffer = larger;
                }

                buffer[count++] = value;
            }

            return (stringEncoding ?? GetEncoding()).GetString(buffer, 0, count);
        }
        finally {
            pool.Return(buffer);
        }
    }

    /// <summary>
    /// Reads a byte from the current stream.
    /// </summary>
    /// <returns>The byte value.</returns>
    private Byte ReadByteValue()
    {
        return ReadByte();
    }

    private void ReadFully(Byte[] buffer, Int32 count)
    {
        var offset = 0;
        while (offset < count) {
            // Stream.Read can return fewer bytes than requested, so the loop continues until count
            // bytes have arrived. A zero return means the stream has ended.
            var read = Read(buffer, offset, count - offset);
            if (read == 0) {
                throw new EndOfStreamException();
            }

            offset += read;
        }
    }

    /// <summary>
    /// Reads a 16 bit unsigned integer value from the current stream.
    /// </summary>
    /// <returns>The 16 bit unsigned integer value.</returns>
    private UInt16 ReadUInt16Value()
    {
        return ReadUInt16();
    }

    /// <summary>
    /// Reads a 32 bit unsigned integer value from the current stream.
    /// </summary>
    /// <returns>The 32 bit unsigned integer value.</returns>
    private UInt32 ReadUInt32Value()
    {
        return ReadUInt32();
    }
}
