/*
 * Whether cross-references are stored as a classic table or as a stream.
 */
namespace GemBox.Pdf;

internal enum PdfCrossReferenceType
{
    Table,
    Stream
}
