namespace GemBox.Spreadsheet;

using System;
using System.Linq;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Xml;
using GemBox.Spreadsheet.ConditionalFormatting;


/// <summary>
/// Provides read/write support to a <see cref="Stream"/>.
/// </summary>
internal sealed class BinaryStream
{
    private Stream stream;
    private byte[] buffer = new byte[8];

    public BinaryStream(Stream stream)
    {
        this.stream = stream;
    }

    /// <summary>
    /// Offsets are always absolute from the start of the stream.
    /// </summary>
    public long Seek(long offset)
    {
        return this.stream.Seek(offset, SeekOrigin.Begin);
    }

    public byte ReadByte()
    {
        this.stream.Read(this.buffer, 0, 1);
        return this.buffer[0];
    }

    public ushort ReadUInt16()
    {
        this.stream.Read(this.buffer, 0, 2);
        return (ushort) (this.buffer[0] | ((uint) this.buffer[1] << 8));
    }

    public int ReadInt32()
    {
        this.stream.Read(this.buffer, 0, 4);
        return this.buffer[0] | (this.buffer[1] << 8) |
            (this.buffer[2] << 16) |
            (this.buffer[3] << 24);
    }

    public uint ReadUInt32()
    {
        this.stream.Read(this.buffer, 0, 4);
        return this.buffer[0] | (uint) this.buffer[1] << 8 |
            (uint) this.buffer[2] << 16 |
            (uint) this.buffer[3] << 24;
    }

    public long ReadInt64()
    {
        this.stream.Read(this.buffer, 0, 8);

        // The low half is assembled as an unsigned value. This prevents its top bit from
        // sign-extending into the high half when the two halves are combined.
        uint low = (uint) (this.buffer[0] |
                               ((uint) this.buffer[1] << 8) |
                               ((uint) this.buffer[2] << 16) |
                               ((uint) this.buffer[3] << 24));
        var high = (uint) (this.buffer[4] |
                               ((uint) this.buffer[5] << 8) |
                               ((uint) this.buffer[6] << 16) |
                               ((uint) this.buffer[7] << 24));
        return ((long) high << 32) | low;
    }

    public ulong ReadUInt64()
    {
        this.stream.Read(this.buffer, 0, 8);

        uint low = (uint) (this.buffer[0] |
                               ((uint) this.buffer[1] << 8) |
                               ((uint) this.buffer[2] << 16) |
                               ((uint) this.buffer[3] << 24));
        var high = (uint) (this.buffer[4] |
                               ((uint) this.buffer[5] << 8) |
                               ((uint) this.buffer[6] << 16) |
                               ((uint) this.buffer[7] << 24));
        return ((ulong) high << 32) | low;
    }

    public byte[] ReadBytes(int count)
    {
        var result = new byte[count];
        var total = 0;
        while (total < count)
        {
            var read = this.stream.Read(result, total, count - total);
            if (read <= 0)
                throw new EndOfStreamException();
            total += read;
        }
        return result;
    }

    /// <summary>
    /// Unlike the overload above, this reports how many bytes the stream actually delivered. The
    /// array still has count elements.
    /// </summary>
    public byte[] ReadBytes(int count, out int bytesRead)
    {
        var result = new byte[count];
        bytesRead = this.stream.Read(result, 0, count);
        return result;
    }

    public void Write(byte value)
    {
        this.buffer[0] = value;
        this.stream.Write(this.buffer, 0, 1);
    }

    public void Write(ushort value)
    {
        this.buffer[0] = (byte) value;
        this.buffer[1] = (byte) (value >> 8);
        this.stream.Write(this.buffer, 0, 2);
    }

    public void Write(int value)
    {
        this.buffer[0] = (byte) value;
        this.buffer[1] = (byte) (value >> 8);
        this.buffer[2] = (byte) (value >> 16);
        this.buffer[3] = (byte) (value >> 24);
        this.stream.Write(this.buffer, 0, 4);
    }

    public void Write(long value)
    {
        this.buffer[0] = (byte) value;
        this.buffer[1] = (byte) (value >> 8);
        this.buffer[2] = (byte) (value >> 16);
        this.buffer[3] = (byte) (value >> 24);
        this.buffer[4] = (byte) (value >> 32);
        this.buffer[5] = (byte) (value >> 40);
        this.buffer[6] = (byte) (value >> 48);
        this.buffer[7] = (byte) (value >> 56);
        this.stream.Write(this.buffer, 0, 8);
    }

    public void Write(uint value)
    {
        this.buffer[0] = (byte) value;
        this.buffer[1] = (byte) (value >> 8);
        this.buffer[2] = (byte) (value >> 16);
        this.buffer[3] = (byte) (value >> 24);
        this.stream.Write(this.buffer, 0, 4);
    }

    public void Write(byte[] value)
    {
        this.stream.Write(value, 0, value.Length);
    }

    public void Flush()
    {
    }
}
