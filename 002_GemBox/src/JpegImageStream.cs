/*
 * BufferedStreamBase variant that reports CompressionType2.Jpeg from GetCursor and ignores
 * SkipBytes and SetLeaveOpen calls, leaving everything else to the base.
 */
using System.IO;

internal sealed class JpegImageStream : BufferedStreamBase
{
    public JpegImageStream(Stream stream, MemoryPoolBase pool, int width, int height, DecodeBuffer options = DecodeBuffer.None)
        : base(stream, pool, width, height, options)
    {
    }

    public override CompressionType2 GetCursor()
    {
        return CompressionType2.Jpeg;
    }

    public override void SkipBytes(int count)
    {
    }

    protected override void SetLeaveOpen(bool value)
    {
    }
}
