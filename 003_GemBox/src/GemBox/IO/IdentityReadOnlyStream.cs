/*
 * Passes every read and single-byte read straight through to the base stream without changing any
 * bytes, while the read-only, non-seekable base classes refuse writes, flushes and seeking.
 */
using System.IO;

namespace GemBox.IO
{
    internal sealed partial class IdentityReadOnlyStream : ReadOnlyTransformStream
    {
        public override int Read(byte[] buffer, int offset, int count)
        {
            return this.BaseStream.Read(buffer, offset, count);
        }

        public override int ReadByte()
        {
            return this.BaseStream.ReadByte();
        }
    }

    internal sealed partial class IdentityReadOnlyStream : ReadOnlyTransformStream
    {
        public IdentityReadOnlyStream(Stream baseStream, bool leaveOpen) : base(baseStream, leaveOpen) { }
    }
}
