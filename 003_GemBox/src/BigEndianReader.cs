/*
 * Reads binary data like BinaryReader, but when the big-endian flag is set each multi-byte numeric
 * read takes that many bytes, reverses them and converts them with BitConverter; otherwise it
 * calls the base little-endian read. The flag is set only by the constructors that take it and
 * never changes afterwards. The reversal gives the right value on little-endian hosts, where
 * BitConverter uses machine order.
 */
using System;
using System.IO;
using System.Text;
internal sealed class BigEndianReader : System.IO.BinaryReader {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool bigEndian;
    public BigEndianReader(System.IO.Stream input) : base(input) { }
    public BigEndianReader(System.IO.Stream input, System.Text.Encoding encoding) : base(input, encoding) { }
    public BigEndianReader(System.IO.Stream input, System.Text.Encoding encoding, bool isBigEndian) : base(input, encoding) { bigEndian = isBigEndian; }
    /// <summary>
    /// The flag also picks the text encoding: UTF-16 big-endian when true, UTF-8 when false, which
    /// affects character and string reads.
    /// </summary>
    public BigEndianReader(System.IO.Stream input, bool isBigEndian) : base(input, ((isBigEndian) ? (System.Text.Encoding.BigEndianUnicode) : (System.Text.Encoding.UTF8))) { bigEndian = isBigEndian; }
    public override double ReadDouble() {
        if (bigEndian) {
            byte[] bytes = ReadBytes(8);
            System.Array.Reverse(bytes);
            return System.BitConverter.ToDouble(bytes, 0);
        }
        return base.ReadDouble();
    }
    public override short ReadInt16() {
        if (bigEndian) {
            // Bytes 0x01 0x02 become 0x02 0x01, which a little-endian BitConverter reads as 0x0102
            // = 258.
            byte[] bytes = ReadBytes(2);
            System.Array.Reverse(bytes);
            return System.BitConverter.ToInt16(bytes, 0);
        }
        return base.ReadInt16();
    }
    public override int ReadInt32() {
        if (bigEndian) {
            byte[] bytes = ReadBytes(4);
            System.Array.Reverse(bytes);
            return System.BitConverter.ToInt32(bytes, 0);
        }
        return base.ReadInt32();
    }
    public override long ReadInt64() {
        if (bigEndian) {
            byte[] bytes = ReadBytes(8);
            System.Array.Reverse(bytes);
            return System.BitConverter.ToInt64(bytes, 0);
        }
        return base.ReadInt64();
    }
    public override float ReadSingle() {
        if (bigEndian) {
            byte[] bytes = ReadBytes(4);
            System.Array.Reverse(bytes);
            return System.BitConverter.ToSingle(bytes, 0);
        }
        return base.ReadSingle();
    }
    public override ushort ReadUInt16() {
        if (bigEndian) {
            byte[] bytes = ReadBytes(2);
            System.Array.Reverse(bytes);
            return System.BitConverter.ToUInt16(bytes, 0);
        }
        return base.ReadUInt16();
    }
    public override uint ReadUInt32() {
        if (bigEndian) {
            byte[] bytes = ReadBytes(4);
            System.Array.Reverse(bytes);
            return System.BitConverter.ToUInt32(bytes, 0);
        }
        return base.ReadUInt32();
    }
    public override ulong ReadUInt64() {
        if (bigEndian) {
            byte[] bytes = ReadBytes(8);
            System.Array.Reverse(bytes);
            return System.BitConverter.ToUInt64(bytes, 0);
        }
        return base.ReadUInt64();
    }
}
