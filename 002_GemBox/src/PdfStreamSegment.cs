/*
 * Immutable record of one stream piece: the PDF stream object, the data stream, a start position,
 * a count and a chunk size. All five are set once in the constructor and returned by plain
 * getters.
 */
using System.IO;
using GemBox.Pdf.Objects;

internal sealed class PdfStreamSegment
{
    private readonly PdfStream stream;
    private readonly Stream data;
    private readonly long position;
    private readonly int count;
    private readonly int chunkSize;

    public PdfStreamSegment(PdfStream stream, Stream data, long position, int count, int chunkSize)
    {
        this.stream = stream;
        this.data = data;
        this.position = position;
        this.count = count;
        this.chunkSize = chunkSize;
    }

    public PdfStream GetStream()
    {
        return stream;
    }

    public Stream GetData()
    {
        return data;
    }

    public long GetPosition()
    {
        return position;
    }

    public int GetCount()
    {
        return count;
    }

    public int GetChunkSize()
    {
        return chunkSize;
    }
}
