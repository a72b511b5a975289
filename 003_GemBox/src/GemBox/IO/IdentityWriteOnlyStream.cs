/*
 * Forwards each write, single-byte write and flush unchanged to the base stream, so it adds no
 * transformation on top of the write-only, non-seekable stream it derives from.
 */
using System.IO;

namespace GemBox.IO
{
    internal sealed partial class IdentityWriteOnlyStream : WriteOnlyTransformStream
    {
        public override void Write(byte[] buffer, int offset, int count)
        {
            this.BaseStream.Write(buffer, offset, count);
        }

        public override void WriteByte(byte value)
        {
            this.BaseStream.WriteByte(value);
        }

        /// <summary>
        /// Flush reaches the base stream as well, so a flush of this wrapper is a flush of the
        /// stream beneath it.
        /// </summary>
        public override void Flush()
        {
            this.BaseStream.Flush();
        }
    }

    internal sealed partial class IdentityWriteOnlyStream : WriteOnlyTransformStream
    {
        public IdentityWriteOnlyStream(Stream baseStream, bool leaveOpen) : base(baseStream, leaveOpen) { }
    }
}
