internal sealed partial class SignatureRecord : RecordBase<SignatureRecord> {
    public SignatureRecord() : base(HeaderKey) {
    }

    public string Title() {
        return title;
    }

    public void Title(string value) {
        title = value;
    }

    public string Author() {
        return author;
    }

    public void Author(string value) {
        author = value;
    }

    /// <summary>
    /// The layout is the title string, then the 16-bit VersionKey constant, then the author string.
    /// </summary>
    protected override void WriteContent(DataWriter writer) {
        writer.WriteString(Title(), null, true);
        writer.Write(VersionKey.Value());
        writer.WriteString(Author(), null, true);
    }

    /// <summary>
    /// Title and author start empty, so a freshly created record writes two empty strings.
    /// </summary>
    public static SignatureRecord Create() {
        SignatureRecord record = new SignatureRecord();
        record.SetRecordId(HeaderKey.Value());
        record.Title(string.Empty);
        record.Author(string.Empty);
        return record;
    }

    /// <summary>
    /// Record classes share the same first descriptor argument and differ only in the value, which
    /// is 6 here.
    /// </summary>
    static SignatureRecord() {
        HeaderKey = new FieldDescriptors<ushort>.Descriptor(StringTable.Get(-392988431), 6);
        VersionKey = new FieldDescriptors<ushort>.Descriptor(StringTable.Get(-392751556), 61);
        ReservedKey = new FieldDescriptors<uint>.WideDescriptor(StringTable.Get(-392751459), 260);
    }
}
