internal sealed partial class IdentifiedBlob : CompositeBase<IdentifiedBlob> {
    public IdentifiedBlob() {
    }

    public System.Guid GetId() {
        return jhz;
    }

    public void SetId(System.Guid value) {
        jhz = value;
    }

    public byte[] GetPayload() {
        return jia;
    }

    public void SetPayload(byte[] value) {
        jia = value;
    }

    public uint GetSize() {
        return jib;
    }

    public void SetSize(uint value) {
        jib = value;
    }

    /// <summary>
    /// The wire order is a Guid, a uint length prefix, that many payload bytes, then a uint size;
    /// WriteFields must keep this same order.
    /// </summary>
    public override void ReadFields(DataReader reader) {
        SetId(reader.vlk());
        uint length = reader.ReadUInt32();
        SetPayload(reader.ReadBytes((int)length));
        SetSize(reader.ReadUInt32());
    }

    public override void WriteFields(DataWriter writer) {
        // The Guid goes out as its 16-byte array, and the length prefix comes from the actual
        // payload array, so a payload must be set before writing.
        writer.Write(GetId().ToByteArray());
        writer.Write((uint)GetPayload().Length);
        writer.Write(GetPayload());
        // Size is stored separately from the payload length, and nothing here keeps the two equal.
        writer.Write(GetSize());
    }
}
