internal sealed partial class PdfDocumentReader : PdfDocumentBase {
    /// <summary>
    /// No URI is given, and the stream is read with the shared read-only load options.
    /// </summary>
    internal PdfDocumentReader(System.IO.Stream stream) : base((System.Uri)null, stream, LoadOptions) {
    }
    static PdfDocumentReader() {
        LoadOptions = new GemBox.Pdf.PdfLoadOptions {
            ReadOnly = true
        };
        // The start-xref pattern is built once for the type and reused by ReadXref for every
        // reader.
        StartXrefPattern = RegexFactory.Create(ResourceStrings.ResolveString(1898149758), System.Text.RegularExpressions.RegexOptions.ExplicitCapture | System.Text.RegularExpressions.RegexOptions.CultureInvariant);
    }
    protected override PdfHeader ReadXref() {
        return GetDocumentContext().GetContext().ReadHeader(StartXrefPattern);
    }
    protected override XrefSection OpenReader() {
        // The startxref value read from the file is offset by the header position before seeking.
        // The table is then initialised at that position.
        long num = GetDocumentContext().GetInfo().GetHeaderOffset();
        long num2 = GetDocumentContext().GetContext().ReadStartXref();
        CrossReferenceTableWriter obj = CreateXrefWriter(num, num2, GetDocumentContext());
        obj.Initialize();
        return obj;
    }
    protected override void CheckEndOfData() {
        // The base end-of-data check runs only when the reader's start lies past the header
        // offset.
        if (GetDocumentContext().GetReader().GetStart() > GetDocumentContext().GetInfo().GetHeaderOffset()) {
            base.CheckEndOfData();
        }
    }
    private static CrossReferenceTableWriter CreateXrefWriter(long headerOffset, long position, DocumentContext context) {
        // Non-negative positions are relative to the header: a header at 10 and a startxref of 500
        // seek to 510. A negative value seeks to the header itself.
        if (position >= 0) {
            position += headerOffset;
        } else {
            position = headerOffset;
        }
        context.GetContext().Seek(position);
        return new CrossReferenceTableWriter(context, PdfWriteMode.Reading, false);
    }
}
