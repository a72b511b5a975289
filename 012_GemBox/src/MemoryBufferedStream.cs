/*
 * Makes a forward-only wrapped stream seekable by keeping everything read or written in a
 * MemoryStream. A read pulls from the inner stream only the bytes the request reaches past the
 * buffered end; Length and seeks from the end pull the rest. flushedLength marks the prefix that
 * already matches the inner stream: writes are refused before it, and Flush copies only the tail
 * after it. The inner stream is reached through aGuJKjyjl4hzmUl4d8().
 */
using System;
using System.Diagnostics;
using System.IO;

internal sealed class MemoryBufferedStream : WrapperStream
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    bool sourceExhausted;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    long flushedLength;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    MemoryStream buffer = new MemoryStream();
    public MemoryBufferedStream(Stream stream) : base(stream, false) { }
    public override bool CanSeek
    {
        get
        {
            return !amfx();
        }
    }
    public override long Position
    {
        get
        {
            return buffer.Position;
        }
        set
        {
            buffer.Position = value;
        }
    }
    public override long Length
    {
        get
        {
            // Length is known only after the source has been read to its end.
            if (!sourceExhausted) ReadToEnd();
            return buffer.Length;
        }
    }
    public override long Seek(long offset, SeekOrigin origin)
    {
        if (origin == SeekOrigin.End && !sourceExhausted) ReadToEnd();
        return buffer.Seek(offset, origin);
    }
    public override int Read(byte[] data, int offset, int length)
    {
        if (!sourceExhausted)
        {
            // Bytes the request reaches past the buffered end; e.g. Position 90, Length 100,
            // length 30 gives 20.
            int count = (int)(buffer.Position - buffer.Length + length);
            if (count > 0)
            {
                // Written bytes must reach the inner stream first, because flushedLength is moved
                // to the new end below and would otherwise skip them.
                Flush();
                long position = buffer.Position;
                buffer.Position = buffer.Length;
                // New data is appended at the buffer end, and amdj's result becomes
                // sourceExhausted; Position is restored afterwards so the read starts where the
                // caller left it.
                sourceExhausted = StreamHelper.amdj(aGuJKjyjl4hzmUl4d8(), buffer, count);
                flushedLength = buffer.Length;
                buffer.Position = position;
            }
        }
        return buffer.Read(data, offset, length);
    }
    public override void Write(byte[] data, int offset, int length)
    {
        // Bytes before flushedLength were already sent to or read from the inner stream, so
        // changing them is refused with amfy()'s exception.
        if (Position < flushedLength) throw WrapperStream.amfy();
        buffer.Write(data, offset, length);
    }
    public override void WriteByte(byte value)
    {
        if (Position < flushedLength) throw WrapperStream.amfy();
        buffer.WriteByte(value);
    }
    public override void Flush()
    {
        buffer.Flush();
        // Copying only past flushedLength keeps repeated Flush calls from writing the same bytes
        // twice.
        if (buffer.Length - flushedLength > 0)
        {
            long position = buffer.Position;
            buffer.Position = flushedLength;
            buffer.CopyTo(aGuJKjyjl4hzmUl4d8());
            flushedLength = buffer.Length;
            buffer.Position = position;
        }
        aGuJKjyjl4hzmUl4d8().Flush();
    }
    protected override void Dispose(bool disposing)
    {
        // Clearing the field makes a second Dispose skip the buffer.
        if (buffer != null)
        {
            buffer.Dispose();
            buffer = null;
        }
        base.Dispose(disposing);
    }
    private void ReadToEnd()
    {
        // Flush first for the same reason as in Read: flushedLength jumps to the end below.
        Flush();
        long position = buffer.Position;
        buffer.Position = buffer.Length;
        aGuJKjyjl4hzmUl4d8().CopyTo(buffer);
        flushedLength = buffer.Length;
        sourceExhausted = true;
        buffer.Position = position;
    }
}
