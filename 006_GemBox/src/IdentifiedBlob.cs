internal sealed partial class IdentifiedBlob : SerializableBase<IdentifiedBlob>
{
    public IdentifiedBlob() {}

    public System.Guid GetId()
    {
        return this.awjl;
    }
    public void SetId(System.Guid id)
    {
        this.awjl = id;
    }
    public byte[] GetData()
    {
        return this.awjm;
    }
    public void SetData(byte[] data)
    {
        this.awjm = data;
    }
    public uint GetVersion()
    {
        return this.awjn;
    }
    public void SetVersion(uint version)
    {
        this.awjn = version;
    }

    /// <summary>
    /// Reads the fields in the same order that WriteTo writes them: id, a 32-bit byte count, the
    /// data bytes, then the version. Changing either method's order alone breaks round-tripping.
    /// </summary>
    public override void ReadFrom(PayloadReader reader)
    {
        this.SetId((reader.airp()));
        uint length = reader.ReadUInt32();
        this.SetData((reader.ReadBytes((int)(length))));
        this.SetVersion((reader.ReadUInt32()));
    }
    public override void WriteTo(PayloadWriter writer)
    {
        writer.Write(this.GetId().ToByteArray());
        // This count prefix tells ReadFrom where the data ends and the version begins. For
        // example, 3 data bytes write 3 here.
        writer.Write((uint)(this.GetData().Length));
        writer.Write(this.GetData());
        writer.Write(this.GetVersion());
    }

}
