/*
 * Writes a document model, under a given name, into a stream the caller provides.
 */
using System.IO;

internal interface PdfWriterBase2
{
    void Write(IDocumentModel document, string name, Stream stream);
}
