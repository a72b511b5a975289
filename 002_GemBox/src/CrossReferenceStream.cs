/*
 * Represents a PDF cross-reference section stored as a cross-reference stream rather than a
 * classic table. When writing, the XRefStream is created in the constructor, filled through
 * AddObjectEntry, and written out by ReadHeader. When reading, sections start without a stream,
 * and ReadEntries opens it at the parser's current position. Lookups go through FindEntry, which
 * answers from the stream's packed entries.
 */
using System.Collections.Generic;


internal sealed partial class CrossReferenceStream : XrefSection {
    
    internal CrossReferenceStream(DocumentContext context, PdfWriteMode mode) : 
            base(context, mode) {
        if ((mode == PdfWriteMode.Writing)) {
            this.contentStream = new XRefStream(this);
        }
    }
    
    [System.Runtime.CompilerServices.SpecialName()]
    public override GemBox.Pdf.PdfCrossReferenceType CrossReferenceType() {
        return GemBox.Pdf.PdfCrossReferenceType.Stream;
    }
    
    /// <summary>
    /// This is null until a stream exists, which for reading sections means before ReadEntries has
    /// run.
    /// </summary>
    public override ObjectRangeList Trailer {
        get {
            return this.contentStream?.XRefTable();
        }
    }
    
    protected override IPdfObjectSource EntriesCore {
        get {
            return this.Content;
        }
    }
    
    public XRefStream Content {
        get {
            return this.contentStream;
        }
    }
    
    [System.Runtime.CompilerServices.SpecialName()]
    internal override System.Collections.Generic.ICollection<GemBox.Pdf.Objects.PdfName> GetKeys() {
        return XRefStream.SupportedKeys;
    }
    
    /// <summary>
    /// Sections created here are in reading mode, so they start without a content stream.
    /// </summary>
    protected override XrefSection CreateSection() {
        return new CrossReferenceStream(this.GetDocument(), PdfWriteMode.Reading);
    }
    
    protected override void ReadEntries() {
        IndirectObjectTable objects = new IndirectObjectTable(this);
        // Raw mode is entered only while the stream is opened, and it is left before the object
        // reader is restored.
        using (PdfParseContext.ContextRestoreScope readerScope = this.GetDocument().GetContext().CreateObjectReader(objects)) {
            using (PdfDocumentParser.RawModeScope rawScope = this.GetDocument().GetContext().EnterRawMode()) {
                this.contentStream = this.OpenStream(this.GetDocument().GetContext().GetPosition(), objects, true);
            }
        }
    }
    
    protected override long ReadHeader(PdfWriter writer) {
        if ((this.Previous != null)) {
            // The length is the previous section's start measured from the header offset; a start
            // of 5000 with offset 10 gives 4990.
            this.contentStream.SetLength(new long?((this.Previous.GetStart() - this.GetDocument().GetInfo().GetHeaderOffset())));
        }
        this.contentStream.SaveEntries();
        using (PdfDocumentParser.RawModeScope rawScope = this.GetDocument().GetContext().EnterRawMode()) {
            this.contentStream.Release();
        }
        // Encryption is suspended while the stream is written, because cross-reference streams are
        // stored unencrypted.
        using (PdfWriter.EncryptionSuspension suspension = writer.SuspendEncryption(true)) {
            return writer.WriteIndirectObject2(this.contentStream.Dictionary().Stream.Indirect);
        }
    }
    
    internal void AddObjectEntry(ObjectRangeList ranges, int count) {
        // A negative count means the total is taken from the ranges.
        if ((count < 0)) {
            count = ranges.GetTotalObjectCount();
        }
        this.contentStream.SetTable(ranges, count);
        this.SetEntryCount(count);
    }
    
    protected override XrefEntry2 FindEntry(int objectNumber) {
        PackedCode code;
        if ((this.contentStream.TryGetEntry(objectNumber, out code) == false)) {
            return null;
        }
        return new XrefEntry2(this, objectNumber, code);
    }
    
    internal override PdfWriterCore Load(GemBox.Pdf.PdfDocument document, DocumentContext context) {
        return new DocumentObjectWriter(document, context);
    }
}
