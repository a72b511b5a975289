/*
 * An ObjectWriter that sends characters and strings to a StreamWriter, which it disposes with
 * itself. Accept flushes, replays everything written so far after the UTF-8 preamble into another
 * writer, then restores the stream position. Write(Stream) flushes pending text first so copied
 * bytes land after it.
 */
using System.Diagnostics;
using System.IO;
using System.Text;

internal sealed class WriterSink : ObjectWriter
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly StreamWriter writer;

    public WriterSink(PdfSourceGroup group, StreamWriter writer)
        : base(group)
    {
        this.writer = writer;
    }

    public StreamWriter GetWriter() => writer;

    public override ObjectWriter Accept(ObjectWriter target)
    {
        GetWriter().Flush();
        Stream baseStream = GetWriter().BaseStream;
        long position = baseStream.Position;
        byte[] preamble = Encoding.UTF8.GetPreamble();
        // Reading starts at byte 3, the length of the UTF-8 preamble, so the byte-order mark is
        // not replayed.
        baseStream.Position = preamble.Length;
        target.Write(baseStream);
        // Restoring the position lets later writes continue at the end instead of overwriting
        // replayed content.
        baseStream.Position = position;
        return this;
    }

    public override ObjectWriter Write(char value)
    {
        writer.Write(value);
        return this;
    }

    public override ObjectWriter Write(char value, int count)
    {
        for (int index = 0; index < count; index++)
        {
            writer.Write(value);
        }

        return this;
    }

    public override ObjectWriter Write(string value)
    {
        writer.Write(value);
        return this;
    }

    public override ObjectWriter Write(System.IO.Stream stream)
    {
        writer.Flush();
        stream.CopyTo(writer.BaseStream);
        return this;
    }

    public override void Dispose()
    {
        base.Dispose();
        writer.Dispose();
    }
}
