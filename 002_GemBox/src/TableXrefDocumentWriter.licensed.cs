/*
 * Writes a PDF whose cross-reference section is a table rather than a stream. BuildDocument
 * creates a table-type cross-reference writer and serializes the changed objects. It appends them
 * and collects entries for the existing and newly returned objects together with the cloned
 * catalog. It then merges in the document's trailer and hands the section to the output writer.
 */
using System.Linq;
using GemBox.Pdf;
using GemBox.Pdf.Objects;

internal sealed class TableXrefDocumentWriter : PdfDocumentWriterBase
{
    internal TableXrefDocumentWriter(PdfDocument document, DocumentContext context) : base(document, context)
    {
    }

    /// <inheritdoc />
    protected override XrefSection BuildDocument()
    {
        var trailerWriter = new PdfCrossReferenceStream(GetContext(), PdfWriteMode.Writing, PdfCrossReferenceType.Table);
        trailerWriter.Link(null);
        trailerWriter.GetTableCache().SetDocument(GetDocument());
        var catalogIndirectObject = AddClonedObject(trailerWriter);
        // The returned collection is used three times: it is appended to the output, its Count
        // sizes the entry list, and it is concatenated after IndirectObjects so that every written
        // object gets an entry.
        var resolvedIndirectObjectsNoStream = PdfWriterBase.SerializeChangedObjects(trailerWriter.CrossRefWriter, null, IndirectObjects, null, out var objectBatches);
        AppendObjects(resolvedIndirectObjectsNoStream);
        var xrefEntries = CreateXrefEntries(resolvedIndirectObjectsNoStream.Count);
        CollectXrefEntries(Enumerable.Concat<PdfIndirectObject>(IndirectObjects, resolvedIndirectObjectsNoStream), catalogIndirectObject, xrefEntries);
        trailerWriter.Initialize(new ObjectRangeList(xrefEntries), -1, null);
        // The document's own trailer is merged only after Initialize has set the entry list, and
        // before Read receives the output Writer.
        PdfWriterBase.MergeTrailerDictionary(trailerWriter.CrossRefWriter.GetTrailer(), GetDocument().GetTrailer(), null);
        trailerWriter.Read(Writer);
        return trailerWriter;
    }
}
