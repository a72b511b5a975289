using System.IO;

internal sealed partial class LzwFilter
{
    /// <summary>
    /// Applies the actual LZW encoding to the image data.
    /// </summary>
    private sealed partial class LzwEncodeStream : BufferedStreamBase
    {
        /// <summary>
        /// All written bytes are buffered in memory. Compression happens only on Dispose, so
        /// nothing reaches the inner stream until the stream is disposed.
        /// </summary>
        private MemoryStream data = new MemoryStream();
        private readonly LzwEncoder encoder = new LzwEncoder();

        public LzwEncodeStream(Stream stream) : base(stream, false)
        {
        }

        /// <summary>
        /// Reads the data from byte array.
        /// </summary>
        /// <param name="buffer">Data buffer.</param>
        /// <param name="index">The byte offset in the source to start copying the data from.</param>
        /// <param name="count">The number of bytes to copy.</param>
        public override void Write(byte[] buffer, int index, int count)
        {
            data.Write(buffer, index, count);
        }

        protected override void Dispose(bool disposing)
        {
            // The null check makes a second Dispose call harmless, and encoding must finish before
            // base.Dispose releases the inner stream.
            if ((disposing) && (data != null))
            {
                data.Position = 0;
                var outputStream = GetInnerStream();
                encoder.Encode(data, outputStream);
                data.Dispose();
                data = null;
            }
            base.Dispose(disposing);
        }
    }
}
