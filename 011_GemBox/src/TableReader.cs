/// <summary>
/// Loads and writes a cross-reference table node. When reading, ReadFields builds the row set using
/// one of two methods chosen by the parser's current token, then opens a dictionary into the page
/// wrapper and gives it the table's index. When writing, the constructor creates the wrapper, and
/// ComputeStart emits either the table or a dictionary-derived value before writing the trailer.
/// GetEntryAt resolves indexes lazily, reading entries from file on first access.
/// </summary>
internal sealed class TableReader : global::DataNode
{
    private global::XrefTable rowSet;

    private global::PdfPageWrapper writer;

    private bool isDynamic;

    internal TableReader(global::ResourceWrapper resource, global::AccessMode mode, bool isDynamic) : base(resource, mode)
    {
        // Only writing mode creates the wrapper here; in reading mode writer stays null until
        // ReadFields runs, and isDynamic stays false.
        if (mode is global::AccessMode.Writing)
        {
            this.writer = new global::PdfPageWrapper(this);

            this.isDynamic = isDynamic;
        }
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override global::CrossRefKind CreateTypeDefinition() => global::CrossRefKind.Table;

    [global::System.Runtime.CompilerServices.SpecialName]
    public override global::XrefTable GetRowSet() => this.rowSet;

    protected override global::NodeDescriptor Descriptor
    {
        // Returns null before the wrapper exists, so this depends on construction in writing mode
        // or on ReadFields having run.
        get => this.GetWriter();
    }

    public global::PdfPageWrapper GetWriter() => this.writer;

    [global::System.Runtime.CompilerServices.SpecialName]
    internal override global::System.Collections.Generic.ICollection<global::BinarySequence> GetChildren()
    {
        return global::System.Array.Empty<global::BinarySequence>();
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal override global::DataNode FindPlacement()
    {
        return null;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    protected override global::PdfDictionary GetNullLink()
    {
        return null;
    }

    protected override global::DataNode CreateNode()
    {
        throw new global::System.NotSupportedException();
    }

    protected override void ReadFields()
    {
        var context = new global::Document4(this);

        // The current token picks the format: 0x25 parses entries one object at a time, 0x78
        // delegates to the parser, and any other token throws.
        switch (this.Context().GetXref().bfaw())
        {
            case 0x25:
                {
                    this.rowSet = ReadRowSet(this, context);
                }
                break;
            case 0x78:
                {
                    this.rowSet = this.Context().GetXref().ReadXrefTable();
                }
                break;
            default:
                throw new global::System.NotSupportedException();
        }

        // With no braces, the using scope covers only the dictionary read on the next statement.
        using (var reader = this.Context().GetXref().BeginObjectRead(context))

            this.writer = new global::PdfPageWrapper(this.Context().GetXref().ReadDictionaryOpen(), context);

        // This must follow the switch, because the index comes from the row set assigned there.
        this.writer.SetIndex(this.rowSet.aeaq());
    }

    private static global::XrefTable ReadRowSet(global::DataNode node, global::Document4 context)
    {
        node.Context().SetValuesAndFilter(null, null);

        var children = new global::System.Collections.Generic.List<global::RowColumn>();

        var parser = node.Context().GetXref();

        using (var reader = parser.BeginObjectRead(context))
        {
            // Each pass advances the parser and returns the collected rows once token 0x74
            // appears; otherwise it reads a position and object id, maps the id through the
            // context, and records that row.
            while (true)
            {
                parser.bfbd();

                if (parser.bfaw() == 0x74)
                {
                    return new global::XrefTable(children);
                }

                var position = parser.bfar();

                global::ColumnIndex objectId = parser.ReadObjectId();

                var layoutRecord = context[objectId];

                children.Add(context.pgx(layoutRecord, position));

                parser.WriteObjectAtConditional(position, layoutRecord, true);
            }
        }
    }

    protected override long ComputeStart(global::PdfDocumentWriter disk)
    {
        // A dynamic table is written and its returned offset is kept; otherwise the value comes
        // from the context's dictionary. The trailer is written afterwards and does not change the
        // result.
        var result = this.isDynamic ? disk.WriteXrefTable(this.rowSet) : this.Context().GetDictionary().bamp();

        this.writer.__n4e8699a0dfbe73540fa270f3();

        disk.WriteTrailer(this.writer.GetSourceHandle());

        return result;
    }

    internal void SetRowSet(global::XrefTable record)
    {
        this.rowSet = record;

        // Keeps the node's index bound in step with the new table.
        this.SetMaxIndex(record.aeaq());
    }

    protected override global::IndexEntry GetEntryAt(int index)
    {
        // Splits the global index into a section and a local slot; an index outside every section
        // yields null.
        if (this.rowSet.aeas(index, out global::XrefSection b, out int x))
        {
            global::XrefEntry c = b[x];

            // Unloaded entries are read at a fixed 20-byte stride, so slot 3 in a section at
            // offset 1000 is read at 1060. The entry is then stored back into the section, so
            // later lookups skip the read.
            if (!c.aybf())
            {
                b.SetEntry(x, c = this.Context().GetXref().ReadXrefEntryAt(b.GetOffset() + x * 20));
            }

            return new global::IndexEntry(this, index, c);
        }

        return null;
    }

    internal override global::ParseResult Parse(global::PdfDocument document, global::ResourceWrapper resource)
    {
        throw new global::System.NotSupportedException();
    }
}
