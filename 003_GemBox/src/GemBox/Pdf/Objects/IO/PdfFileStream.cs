/*
 * Wraps an arbitrary Stream so PDF code gets one stream type that can always seek and that reports
 * and enforces its own write permission. Open resolves a path through StreamHelper, and the
 * constructor then picks a wrapper in GetBaseStream: readable or read-write streams are wrapped
 * only when they cannot seek, and write-only streams are always wrapped. Every Stream override
 * delegates to the chosen base stream through the Stream property, which throws once the object is
 * disposed. CopyTo moves the content into another instance's base stream and then adopts that
 * stream, its Uri and its write flag.
 */
using GemBox.Binary;
using GemBox.IO;
using System;
using System.Diagnostics;
using System.IO;

namespace GemBox.Pdf.Objects.IO
{
    internal sealed class PdfFileStream : Stream
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal Uri Uri { get; private set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private Stream baseStream;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private bool writable;

        /// <summary>
        /// The writable flag is passed to StreamHelper.Open and also stored, so Write and SetLength
        /// check it later. A null result from StreamHelper.Open is the only case turned into
        /// PlatformNotSupportedException.
        /// </summary>
        internal static PdfFileStream Open(string path, bool write, bool writable)
        {
            if (path == null)
                throw new ArgumentNullException(nameof(path));

            var stream = StreamHelper.Open(path, write, writable, out var uri);
            if (stream == null)
                throw new PlatformNotSupportedException(".NET platform on which the current code is executing doesn't support retrieving System.IO.Stream from a non-file path. As a workaround, use overload that accepts System.IO.Stream instead of System.String path.");

            return new PdfFileStream(uri, stream, writable);
        }

        internal PdfFileStream(Uri uri, Stream stream, bool writable)
        {
            if (stream == null)
                throw new ArgumentNullException(nameof(stream));

            Uri = uri;
            baseStream = GetBaseStream(uri, stream);
            this.writable = writable;
        }

        /// <summary>
        /// Readable streams that can seek are returned as they are, and only non-seekable ones get
        /// a transform wrapper. A write-only stream is wrapped whatever its CanSeek value. A stream
        /// that can neither read nor write fails with InvalidPdfFileException.
        /// </summary>
        private static Stream GetBaseStream(Uri uri, Stream stream)
        {
            if (stream.CanRead && stream.CanWrite)
                return stream.CanSeek ? stream : new InReadWriteOutSeekTransformStream(stream);

            if (stream.CanRead)
                return stream.CanSeek ? stream : new InReadOutSeekTransformStream(stream);

            if (stream.CanWrite)
                return new InWriteOutReadSeekTransformStream(stream);

            throw new InvalidPdfFileException(Messages.InvalidPdfFileStream(uri), 0);
        }

        /// <summary>
        /// Every delegating member goes through this property, so use after Dispose throws
        /// ObjectDisposedException. The Can* properties read the field directly and report false
        /// instead of throwing.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Stream Stream
        {
            get
            {
                if (baseStream == null)
                    throw new ObjectDisposedException(nameof(PdfFileStream));

                return baseStream;
            }
        }

        #region Stream

        public override bool CanRead => baseStream?.CanRead ?? false;
        /// <summary>
        /// Both the stored flag and the base stream must allow writing. Write, WriteByte and
        /// SetLength check only the flag, so when the base stream is read-only the call reaches it
        /// and it rejects the write.
        /// </summary>
        public override bool CanWrite => writable && (baseStream?.CanWrite ?? false);
        public override bool CanSeek => baseStream?.CanSeek ?? false;

        public override long Position { get => Stream.Position; set => Stream.Position = value; }
        public override long Length => Stream.Length;

        public override int ReadTimeout { get => Stream.ReadTimeout; set => Stream.ReadTimeout = value; }
        public override int WriteTimeout { get => Stream.WriteTimeout; set => Stream.WriteTimeout = value; }

        public override int Read(byte[] buffer, int offset, int count) => Stream.Read(buffer, offset, count);
        public override int ReadByte() => Stream.ReadByte();

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (!writable)
                throw new NotSupportedException("Stream is not writable");

            Stream.Write(buffer, offset, count);
        }

        public override void WriteByte(byte value)
        {
            if (!writable)
                throw new NotSupportedException("Stream is not writable");

            Stream.WriteByte(value);
        }

        public override void Flush() => Stream.Flush();
        public override long Seek(long offset, SeekOrigin origin) => Stream.Seek(offset, origin);

        public override void SetLength(long value)
        {
            if (!writable)
                throw new NotSupportedException("Stream is not writable");

            Stream.SetLength(value);
        }

        #endregion

        /// <summary>
        /// The whole source is copied from position 0 into the destination, and then this instance
        /// disposes its own base stream and takes over the destination's. For example, a reader at
        /// position 500 is still at 500 afterwards, but in the new stream. After the call both
        /// objects refer to the same underlying stream, so disposing either one disposes it for
        /// both.
        /// </summary>
        internal void CopyTo(PdfFileStream destination)
        {
            var position = baseStream.Position;
            baseStream.Position = 0;
            destination.baseStream.Position = 0;

            baseStream.CopyTo(destination.baseStream);
            baseStream.Dispose();

            baseStream = destination.baseStream;
            baseStream.Position = position;

            writable = destination.writable;
            Uri = destination.Uri;
        }

        /// <summary>
        /// The field is nulled even when disposing is false, so any later member that goes through
        /// the Stream property throws ObjectDisposedException.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                baseStream?.Dispose();

            baseStream = null;
            base.Dispose(disposing);
        }

        public override string ToString() => Uri?.ToString() ?? base.ToString();
    }
}
