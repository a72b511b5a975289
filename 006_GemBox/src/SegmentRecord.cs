/// <summary>
/// Holds one segment as an identifier, flags and a raw payload behind a seven-byte prefix. ReadFrom
/// skips the two-byte and one-byte fields that WriteTo emits as fixed values, and takes everything
/// after the prefix as payload.
/// </summary>
internal sealed class SegmentRecord
    : global::CloneBase<global::SegmentRecord>
{
    public SegmentRecord()
    {
    }

    private ushort identifier = ushort.MaxValue;
    public ushort GetIdentifier() => identifier;

    public void SetIdentifier(ushort value) => identifier = value;

    private ushort flags;
    public ushort GetFlags() => flags;

    public void SetFlags(ushort value) => flags = value;

    private byte[] payload = global::System.Array.Empty<byte>();
    public byte[] GetPayload() => payload;

    public void SetPayload(byte[] value) => payload = value;

    public static global::SegmentRecord Create() => new global::SegmentRecord();

    public override global::SegmentRecord Clone()
    {
        var copy = new global::SegmentRecord();
        copy.SetIdentifier(GetIdentifier());
        copy.SetFlags(GetFlags());
        // The copy refers to the same payload array, so changing its bytes changes both records.
        copy.SetPayload(GetPayload());
        return copy;
    }

    public override void ReadFrom(global::BinaryDataReader reader)
    {
        reader.ReadUInt16();
        SetIdentifier(reader.ReadUInt16());
        reader.ReadByte();
        SetFlags(reader.ReadUInt16());
        // The payload length is the whole stream length minus the 7 prefix bytes, so the stream
        // must hold this segment alone from its start; a 20-byte stream gives a 13-byte payload.
        SetPayload(reader.ReadBytes((int)reader.BaseStream.Length - 7));
    }

    public override void WriteTo(global::PaddedStringWriter writer)
    {
        writer.Write((ushort)0x61CC);
        writer.Write(GetIdentifier());
        writer.Write((byte)0xFF);
        writer.Write(GetFlags());
        writer.Write(GetPayload());
    }
}
