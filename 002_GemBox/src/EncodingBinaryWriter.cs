/*
 * Extends BinaryWriter with WriteText, which writes a string as encoded bytes with an optional int
 * length prefix and zero padding. WriteText uses the encoding it is given or, when that is null,
 * the default set by the constructors or SetEncoding.
 */
using System.Buffers;
using System.Diagnostics;
using System.IO;
using System.Text;

internal sealed class EncodingBinaryWriter : BinaryWriter
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Encoding defaultEncoding;
    public EncodingBinaryWriter(Stream output) : base(output)
    {
        SetEncoding(Encoding.UTF8);
    }
    public EncodingBinaryWriter(Stream output, Encoding encoding) : base(output, encoding)
    {
        SetEncoding(encoding);
    }
    public Encoding GetEncoding()
    {
        return defaultEncoding;
    }
    public void SetEncoding(Encoding encoding)
    {
        defaultEncoding = encoding;
    }
    public void WriteText(string value, Encoding encoding, bool writeLength, bool isPad, int padUnitCount)
    {
        // For an empty string, a four-byte zero is written when writeLength is set; otherwise,
        // when padding, one '\0' char is written in the base writer's encoding.
        if (value.Length == 0)
        {
            if (writeLength)
                Write(0);
            else if (isPad)
                Write('\0');
        }
        else
        {
            ArrayPool<byte> bytesPool = ArrayPool<byte>.Shared;
            int bytesLength = value.Length * 4 + 1;
            byte[] bytes = bytesPool.Rent(bytesLength);
            try
            {
                encoding = encoding ?? GetEncoding();
                int encodedBytesLength = encoding.GetBytes(value, 0, value.Length, bytes, 0);
                if (writeLength)
                {
                    // Example: "abc" in UTF-8 with isPad and padUnitCount 2 gives a length of 3 /
                    // 2 + 1 = 2, followed by 3 text bytes and 2 zero bytes.
                    int length = encodedBytesLength / padUnitCount + (isPad ? 1 : 0);
                    Write(length);
                }
                Write(bytes, 0, encodedBytesLength);
                if (isPad)
                    for (int i = 0; i < padUnitCount; i++)
                        Write((byte)0);
            }
            finally
            {
                bytesPool.Return(bytes);
            }
        }
    }
}
