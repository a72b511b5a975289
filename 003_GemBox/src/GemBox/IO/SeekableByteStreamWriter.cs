/*
 * Writes bytes to a seekable stream and tracks only the position within the current line; the
 * absolute position comes from the stream, and LineNumber always reports -1. Setting Position
 * reads back the byte before the target so the next Write can tell whether it starts a new line,
 * so the stream must allow both seeking and reading.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace GemBox.IO
{
    internal sealed partial class SeekableByteStreamWriter : IByteStreamWriter
    {
        public Stream Stream { get { return this.stream; } }

        public long Position
        {
            get { return this.stream.Position; }
            set
            {
                // There must always be a previous byte so that we can determine the line start.
                if (value == 0)
                {
                    this.stream.Position = 0;
                    this.previousByte = 0;
                    return;
                }

                // For example, setting 10 seeks to 9 and reads byte 9 into previousByte, and that
                // read leaves the stream at 10 for the next write.
                this.stream.Position = value - 1;
                var previousByte = this.stream.ReadByte();
                // If the stream ends there and ReadByte returns -1, 0 is stored instead.
                this.previousByte = (byte)(previousByte >= 0 ? previousByte : 0);
            }
        }

        public int LineNumber { get { return -1; } }

        public int LinePosition { get { return this.linePosition; } }

        public byte PeekPrevious()
        {
            return this.previousByte;
        }

        public void Write(byte value)
        {
            // A line starts after "\n", or after a "\r" that is not followed by "\n", so "\r\n"
            // resets the count only once.
            if (this.previousByte == '\n' || (this.previousByte == '\r' && value != '\n'))
                this.linePosition = 0;

            this.previousByte = value;
            this.stream.WriteByte(value);
            ++this.linePosition;
        }
    }

    internal sealed partial class SeekableByteStreamWriter : IByteStreamWriter, IDisposable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly bool leaveOpen;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Stream stream;

        /// <summary>
        /// The '\n' start value makes the first Write reset linePosition from -1 to 0 before
        /// counting that byte.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private byte previousByte = (byte)'\n';

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int linePosition = -1;

        public SeekableByteStreamWriter(Stream stream, bool leaveOpen)
        {
            this.stream = stream;
            this.leaveOpen = leaveOpen;
        }

        public void Dispose()
        {
            if (!this.leaveOpen)
            {
                // The stream is closed only when leaveOpen is false; setting it to null makes
                // repeated Dispose calls harmless.
                if (this.stream != null)
                {
                    this.stream.Dispose();
                    this.stream = null;
                }
            }
        }
    }
}
