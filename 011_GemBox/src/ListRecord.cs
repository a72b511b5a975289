/*
 * Stores a header followed by a counted list of document records. Reading takes a 16-bit count
 * first, then the header, then that many items through a helper state object. Writing mirrors that
 * order.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed partial class ListRecord : ValueRecord<ListRecord> {
    public ListRecord() : base(TypeKey, VersionKey) {
    }

    public Header Header() {
        return header;
    }

    public void Header(Header value) {
        header = value;
    }

    public IList<DocumentRecord> Items() {
        return items;
    }

    public void Items(IList<DocumentRecord> value) {
        items = value;
    }

    protected override void ReadContent(DataReader reader) {
        ListRecord.ListReaderState state = new ListRecord.ListReaderState();
        state.reader = reader;
        ushort count = state.reader.ReadUInt16();
        Header(CompositeBase<Header>.Read(state.reader));
        // The count was read before the header, so the items are consumed only after the header
        // bytes. ToList forces all of them to be read now, in index order, while the reader is
        // still positioned on them.
        Items(Enumerable.Range(0, count).Select(state.ReadItem).ToList());
    }

    protected override void WriteContent(DataWriter writer) {
        writer.Write((ushort)Items().Count);
        Header().Serialize(writer);
        foreach (DocumentRecord item in Items()) {
            item.Serialize(writer);
        }
    }

    public static ListRecord Create() {
        ListRecord record = new ListRecord();
        record.SetRecordId(TypeKey.Value());
        record.SetVersion(VersionKey.Value());
        record.Items(new List<DocumentRecord>());
        record.Header(global::Header.Create());
        return record;
    }

    static ListRecord() {
        TypeKey = new FieldDescriptors<ushort>.Descriptor(StringTable.Get(-392988431), 15);
        VersionKey = new FieldDescriptors<uint>.Descriptor(StringTable.Get(-393212969), 2);
    }

    private sealed partial class ListReaderState {
        public ListReaderState() {
        }
    }
}
