/*
 * Reads bytes from a seekable stream with one byte of lookahead and takes its position from the
 * stream instead of counting. Setting Position seeks the stream and refills the lookahead.
 * LineNumber and LinePosition always report -1.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace GemBox.IO
{
    internal sealed partial class SeekableByteStreamReader : IByteStreamReader
    {
        public Stream Stream { get { return this.stream; } }

        public long Position
        {
            get
            {
                // The lookahead byte has already been taken from the stream, so the logical
                // position is one behind. For example, after the constructor and five Reads the
                // stream is at 6 and Position reports 5.
                if (this.nextByte >= 0)
                    return this.stream.Position - 1;

                return this.stream.Position;
            }
            set
            {
                this.stream.Position = value;
                // Refilling the lookahead makes Peek and Read return the byte at the new position.
                this.nextByte = this.stream.ReadByte();
            }
        }

        public int LineNumber { get { return -1; } }

        public int LinePosition { get { return -1; } }

        public int Peek()
        {
            return this.nextByte;
        }

        public int Read()
        {
            // A negative lookahead means end of stream, so the stream is not read again.
            if (this.nextByte >= 0)
            {
                var currentByte = this.nextByte;
                this.nextByte = this.stream.ReadByte();
                return currentByte;
            }

            return this.nextByte;
        }

        /// <summary>
        /// Only the lookahead changes, not the stream. Setting a negative value makes Peek and Read
        /// report end, and the Position getter then stops subtracting one.
        /// </summary>
        public void ReplaceNext(int value)
        {
            this.nextByte = value;
        }
    }

    internal sealed partial class SeekableByteStreamReader : IByteStreamReader, IDisposable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly bool leaveOpen;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Stream stream;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int nextByte;

        public SeekableByteStreamReader(Stream stream, bool leaveOpen)
        {
            this.stream = stream;
            this.leaveOpen = leaveOpen;

            // Reading ahead here lets Peek answer before any Read.
            this.nextByte = this.stream.ReadByte();
        }

        public void Dispose()
        {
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
