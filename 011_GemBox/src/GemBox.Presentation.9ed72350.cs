internal sealed partial class ItemCollection : cgq<ItemCollection> {
    public ItemCollection() {
        pni = new System.Collections.Generic.List<exk>();
    }

    public ushort Version() {
        return pnh;
    }

    public void Version(ushort value) {
        pnh = value;
    }

    public System.Collections.Generic.IList<exk> Items() {
        return pni;
    }

    public void Items(System.Collections.Generic.IList<exk> value) {
        pni = value;
    }

    public static ItemCollection Create() {
        return new ItemCollection();
    }

    /// <summary>
    /// The count is read as unsigned and items are appended to the existing list, so deserializing
    /// twice accumulates items.
    /// </summary>
    public override void Deserialize(System.IO.BinaryReader binaryReader) {
        Version(binaryReader.ReadUInt16());
        uint count = binaryReader.ReadUInt32();
        for (int i = 0; i < count; i++) Items().Add(cgq<exk>.vyk(binaryReader));
    }

    public override void Serialize(System.IO.BinaryWriter binaryWriter) {
        binaryWriter.Write(Version());
        // The count is written as 32-bit unsigned to match Deserialize.
        binaryWriter.Write((uint) Items().Count);
        foreach (exk info in Items()) info.__nbe6f7a33ea8e6ae60b008a60(binaryWriter);
    }
}
