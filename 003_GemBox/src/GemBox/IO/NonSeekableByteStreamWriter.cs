/*
 * Writes bytes one at a time to a stream without seeking it, tracking the byte count, line number
 * and line position itself. Write decides whether a new line starts from the previous byte and the
 * one being written, so "\r\n" counts as a single break. PeekPrevious exposes that previous byte.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace GemBox.IO
{
    internal sealed partial class NonSeekableByteStreamWriter : IByteStreamWriter
    {
        public Stream Stream { get { return this.stream; } }

        public long Position
        {
            get { return this.position; }
            // Setting is not supported; the position grows only through Write.
            set { throw new NotSupportedException(); }
        }

        public int LineNumber { get { return this.lineNumber; } }

        public int LinePosition { get { return this.linePosition; } }

        public byte PeekPrevious()
        {
            return this.previousByte;
        }

        public void Write(byte value)
        {
            // A line starts after "\n", or after a "\r" whose next byte is not "\n". For example,
            // writing 'a' first: previousByte starts as '\n', so lineNumber goes from -1 to 0, and
            // linePosition goes to 0 and then 1.
            if (this.previousByte == '\n' || (this.previousByte == '\r' && value != '\n'))
            {
                ++this.lineNumber;
                this.linePosition = 0;
            }

            this.previousByte = value;
            this.stream.WriteByte(value);
            ++this.position;
            ++this.linePosition;
        }
    }

    internal sealed partial class NonSeekableByteStreamWriter : IByteStreamWriter, IDisposable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly bool leaveOpen;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Stream stream;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private long position;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private byte previousByte = (byte)'\n';

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int lineNumber = -1;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int linePosition = -1;

        public NonSeekableByteStreamWriter(Stream stream, bool leaveOpen)
        {
            this.stream = stream;
            this.leaveOpen = leaveOpen;
        }

        public void Dispose()
        {
            // The stream is closed only when leaveOpen is false; setting it to null makes repeated
            // Dispose calls harmless.
            if (!this.leaveOpen)
            {
                if (this.stream != null)
                {
                    this.stream.Dispose();
                    this.stream = null;
                }
            }
        }
    }
}
