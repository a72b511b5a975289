using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Runtime.InteropServices;
using GemBox.Pdf;
using GemBox.Pdf.Content;
using GemBox.Pdf.Filters;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Text;
using Drawing = System.Windows.Media.Drawing;
using DrawingContext = System.Windows.Media.DrawingContext;
using DrawingGroup = System.Windows.Media.DrawingGroup;

internal sealed class BigEndianBinaryReader : BinaryReader
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool bigEndian;

    public BigEndianBinaryReader(Stream input) : base(input)
    {
    }

    public BigEndianBinaryReader(Stream input, System.Text.Encoding encoding) : base(input, encoding)
    {
    }

    public BigEndianBinaryReader(Stream input, System.Text.Encoding encoding, bool bigEndian) : base(input, encoding)
    {
        this.bigEndian = bigEndian;
    }

    public BigEndianBinaryReader(Stream input, bool bigEndian) : base(input, bigEndian ? System.Text.Encoding.BigEndianUnicode : System.Text.Encoding.UTF8)
    {
        this.bigEndian = bigEndian;
    }

    public override double ReadDouble()
    {
        // Bytes are reversed so that BitConverter reads big-endian data on a little-endian
        // machine. Without the flag, the base little-endian reads are used. The first two
        // constructors leave the flag false.
        if (bigEndian)
        {
            byte[] bytes = ReadBytes(8);
            Array.Reverse(bytes);
            return BitConverter.ToDouble(bytes, 0);
        }

        return base.ReadDouble();
    }

    public override short ReadInt16()
    {
        if (bigEndian)
        {
            byte[] bytes = ReadBytes(2);
            Array.Reverse(bytes);
            return BitConverter.ToInt16(bytes, 0);
        }

        return base.ReadInt16();
    }

    public override int ReadInt32()
    {
        if (bigEndian)
        {
            byte[] bytes = ReadBytes(4);
            Array.Reverse(bytes);
            return BitConverter.ToInt32(bytes, 0);
        }

        return base.ReadInt32();
    }

    public override long ReadInt64()
    {
        if (bigEndian)
        {
            byte[] bytes = ReadBytes(8);
            Array.Reverse(bytes);
            return BitConverter.ToInt64(bytes, 0);
        }

        return base.ReadInt64();
    }

    public override float ReadSingle()
    {
        if (bigEndian)
        {
            byte[] bytes = ReadBytes(4);
            Array.Reverse(bytes);
            return BitConverter.ToSingle(bytes, 0);
        }

        return base.ReadSingle();
    }

    public override ushort ReadUInt16()
    {
        if (bigEndian)
        {
            byte[] bytes = ReadBytes(2);
            Array.Reverse(bytes);
            return BitConverter.ToUInt16(bytes, 0);
        }

        return base.ReadUInt16();
    }

    public override uint ReadUInt32()
    {
        if (bigEndian)
        {
            byte[] bytes = ReadBytes(4);
            Array.Reverse(bytes);
            return BitConverter.ToUInt32(bytes, 0);
        }

        return base.ReadUInt32();
    }

    public override ulong ReadUInt64()
    {
        if (bigEndian)
        {
            byte[] bytes = ReadBytes(8);
            Array.Reverse(bytes);
            return BitConverter.ToUInt64(bytes, 0);
        }

        return base.ReadUInt64();
    }
}
