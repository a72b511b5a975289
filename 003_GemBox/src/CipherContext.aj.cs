/*
 * Encodes or decodes a byte record in a buffered stream by rotating each byte left three bits and
 * XORing it with a byte from a 16-byte cycle of the document's secret key. BeginRecord fixes where
 * the record starts and ends, then transforms the part that fits in the current buffer, with the
 * key index counted from the record end plus the stream's start offset.
 */
using System;

internal sealed partial class CipherContext : DocumentEncryptor
{
    private sealed class CipherStream : BlockTransformStream
    {
        private readonly int startOffset;

        /// <summary>
        /// Set by InitializeCipher; TransformBuffer reaches the secret key through it, so it must
        /// be set before any transform.
        /// </summary>
        private CipherContext context;

        private int blockStart;

        private int blockEnd;

        public CipherStream(CipherContext header, System.IO.Stream stream, int position)
            : base(stream, int.MaxValue,
                   header.bufferSize, header)
        {
            startOffset = position;
        }

        protected override void InitializeCipher(DocumentEncryptor other) =>
                this.context = (CipherContext)other;

        protected override CipherBlock ProcessBlock(CipherBlock decryptor, int offset) =>
            this.context.ProcessBlock(decryptor, offset);

        protected override int TransformBuffer(int position, bool readOnly)
        {
            const int key = 3;
            var decPos = (int)GetPosition();
            var chunk = this.context.GetDocument().GetEncryptor().GetSecretKey().GetBytes();
            var encData = GetBuffer();
            var decData = GetScratchBuffer();

            // decPos indicates a block starting point and
            // decryptStart the position in the block.
            var decryptStart = decPos & GetBlockMask();
            // Offset into the key for the first byte.
            var decryptBlockStart = this.startOffset + this.blockEnd + (decPos - this.blockStart);

            int i;
            // Stops at the record end or after position bytes, whichever comes first; each byte is
            // read from the scratch buffer and written to the main buffer at the same in-buffer
            // offset.
            for (i = 0; decPos + i < this.blockEnd && i < position; i++)
            {
                var c = decData[decryptStart + i];
                c = RotateBits(c, key);
                // Only the low four bits of the index are kept, so the key repeats every 16 bytes
                // and must hold at least 16. Example: startOffset 0 and a 20-byte record starting
                // at 100 give blockEnd 120, so the byte at 100 uses key byte 120 & 15 = 8.
                c ^= chunk[(decryptBlockStart + i) & 15];
                encData[decryptStart + i] = c;
            }

            return position;
        }

        /// <summary>
        /// Rotates the bits of <paramref name="value"/> to the left.
        /// </summary>
        /// <param name="value">The byte to rotate.</param>
        /// <param name="count">The number of bits to shift.</param>
        /// <returns>The rotated byte.</returns>
        private byte RotateBits(byte value, int count) =>
            (byte)(((value & 0xff) << count) | CryptoFactory.ShiftRight(value & 0xff, 8 - count));

        public override void BeginRecord(int byteCount)
        {
            var decPos = (int)GetPosition();
            var decData = GetBuffer();
            var blockMask = GetBlockMask();

            this.blockStart = decPos;
            this.blockEnd = this.blockStart + byteCount;

            // Caps the work at the space left in the buffer: with a 1024-byte buffer, an in-buffer
            // offset of 1000 and byteCount 50, only 24 bytes are transformed now.
            var decryptLength = Math.Min(byteCount, decData.Length - (decPos & blockMask));
            TransformBuffer(decryptLength, readOnly: true);
        }
    }
}
