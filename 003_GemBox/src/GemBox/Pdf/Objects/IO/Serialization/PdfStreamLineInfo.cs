/*
 * Immutable record of a PDF stream, its data, a byte position and the line number and column at
 * that position.
 */
using System.IO;

namespace GemBox.Pdf.Objects.IO.Serialization;

internal sealed class PdfStreamLineInfo
{
    public PdfStream Stream { get; }

    public Stream Data { get; }

    public long Position { get; }

    public int LineNumber { get; }

    public int LinePosition { get; }

    public PdfStreamLineInfo(PdfStream stream, Stream data, long position, int lineNumber, int linePosition)
    {
        Stream = stream;
        Data = data;
        Position = position;
        LineNumber = lineNumber;
        LinePosition = linePosition;
    }
}
