/*
 * Manages one cross-reference section. When reading, it loads the section's table and trailer and
 * follows the trailer's previous-offset link to an older section, kept as a fallback. When
 * writing, it fills the trailer with the entry count and the previous start, then writes the table
 * and trailer. Entry lookup reads each 20-byte table entry from the file only on first use, caches
 * it in its range, and otherwise falls back to the older section.
 */
using System.Collections.Generic;
using GemBox.Pdf;
using GemBox.Pdf.Objects;

internal sealed partial class PdfCrossReferenceStream : XrefSection {
    /// <summary>
    /// In Reading mode no trailer object is made here; ReadEntries creates it. In Writing mode a
    /// non-Table type also creates previousXRef sharing the trailer object's owner.
    /// </summary>
    internal PdfCrossReferenceStream(DocumentContext context, PdfWriteMode mode, PdfCrossReferenceType type = PdfCrossReferenceType.Table) : base(context, mode) {
        if (mode == PdfWriteMode.Writing) {
            xrefStreamWriter = new PageTreeNode(this);
            if (type != PdfCrossReferenceType.Table) {
                previousXRef = new XRefStream(xrefStreamWriter.Owner);
            }
        }
    }

    /// <summary>
    /// Reports Table whatever type the constructor received.
    /// </summary>
    public override PdfCrossReferenceType CrossReferenceType() {
        return PdfCrossReferenceType.Table;
    }

    public override ObjectRangeList Trailer {
        get {
            return xrefTable;
        }
    }

    protected override IPdfObjectSource EntriesCore {
        get {
            return CrossRefWriter;
        }
    }

    public PageTreeNode CrossRefWriter {
        get {
            return xrefStreamWriter;
        }
    }

    internal override ICollection<PdfName> GetKeys() {
        return PageTreeNode.KnownKeys;
    }

    /// <summary>
    /// Defers to the older section only when both previousXRef and Previous exist.
    /// </summary>
    internal override XrefSection GetNewestSection() {
        if (previousXRef == null || Previous == null) {
            return base.GetNewestSection();
        }
        return Previous.GetNewestSection();
    }

    /// <summary>
    /// Returns null when there is no previousXRef.
    /// </summary>
    protected override PdfDictionary CreateTrailer() {
        return previousXRef?.Dictionary();
    }

    protected override XrefSection CreateSection() {
        return new PdfCrossReferenceStream(GetDocument(), PdfWriteMode.Reading, PdfCrossReferenceType.Table);
    }

    /// <summary>
    /// The table must be read before the trailer, because the trailer and its previous link are
    /// parsed after it, inside the object-reader and raw-mode scopes.
    /// </summary>
    protected override void ReadEntries() {
        xrefTable = GetDocument().GetContext().ReadXrefTable();
        IndirectObjectTable objectTable = new IndirectObjectTable(this);
        using (PdfParseContext.ContextRestoreScope scope = GetDocument().GetContext().CreateObjectReader(objectTable)) {
            using (PdfDocumentParser.RawModeScope rawMode = GetDocument().GetContext().EnterRawMode()) {
                xrefStreamWriter = new PageTreeNode(GetDocument().GetContext().ReadTrailer(), objectTable);
                long? previousOffset = xrefStreamWriter.GetPreviousOffset();
                if (previousOffset.HasValue) {
                    try {
                        // The stored offset is relative to the header. For example, a header
                        // offset of 10 and a previous offset of 5000 opens the stream at 5010.
                        previousXRef = OpenStream(GetDocument().GetInfo().GetHeaderOffset() + previousOffset.Value, objectTable, false);
                        previousXRef.Release();
                    } catch (InvalidXRefException) {
                        // A broken older section is dropped rather than failing the whole read, so
                        // FindEntry then has no fallback.
                        previousXRef = null;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The count and previous start must be set before the trailer dictionary is written. The start
    /// is stored relative to the header, the reverse of ReadEntries; for example, start 5010 with
    /// header offset 10 stores 5000.
    /// </summary>
    protected override long ReadHeader(PdfWriter writer) {
        xrefStreamWriter.SetCount(GetEntryCount());
        if (Previous != null) {
            xrefStreamWriter.SetRotate(Previous.GetStart() - GetDocument().GetInfo().GetHeaderOffset());
        }
        long start = writer.WriteCrossReferenceTable(xrefTable);
        using (PdfDocumentParser.RawModeScope rawMode = GetDocument().GetContext().EnterRawMode()) {
            xrefStreamWriter.Release();
        }
        // The trailer is written with encryption suspended. The returned value is where the table
        // began.
        using (PdfWriter.EncryptionSuspension suspension = writer.SuspendEncryption(true)) {
            writer.WriteTrailer(xrefStreamWriter.GetDictionary());
        }
        return start;
    }

    /// <summary>
    /// A negative count means the table's own total object count is used. Passing previousTable
    /// requires previousXRef, which only the Writing constructor with a non-Table type creates.
    /// </summary>
    internal void Initialize(ObjectRangeList table, int count, ObjectRangeList previousTable) {
        xrefTable = table;
        if (previousTable != null) {
            previousXRef.SetTable(previousTable, -1);
        }
        SetEntryCount((count < 0) ? table.GetTotalObjectCount() : count);
    }

    protected override XrefEntry2 FindEntry(int objectNumber) {
        ObjectRange range;
        int index;
        if (xrefTable.TryFindRange(objectNumber, out range, out index)) {
            // An entry without a tag has not been loaded yet. Each one is 20 bytes, so index 3 in
            // a range at offset 1000 is read at 1060, then stored so later lookups skip the read.
            PackedCode entry = range[index];
            if (!entry.HasTag()) {
                entry = GetDocument().GetContext().ReadXrefEntryAt(range.GetOffset() + index * 20);
                range.SetEntry(index, entry);
            }
            return new XrefEntry2(this, objectNumber, entry);
        }
        // Numbers missing from this table are looked up in the older section. If neither has the
        // number, null is returned.
        if (previousXRef != null) {
            PackedCode previousEntry;
            if (!previousXRef.TryGetEntry(objectNumber, out previousEntry)) {
                return null;
            }
            return new XrefEntry2(this, objectNumber, previousEntry);
        }
        return null;
    }

    internal override PdfWriterCore Load(PdfDocument document, DocumentContext context) {
        return new PdfTableSaver(document, context);
    }
}
