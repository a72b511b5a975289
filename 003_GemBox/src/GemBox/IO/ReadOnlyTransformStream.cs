/*
 * Base for transform streams that only read. It reports CanRead true and CanWrite false, leaves
 * Read abstract for derived classes, and seals Write, WriteByte and Flush so each throws the
 * exception from TransformStream. Refusing to seek is inherited from NonSeekableTransformStream.
 */
using System.IO;

namespace GemBox.IO
{
    internal abstract partial class ReadOnlyTransformStream : NonSeekableTransformStream
    {
        public sealed override bool CanRead { get { return true; } }
        public sealed override bool CanWrite { get { return false; } }

        public abstract override int Read(byte[] buffer, int offset, int count);

        public sealed override void Write(byte[] buffer, int offset, int count)
        {
            throw TransformStream.CreateNotSupportedException();
        }

        public sealed override void WriteByte(byte value)
        {
            throw TransformStream.CreateNotSupportedException();
        }

        /// <summary>
        /// Flush throws like the write methods instead of doing nothing.
        /// </summary>
        public sealed override void Flush()
        {
            throw TransformStream.CreateNotSupportedException();
        }
    }

    internal abstract partial class ReadOnlyTransformStream : NonSeekableTransformStream
    {
        protected ReadOnlyTransformStream(Stream baseStream, bool leaveOpen) : base(baseStream, leaveOpen) { }
    }
}
