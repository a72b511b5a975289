/*
 * Exposes a fixed window of a seekable base stream as a read-only stream whose positions start at
 * zero. It keeps its own absolute position and moves the base stream there before each read, so
 * several views over one base stream can be read in turn without disturbing each other. Dispose
 * puts the base stream back where it was when the view was created.
 */
using System;
using System.IO;

namespace GemBox.IO
{
    internal sealed partial class ParallelViewSeekableReadOnlyStream : TransformStream
    {
        /// <summary>
        /// Absolute base-stream offset where the view begins.
        /// </summary>
        private readonly long viewPosition;
        private readonly long viewLength;
        /// <summary>
        /// Absolute offset one past the last byte of the view.
        /// </summary>
        private readonly long viewEndPosition;
        private readonly long baseStreamInitialPosition;
        /// <summary>
        /// Absolute base-stream offset of the next read, not relative to the view.
        /// </summary>
        private long position;

        private bool disposed;

        public override bool CanWrite { get { return false; } }

        public override long Position
        {
            // Converts the absolute offset to a view-relative one; a view starting at 100 with
            // position 130 reports 30.
            get { return this.position - this.viewPosition; }
            set
            {
                if (this.disposed)
                    throw new ObjectDisposedException("ParallelViewSeekableReadOnlyStream");
                // Positions past the end are accepted; reads there return 0 or -1.
                if (value < 0)
                    throw new ArgumentOutOfRangeException("Position");
                this.position = this.viewPosition + value;
            }
        }

        public override long Length { get { return this.viewLength; } }

        public override long Seek(long offset, SeekOrigin origin)
        {
            switch (origin)
            {
                // For example, at position 10 a Current offset of -4 gives 6; Begin passes the
                // offset unchanged. A negative result throws through the Position setter.
                case SeekOrigin.Current: offset += this.Position; break;
                case SeekOrigin.End: offset += this.Length; break;
            }

            return (this.Position = offset);
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (this.disposed)
                throw new ObjectDisposedException("ParallelViewSeekableReadOnlyStream");

            // Clamping keeps a read inside the view: with viewEndPosition 200, position 190 and
            // count 50, at most 10 bytes are read.
            long remainingCount = this.viewEndPosition - this.position;
            if (remainingCount <= 0)
                return 0;

            if (count > remainingCount)
                count = (int)remainingCount;

            // The shared base stream may have been moved by another reader, so it is repositioned,
            // but only when it differs to avoid a needless seek.
            if (this.BaseStream.Position != this.position)
                this.BaseStream.Position = this.position;

            var returnValue = this.BaseStream.Read(buffer, offset, count);
            // The base stream's own position after the read becomes the view's position.
            this.position = this.BaseStream.Position;
            return returnValue;
        }

        public override int ReadByte()
        {
            if (this.disposed)
                throw new ObjectDisposedException("ParallelViewSeekableReadOnlyStream");

            if (this.position >= this.viewEndPosition)
                return -1;

            if (this.BaseStream.Position != this.position)
                this.BaseStream.Position = this.position;

            var returnValue = this.BaseStream.ReadByte();
            this.position = this.BaseStream.Position;
            return returnValue;
        }

        public override void SetLength(long value)
        {
            throw TransformStream.CreateNotSupportedException();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw TransformStream.CreateNotSupportedException();
        }

        public override void WriteByte(byte value)
        {
            throw TransformStream.CreateNotSupportedException();
        }

        public override void Flush()
        {
            throw TransformStream.CreateNotSupportedException();
        }

        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                // The flag is set first so that a repeated Dispose does nothing.
                this.disposed = true;

                if (disposing)
                {
                    // Return to initial position before closing so that we can allow wrapping transform streams.
                    this.BaseStream.Position = this.baseStreamInitialPosition;
                }

                base.Dispose(disposing);
            }
        }
    }

    internal sealed partial class ParallelViewSeekableReadOnlyStream : TransformStream
    {
        public ParallelViewSeekableReadOnlyStream(long position, long length, Stream baseStream, bool leaveOpen) : base(baseStream, leaveOpen)
        {
            this.viewPosition = position;
            this.viewLength = length;
            this.viewEndPosition = position + length;
            // Captured so that Dispose can restore the base stream to this position.
            this.baseStreamInitialPosition = baseStream.Position;
            this.position = this.viewPosition;
        }
    }
}
