using System.IO;

internal sealed partial class LzwFilter
{
    /// <summary>
    /// Applies LZW decoding to the encoded data.
    /// </summary>
    private sealed partial class LzwDecodeStream : StreamReaderBase
    {
        /// <summary>
        /// The whole input is decoded into memory on the first Read. Later reads come from that
        /// buffer.
        /// </summary>
        private MemoryStream decoded;
        private readonly LzwDecoder decoder = new LzwDecoder();

        public LzwDecodeStream(Stream stream) : base(stream, false)
        {
        }

        /// <summary>
        /// Reads the data into byte array.
        /// </summary>
        /// <param name="buffer">Data buffer.</param>
        /// <param name="index">The byte offset in the buffer to start copying the data to.</param>
        /// <param name="count">The number of bytes to copy.</param>
        public override int Read(byte[] buffer, int index, int count)
        {
            if (decoded == null)
            {
                var inputStream = GetInnerStream();
                decoded = new MemoryStream();
                decoder.Decode(inputStream, decoded);
                decoded.Position = 0;
            }

            return decoded.Read(buffer, index, count);
        }
    }
}
