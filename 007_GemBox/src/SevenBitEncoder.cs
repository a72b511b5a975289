using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using GemBox.Email.Mime;
using GemBox.Email.Msg.Properties;
using GemBox.Soap;
internal sealed class SevenBitEncoder : TransferEncoder
{
    private readonly Boolean m_isStrict;

    public SevenBitEncoder(Boolean isStrict)
    {
        m_isStrict = isStrict;
    }

    public override TransferEncodingType GetEncodingType() => TransferEncodingType.SevenBit;

    public Boolean IsStrict() => m_isStrict;

    /// <summary>
    /// Bytes are copied one at a time into a 1024-byte buffer, and each full buffer is written at
    /// once. For example, 2500 input bytes reach outputStream as writes of 1024, 1024 and 452
    /// bytes.
    /// </summary>
    private void Write7BitAscii(DisposableBase streamReader, Stream outputStream)
    {
        // The loop below is a do-while, so this check is what keeps a negative code from being
        // cast to a byte and written. An empty source produces no output.
        if (streamReader.GetSecondaryCode() < 0)
            return; // Nothing to write, entire stream is consumed.

        // Note: It can have performance impact that "message" Stream is read one by one Byte.

        Int32 index = 0;
        Byte[] buffer = new Byte[1024];
        do
        {
            buffer[index] = (Byte)streamReader.GetSecondaryCode();

            // NUL and bytes above 0x7F are not 7-bit text. In strict mode they throw with the byte
            // value; otherwise they are copied through unchanged. On a throw, full blocks already
            // written stay in outputStream and the partly filled buffer is dropped.
            if ((buffer[index] == (Byte)'\0') ||
                (buffer[index] > (Byte)'\u007f'))
            {
                if (IsStrict())
                {
                    throw new FormatException(String.Format(
                    CultureInfo.InvariantCulture,
                    StringPool.GetString(-1530346227), buffer[index]));
                }
            }

            // The index is reset only after the full buffer has been written, so no byte is
            // written twice or skipped.
            if (++index == buffer.Length)
            {
                outputStream.Write(buffer, 0, index);
                index = 0;
            }
        }
        while (streamReader.Advance());

        // This writes the final partial block; without it, a tail shorter than 1024 bytes would be
        // lost.
        if (index > 0)
            outputStream.Write(buffer, 0, index);
    }

    public override void Encode(DisposableBase streamReader, Stream outputStream)
    {
        Write7BitAscii(streamReader, outputStream);
    }

    /// <summary>
    /// The count is the change in the reader's primary code across the write. It is taken from the
    /// reader, not from outputStream.
    /// </summary>
    public override Int32 EncodeCount(DisposableBase streamReader, Stream outputStream)
    {
        Int32 previousPosition = streamReader.GetPrimaryCode();

        Write7BitAscii(streamReader, outputStream);

        return streamReader.GetPrimaryCode() - previousPosition;
    }
};
