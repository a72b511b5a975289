/*
 * Holds one cross-reference entry of a PDF object: a kind, a value and a generation field whose
 * meanings depend on the kind. Table entries store an offset, stream entries store the containing
 * stream's object number and use the generation field as an index, and free entries store the next
 * free number. Getters return -1 for a value the current kind lacks, while the Become and Mark
 * methods rewrite the entry in place.
 */
using System.Diagnostics;
using GemBox.Pdf.Objects;

#nullable disable

internal sealed class XrefEntry2
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private XrefSection section;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int objectNumber;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private XrefEntryType entryType;

    /// <summary>
    /// Offset, stream object number or next free number, depending on entryType.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private long value;

    /// <summary>
    /// Generation number, or the index inside a stream for stream entries; as a ushort it holds 0
    /// to 65535.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ushort generation;

    public XrefEntry2(XrefSection section, int objectNumber, PackedCode code)
    {
        this.section = section;
        this.objectNumber = objectNumber;
        this.entryType = code.GetKind();
        this.value = code.GetValue();
        this.generation = code.iph;
    }

    public XrefEntry2(PdfIndirectObjectIdentifier identifier)
    {
        this.objectNumber = identifier.ObjectNumber;
        // No section is set, so HasNoObject is true and the kind stays at the enum's default.
        this.generation = (ushort)identifier.GenerationNumber;
    }

    public XrefSection ReferencedObject
    {
        get { return this.section; }
    }

    public int ObjectNumber()
    {
        return this.objectNumber;
    }

    public PdfIndirectObjectIdentifier ToIdentifier()
    {
        // The generation field of a stream entry is its index, so the identifier gets 0; index 5
        // still yields generation 0.
        int generationNumber = this.entryType != XrefEntryType.Stream ? this.generation : 0;
        return new PdfIndirectObjectIdentifier(this.objectNumber, generationNumber);
    }

    public bool HasNoObject()
    {
        return this.section == null;
    }

    public XrefEntryType GetEntryType()
    {
        return this.entryType;
    }

    public long GetTableOffset()
    {
        if (this.entryType != XrefEntryType.Table)
        {
            return -1L;
        }

        return this.value;
    }

    public int GetStreamObjectNumber()
    {
        if (this.entryType != XrefEntryType.Stream)
        {
            return -1;
        }

        return (int)this.value;
    }

    public int GetStreamIndex()
    {
        if (this.entryType != XrefEntryType.Stream)
        {
            return -1;
        }

        return this.generation;
    }

    public int GetNextFreeNumber()
    {
        if (this.entryType != XrefEntryType.Free)
        {
            return -1;
        }

        return (int)this.value;
    }

    public int GetGeneration()
    {
        // Table and free entries report the stored number, and stream entries report 0 because the
        // field holds an index.
        if (this.entryType == XrefEntryType.Table || this.entryType == XrefEntryType.Free)
        {
            return this.generation;
        }

        if (this.entryType == XrefEntryType.Stream)
        {
            return 0;
        }

        return -1;
    }

    public XrefEntry BecomeTableEntry(XrefSection section, long offset)
    {
        this.section = section;
        if (this.entryType == XrefEntryType.Stream)
        {
            // The field held a stream index, so it is reset rather than kept as a generation.
            this.generation = 0;
        }

        this.entryType = XrefEntryType.Table;
        this.value = offset;
        return new XrefEntry(this.objectNumber, new PackedCode(this.entryType, this.value, this.generation));
    }

    public XrefEntry BecomeStreamEntry(XrefSection section, int streamObjectNumber, int index)
    {
        this.section = section;
        this.entryType = XrefEntryType.Stream;
        this.value = streamObjectNumber;
        // The index is cast to ushort, so it must lie in 0 to 65535 to keep its value.
        this.generation = (ushort)index;
        return new XrefEntry(this.objectNumber, new PackedCode(this.entryType, this.value, this.generation));
    }

    public void Clear()
    {
        this.section = null;
        this.value = 0L;
        // Table and free entries keep their generation; other kinds held an index or nothing
        // there, so it is zeroed.
        if (this.entryType != XrefEntryType.Table && this.entryType != XrefEntryType.Free)
        {
            this.generation = 0;
        }

        this.entryType = XrefEntryType.Undefined;
    }

    public void MarkFree()
    {
        this.section = null;
        this.value = 0L;
        // Table or free entries advance the generation, so 3 becomes 4; a stream entry starts
        // again at 1 and other kinds at 0.
        if (this.entryType == XrefEntryType.Table || this.entryType == XrefEntryType.Free)
        {
            this.generation++;
        }
        else if (this.entryType == XrefEntryType.Stream)
        {
            this.generation = 1;
        }
        else
        {
            this.generation = 0;
        }

        this.entryType = XrefEntryType.Undefined;
    }

    public void CopyFrom(XrefEntry2 other)
    {
        // The object number is not copied, so this entry keeps its own number.
        this.section = other.section;
        this.entryType = other.entryType;
        this.value = other.value;
        this.generation = other.generation;
    }

    public override string ToString()
    {
        // Entries without a section are formatted with only number and generation, whatever their
        // kind.
        if (this.section == null)
        {
            return FormatHelpers.FormatInvariant(ResourceStrings.ResolveString(1898132374), new object[] { this.objectNumber, this.generation });
        }

        switch (this.entryType)
        {
            case XrefEntryType.Table:
                return FormatHelpers.FormatInvariant(ResourceStrings.ResolveString(1898132391), new object[] { this.objectNumber, this.generation, this.section.GetDepth(), this.value });
            case XrefEntryType.Stream:
                return FormatHelpers.FormatInvariant(ResourceStrings.ResolveString(1898131460), new object[] { this.objectNumber, this.section.GetDepth(), this.value, this.generation });
            case XrefEntryType.Free:
                return FormatHelpers.FormatInvariant(ResourceStrings.ResolveString(1898131555), new object[] { this.objectNumber, this.generation, this.section.GetDepth(), this.value });
            default:
                return FormatHelpers.FormatInvariant(ResourceStrings.ResolveString(1898131707), new object[] { this.entryType });
        }
    }
}
