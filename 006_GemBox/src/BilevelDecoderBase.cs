/*
 * Seeks a byte reader to a block's start offset, has a subclass decode that block into the
 * caller's span, then reports an error if decoding read past the block's end.
 */
using System;
using System.IO;

internal abstract class BilevelDecoderBase : BlockReaderBase
{
        protected abstract void ReadBlock(ByteReader stream, int forth, int index, Span<byte> span);

        protected BilevelDecoderBase(MemoryPool memoryPool, int length, int index, ImagePlacement sourceType = ImagePlacement.None) : base(memoryPool, length, index, sourceType)
        {
        }

        public void ReadBlock(ByteReader stream, ulong first, ulong forth, int index, Span<byte> span)
        {
                stream.Seek((long)first, SeekOrigin.Begin);
                this.ReadBlock(stream, (int)forth, index, span);

                // Finishing exactly at first + forth passes. Any position beyond that counts as an
                // overrun.
                if ((long)(first + forth) < stream.Position)
                        ExceptionThrower.uab(ResourceStrings.GetString(-1865278126));
        }
}
