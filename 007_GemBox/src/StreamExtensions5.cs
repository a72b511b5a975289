/*
 * Gets a MemoryStream's contents as an ArraySegment. It uses the exposed buffer when TryGetBuffer
 * allows it; otherwise it takes the segment from the single Write call that WriteTo makes on a
 * per-thread SegmentCaptureStream, which keeps the caller's array reference instead of copying
 * bytes.
 */
using System;
using System.IO;

internal static class StreamExtensions5
{
    /// <summary>
    /// ThreadStatic with lazy creation gives each thread its own capture stream, so concurrent
    /// calls do not overwrite each other's segment.
    /// </summary>
    [ThreadStaticAttribute]
    private static SegmentCaptureStream? _stream;

    private static SegmentCaptureStream Stream =>
        _stream ??= new SegmentCaptureStream();

    public static ArraySegment<byte> GetArraySegment(this MemoryStream memoryStream)
    {
        if (memoryStream.TryGetBuffer(out var buffer))
        {
            return buffer;
        }

        var wrappedStream = Stream;
        memoryStream.WriteTo(wrappedStream);
        
        return wrappedStream.TakeSegment();
    }
    
    private sealed class SegmentCaptureStream : Stream
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int _writeCount;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private ArraySegment<byte> _bufferSegment;

        public ArraySegment<byte> TakeSegment()
        {
            // More than one Write means no single segment holds the data, so default, with a null
            // array, is returned. The count then resets for the next call.
            if (_writeCount > 1)
                _bufferSegment = default;

            _writeCount = 0;
            
            return _bufferSegment;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            ++_writeCount;
            
            // Keeps a reference to the caller's array; nothing is copied.
            _bufferSegment = new ArraySegment<byte>(buffer, offset, count);
        }

        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public override bool CanRead => false;
        public override bool CanWrite => true;
        public override bool CanSeek => false;

        public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
        
        /// <summary>It is actually a no-op.</summary>
        public override void Flush()
        {
        }
    }
}
