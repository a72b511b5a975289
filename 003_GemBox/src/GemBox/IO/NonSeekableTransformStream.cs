/*
 * Base for transform streams that do not seek. It seals Position, Length, Seek and SetLength so
 * each throws the exception built by TransformStream, and it reports CanSeek as false, so derived
 * classes cannot turn seeking back on.
 */
using System.IO;

namespace GemBox.IO
{
    internal abstract partial class NonSeekableTransformStream : TransformStream
    {
        public sealed override bool CanSeek { get { return false; } }

        public sealed override long Position
        {
            get { throw CreateNotSupportedException(); }
            set { throw CreateNotSupportedException(); }
        }

        public sealed override long Length { get { throw CreateNotSupportedException(); } }

        public sealed override long Seek(long offset, SeekOrigin origin)
        {
            throw CreateNotSupportedException();
        }

        public sealed override void SetLength(long value)
        {
            throw CreateNotSupportedException();
        }
    }

    internal abstract partial class NonSeekableTransformStream : TransformStream
    {
        protected NonSeekableTransformStream(Stream baseStream, bool leaveOpen) : base(baseStream, leaveOpen) { }
    }
}
