internal sealed partial class DocumentRecord : CompositeBase<DocumentRecord> {
    public DocumentRecord() {
    }

    public TitleRecord Title() {
        return titleRecord;
    }

    public void Title(TitleRecord record) {
        titleRecord = record;
    }

    public ExtraInfo Extra {
        get => extraRecord;

        set {
            extraRecord = value;
        }
    }

    public MetaInfo Meta() {
        return metaRecord;
    }

    public void Meta(MetaInfo info) {
        metaRecord = info;
    }

    public StringRecord Strings() {
        return stringRecord;
    }

    public void Strings(StringRecord record) {
        stringRecord = record;
    }

    public RevisionRecord Entries() {
        return entryRecord;
    }

    public void Entries(RevisionRecord record) {
        entryRecord = record;
    }

    public LayoutInfo Layout() {
        return layoutRecord;
    }

    public void Layout(LayoutInfo info) {
        layoutRecord = info;
    }

    public NameInfo Names() {
        return nameRecord;
    }

    public void Names(NameInfo info) {
        nameRecord = info;
    }

    public ShortListRecord ShortList() {
        return shortListRecord;
    }

    public void ShortList(ShortListRecord record) {
        shortListRecord = record;
    }

    public VersionRecord Extension {
        get => extensionRecord;

        set {
            extensionRecord = value;
        }
    }

    public Link Link {
        get => linkRecord;

        set {
            linkRecord = value;
        }
    }

    /// <summary>
    /// Create fills the eight parts that Serialize writes without a null check. Extension and Link
    /// stay null and are written only when a caller sets them.
    /// </summary>
    public static DocumentRecord Create() {
        DocumentRecord record = new DocumentRecord();
        record.Title(TitleRecord.Create());
        record.Extra = ExtraInfo.Create();
        record.Meta(MetaInfo.Create());
        record.Strings(StringRecord.Create());
        record.Entries(RevisionRecord.Create());
        record.Layout(LayoutInfo.Create());
        record.Names(NameInfo.Create());
        record.ShortList(ShortListRecord.Create());
        return record;
    }

    /// <summary>
    /// Parts are written in a fixed order: title, extra, meta, strings, entries, layout, names and
    /// short list, then the optional extension and link. A record built with the bare constructor
    /// throws NullReferenceException here unless Title, Meta, Strings, Entries, Layout, Names and
    /// ShortList are all set.
    /// </summary>
    public override void Serialize(DataWriter writer) {
        Title().Serialize(writer);
        Extra?.Serialize(writer);
        Meta().Serialize(writer);
        Strings().Serialize(writer);
        Entries().Serialize(writer);
        Layout().Serialize(writer);
        Names().Serialize(writer);
        ShortList().Serialize(writer);
        Extension?.Serialize(writer);
        Link?.Serialize(writer);
        // Two trailer values close every serialized document: first the 16-bit one, then the
        // 32-bit one, both taken from the descriptors set in the static constructor.
        writer.Write(SignatureKey.Value());
        writer.Write(TerminatorKey.Value());
    }

    /// <summary>
    /// Both descriptor values are constants, so the trailer bytes are identical for every document.
    /// </summary>
    static DocumentRecord() {
        SignatureKey = new FieldDescriptors<ushort>.Descriptor(StringTable.Get(-392751757), 43);
        TerminatorKey = new FieldDescriptors<uint>.Descriptor(StringTable.Get(-392751556), 0);
    }
}
