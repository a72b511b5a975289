internal sealed partial class TitleRecord : RecordBase<TitleRecord> {
    public TitleRecord() : base(TypeKey) {
    }

    public string Title() {
        return title;
    }

    public void Title(string value) {
        title = value;
    }

    /// <summary>
    /// The title starts empty so a new record can be serialized before Title is set.
    /// </summary>
    public static TitleRecord Create() {
        TitleRecord record = new TitleRecord();
        record.SetRecordId(TypeKey.Value());
        record.Title(string.Empty);
        return record;
    }

    protected override void ReadContent(DataReader reader) {
        // A 32-bit length is read first and then passed to ReadString to read the title.
        uint length = reader.ReadUInt32();
        Title(reader.ReadString(length, null));
    }

    protected override void WriteContent(DataWriter writer) {
        writer.WriteString(Title(), null, true);
    }

    static TitleRecord() {
        TypeKey = new FieldDescriptors<ushort>.Descriptor(StringTable.Get(-392988431), 25);
    }
}
