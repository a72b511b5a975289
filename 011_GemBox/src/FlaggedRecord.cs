internal abstract partial class FlaggedRecord<T0> : TaggedRecord<T0> where T0 : FlaggedRecord<T0>, new() {
    protected FlaggedRecord(kf<ushort> id, kf<uint> headerSizeId) : base(id) {
        rva = headerSizeId;
    }

    public virtual uint Flags() {
        return rvb;
    }

    /// <summary>
    /// A 16-bit type code followed by a 32-bit size field that must be read before the body.
    /// </summary>
    public override void Deserialize(System.IO.BinaryReader binaryReader) {
        __n6086cb42fe7fe270780b245a(binaryReader.ReadUInt16());
        __n1529377400697b5f4e345f0e(binaryReader.ReadUInt32());
        ReadBody(binaryReader);
    }

    public override void Serialize(System.IO.BinaryWriter binaryWriter) {
        binaryWriter.Write(TypeCode());
        // Flags() is the header size field, so subclasses that override it change what is written
        // here.
        binaryWriter.Write(Flags());
        WriteBody(binaryWriter);
    }
}
