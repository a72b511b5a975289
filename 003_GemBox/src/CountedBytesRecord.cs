/*
 * A variable-length binary record laid out as count, flags, index, a payload, and a second copy of
 * count. The payload length is 4 × count bytes. Reading rejects the record when the two count
 * copies differ.
 */
using System.IO;
using System.Text;

[Size(SizeIsVariable = true)]
internal sealed class CountedBytesRecord : SerializableRecord {

    private ushort count;
    private ushort flags;
    private ushort index;
    private byte[] payload;

    public ushort GetCount() {
        return this.count;
    }

    public void SetCount(ushort value) {
        this.count = value;
    }

    public ushort GetFlags() {
        return this.flags;
    }

    public void SetFlags(ushort value) {
        this.flags = value;
    }

    public ushort GetIndex() {
        return this.index;
    }

    public void SetIndex(ushort value) {
        this.index = value;
    }

    public byte[] GetPayload() {
        return this.payload;
    }

    public void SetPayload(byte[] value) {
        this.payload = value;
    }

    /// <summary>
    /// Eight bytes cover the four 16-bit fields, and the payload adds its own length; for example,
    /// count 3 means 12 payload bytes, so 20 bytes in all. Callers must keep the payload length
    /// equal to 4 × count, because WriteTo writes both as they are set while ReadFrom reads 4 ×
    /// count bytes.
    /// </summary>
    public override int GetByteLength() {
        return 8 + (this.GetPayload() != null ? this.GetPayload().Length : 0);
    }

    public override void ReadFrom(BinaryReader reader) {
        this.SetCount(reader.ReadUInt16());
        this.SetFlags(reader.ReadUInt16());
        this.SetIndex(reader.ReadUInt16());
        // At the end of the stream, ReadBytes can return fewer bytes than asked for; the next
        // ReadUInt16 then throws EndOfStreamException.
        this.SetPayload(reader.ReadBytes(4 * this.GetCount()));
        ushort trailingCount = reader.ReadUInt16();
        if (this.GetCount() != trailingCount) {
            throw new InvalidFormatException2(StringTable.GetLabel(-535790049));
        }
    }

    /// <summary>
    /// Writes fields in the same order ReadFrom reads them; a null payload writes no bytes between
    /// index and the trailing count.
    /// </summary>
    public override void WriteTo(BinaryWriter writer) {
        writer.Write(this.GetCount());
        writer.Write(this.GetFlags());
        writer.Write(this.GetIndex());
        if (this.GetPayload() != null) {
            writer.Write(this.GetPayload());
        }
        writer.Write(this.GetCount());
    }

    public override void AppendDebugString(StringBuilder builder) {
        base.AppendDebugString(builder);
        builder.AppendLine(StringTable.GetLabel(-535789995) + this.GetCount().ToString());
        builder.AppendLine(StringTable.GetLabel(-535789598) + this.GetFlags().ToString());
        builder.AppendLine(StringTable.GetLabel(-535789810) + this.GetIndex().ToString());
        builder.AppendLine(StringTable.GetLabel(-535790012) + WmfRecordRegistry.DescribeBytes(this.GetPayload()));
        builder.AppendLine(StringTable.GetLabel(-535789961) + this.GetCount().ToString());
    }
}
