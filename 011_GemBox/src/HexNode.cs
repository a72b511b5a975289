/*
 * Models one PDF cross-reference section: a classic xref table with its trailer dictionary, and an
 * optional RecordView that supplies further entries. Reading loads the table, then the trailer
 * dictionary in raw mode, then tries to build a RecordView from a position stored in that
 * dictionary. Writing records the maximum index and the link to the next section, then emits the
 * table and trailer. Lookups try the table first, loading entries lazily, and fall back to the
 * RecordView. TableEntryFactory registers a dictionary wrapper whose action type is derived from
 * its Subtype.
 */
using System;
using System.Collections.Generic;

internal sealed class HexNode : DataNode
{
    private XrefTable xrefTable;

    private ContentDictionary contentDictionary;

    private RecordView recordView;

    internal HexNode(ResourceWrapper wrapper, AccessMode mode, CrossRefKind kind = CrossRefKind.Table) : base(wrapper, mode)
    {
        if (mode == AccessMode.Writing) {
            contentDictionary = new ContentDictionary(this);
            // Only a nonzero kind gets a RecordView; without one, FindPlacement uses the base
            // behaviour and GetEntryAt consults only the table.
            if (kind != 0)
                recordView = new RecordView(contentDictionary.FileSource);
        }
    }

    public override CrossRefKind CreateTypeDefinition() => CrossRefKind.Table;

    public override XrefTable Header => xrefTable;

    protected override NodeDescriptor Descriptor => HeaderStore;

    public ContentDictionary HeaderStore => contentDictionary;

    internal override ICollection<BinarySequence> GetChildren() => ContentDictionary.KeyNames;

    internal override DataNode FindPlacement()
    {
        // When a RecordView exists, placement is delegated to the next node instead.
        if (recordView == null)
            return base.FindPlacement();
        return Next.FindPlacement();
    }

    protected override PdfDictionary Index() => recordView?.GetDictionary();

    protected override DataNode CreateReader() => new HexNode(Context(), AccessMode.Reading);

    protected override void ReadFields()
    {
        xrefTable = Context().GetXref().ReadXrefTable();
        Document4 document = new Document4(this);
        using (RegionMapper.ReadSpan readSpan = Context().GetXref().BeginObjectRead(document))
            using (CrossReferenceParser.RawModeScope rawScope = Context().GetXref().EnterRawMode()) {
                contentDictionary = new ContentDictionary(Context().GetXref().ReadDictionaryOpen(), document);
                long? streamPosition = contentDictionary.GetPosition();
                if (streamPosition.HasValue)
                    try {
                        // The stored position is relative to the base offset; for example, base
                        // 100 and position 5000 give an absolute 5100. The unchecked addition
                        // wraps on overflow.
                        recordView = CreateView(unchecked(Context().GetDictionary().GetBaseOffset() + streamPosition.Value), document, false);
                        recordView.Resolve();
                        return;
                    } catch (ParseException) {
                        return;
                    } 
                return;
            }
    }

    protected override long ComputeStart(PdfDocumentWriter writer)
    {
        contentDictionary.SetIndex(MaxIndex());
        if (Next != null)
            contentDictionary.SetPosition(Next.Start() - Context().GetDictionary().GetBaseOffset());
        long start = writer.WriteXrefTable(xrefTable);
        using (CrossReferenceParser.RawModeScope rawScope = Context().GetXref().EnterRawMode())
            contentDictionary.Resolve();
        using (PdfDocumentWriter.FilterScope filterScope = writer.BeginFilterScope(true))
            writer.WriteTrailer(contentDictionary.GetDictionary());
        return start;
    }

    internal void Assign(XrefTable table, int maxIndex, XrefTable streamTable)
    {
        xrefTable = table;
        // A non-null streamTable requires a RecordView, which exists only for writers created with
        // a nonzero kind.
        if (streamTable != null)
            recordView.Merge(streamTable, -1);
        // A negative maxIndex means the table's own maximum is used.
        SetMaxIndex(maxIndex >= 0 ? maxIndex : table.GetMaxIndex());
    }

    protected override IndexEntry GetEntryAt(int index)
    {
        XrefSection section;
        int position;
        if (xrefTable.TryFindSection(index, out section, out position)) {
            XrefEntry entry = section[position];
            if (!entry.IsLoaded())
                section.SetEntry(position, entry = Context().GetXref().ReadXrefEntryAt(unchecked(section.GetOffset() + position * 20)));
            return new IndexEntry(this, index, entry);
        }

        if (recordView != null) {
            XrefEntry streamEntry;
            if (!recordView.TryGetEntry(index, out streamEntry))
                return null;
            return new IndexEntry(this, index, streamEntry);
        }

        return null;
    }

    internal override ParseResult Parse(PdfDocument document, ResourceWrapper wrapper) => new SnapshotWriter(document, wrapper);
}

internal sealed class TableEntryFactory : PdfDictionaryBase
{
    private TableEntryFactory(PdfDictionary dictionary) : base(dictionary)
    {
    }

    /// <summary>
    /// The static constructor registers this wrapper with ObjectSource, so matching dictionaries
    /// are built through it.
    /// </summary>
    static TableEntryFactory() => ObjectSource.Register(PdfObjectFactory.ForDictionary<TableEntryFactory>(dictionary => new TableEntryFactory(dictionary)));

    public override LinkActionType GetActionType() => PdfDictionaryBase.ToLinkActionType(Subtype);
}
