/*
 * Reads bytes one at a time from a stream without seeking it, keeping one byte of lookahead and
 * counting position, line and line position itself. The constructor reads the first byte ahead.
 * Read moves that lookahead into the current byte and fetches the next one, while Peek and
 * ReplaceNext act on the lookahead alone. Line counting treats "\n", a lone "\r" and "\r\n" as one
 * break each.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace GemBox.IO
{
    internal sealed partial class NonSeekableByteStreamReader : IByteStreamReader
    {
        public Stream Stream { get { return this.stream; } }

        public long Position
        {
            get { return this.position; }
            // Setting is not supported; the position only advances through Read.
            set { throw new NotSupportedException(); }
        }

        public int LineNumber { get { return this.lineNumber; } }

        public int LinePosition { get { return this.linePosition; } }

        public int Peek()
        {
            return this.nextByte;
        }

        public int Read()
        {
            // A negative lookahead means end of stream, so no counters change and that negative
            // value is returned as is.
            if (this.nextByte >= 0)
            {
                var currentByte = this.currentByte;
                this.currentByte = this.nextByte;
                this.nextByte = this.stream.ReadByte();

                // A break is counted only when the byte after it is read, so the newline byte
                // stays on its own line. In "\r\n" the "\r" is skipped because a "\n" follows it,
                // and the "\n" then counts once.
                if (currentByte == '\n' || (currentByte == '\r' && this.currentByte != '\n'))
                {
                    ++this.lineNumber;
                    this.linePosition = 0;
                }

                ++this.position;
                ++this.linePosition;

                return this.currentByte;
            }

            return this.nextByte;
        }

        public void ReplaceNext(int value)
        {
            this.nextByte = value;
        }
    }

    internal sealed partial class NonSeekableByteStreamReader : IByteStreamReader, IDisposable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly bool leaveOpen;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Stream stream;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int nextByte;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private long position;

        /// <summary>
        /// Together with the -1 counters below, this start value makes the first Read raise
        /// lineNumber to 0 and report the first byte at line position 1.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int currentByte = '\n';

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int lineNumber = -1;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int linePosition = -1;

        public NonSeekableByteStreamReader(Stream stream, bool leaveOpen)
        {
            this.stream = stream;
            this.leaveOpen = leaveOpen;

            // Reading ahead here lets Peek answer before any Read.
            this.nextByte = this.stream.ReadByte();
        }

        public void Dispose()
        {
            // The stream is closed only when leaveOpen is false, and setting it to null makes a
            // second Dispose do nothing.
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
