// 03. PNG encoder.
internal sealed partial class PngEncoder : TextureEncoderBase<PixelFormatInfo2>
{
    /// <summary>
    /// Keyed by image format; each BiMap pairs an internal pixel format with the PNG color type and
    /// bit depth it is written as, some with a converter. The static constructor fills it once, and
    /// every instance shares it.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly System.Collections.Generic.Dictionary<ImageFormat2, BiMap<PixelFormat2, PixelFormatInfo2>> encodingTables;

    /// <summary>
    /// A jku below 8 gives ColorType2.None, anything else ColorType2.Average; a jku of 4 gives None
    /// and 8 gives Average.
    /// </summary>
    private static ColorType2 GetDefaultColorType(PixelFormatInfo2 format) => format.jku < 8 ? ColorType2.None : ColorType2.Average;

    /// <summary>
    /// With no value set, Average is reported.
    /// </summary>
    public ColorType2 GetColorType() => this.colorType.GetValueOrDefault(ColorType2.Average);

    public void SetColorType(ColorType2 value) => this.colorType = value;

    /// <summary>
    /// With no value set, level 2 is reported.
    /// </summary>
    public int GetCompressionLevel() => this.compressionLevel.GetValueOrDefault(2);

    public void SetCompressionLevel(int value) => this.compressionLevel = value;

    static PngEncoder()
    {
        // Only one key is added, default(ImageFormat2), and all the mappings below go under it.
        System.Collections.Generic.Dictionary<ImageFormat2, BiMap<PixelFormat2, PixelFormatInfo2>> tables = new();
        {
            System.Collections.Generic.Dictionary<ImageFormat2, BiMap<PixelFormat2, PixelFormatInfo2>> target = tables;
            var imageFormat = default(ImageFormat2);
            BiMap<PixelFormat2, PixelFormatInfo2> mappings = new();
            {
                BiMap<PixelFormat2, PixelFormatInfo2> map = mappings;
                var pixelFormat = PixelFormat2.BlackWhite;
                // Grayscale at 1, 2, 4 and 8 bits is written with no converter.
                var info = new PixelFormatInfo2(ColorType.Grayscale, 1);
                map.khs(pixelFormat, info);
            }
            {
                BiMap<PixelFormat2, PixelFormatInfo2> map = mappings;
                var pixelFormat = PixelFormat2.Gray2;
                var info = new PixelFormatInfo2(ColorType.Grayscale, 2);
                map.khs(pixelFormat, info);
            }
            {
                BiMap<PixelFormat2, PixelFormatInfo2> map = mappings;
                var pixelFormat = PixelFormat2.Gray4;
                var info = new PixelFormatInfo2(ColorType.Grayscale, 4);
                map.khs(pixelFormat, info);
            }
            {
                BiMap<PixelFormat2, PixelFormatInfo2> map = mappings;
                var pixelFormat = PixelFormat2.Gray8;
                var info = new PixelFormatInfo2(ColorType.Grayscale, 8);
                map.khs(pixelFormat, info);
            }
            {
                BiMap<PixelFormat2, PixelFormatInfo2> map = mappings;
                var pixelFormat = PixelFormat2.Gray16;
                var info = new PixelFormatInfo2(ColorType.Grayscale, 16);
                // PNG stores 16-bit samples most significant byte first, so 16-bit gray needs a
                // byte swap.
                map.khs(pixelFormat, info, PixelConverter.Gray16ByteSwap);
            }
            {
                BiMap<PixelFormat2, PixelFormatInfo2> map = mappings;
                var pixelFormat = PixelFormat2.Indexed1;
                // Palette indices at 1, 2, 4 and 8 bits all map to the PNG palette color type with
                // no converter.
                var info = new PixelFormatInfo2(ColorType.Palette, 1);
                map.khs(pixelFormat, info);
            }
            {
                BiMap<PixelFormat2, PixelFormatInfo2> map = mappings;
                var pixelFormat = PixelFormat2.Indexed2;
                var info = new PixelFormatInfo2(ColorType.Palette, 2);
                map.khs(pixelFormat, info);
            }
            {
                BiMap<PixelFormat2, PixelFormatInfo2> map = mappings;
                var pixelFormat = PixelFormat2.Indexed4;
                var info = new PixelFormatInfo2(ColorType.Palette, 4);
                map.khs(pixelFormat, info);
            }
            {
                BiMap<PixelFormat2, PixelFormatInfo2> map = mappings;
                var pixelFormat = PixelFormat2.Indexed8;
                var info = new PixelFormatInfo2(ColorType.Palette, 8);
                map.khs(pixelFormat, info);
            }
            {
                BiMap<PixelFormat2, PixelFormatInfo2> map = mappings;
                var pixelFormat = PixelFormat2.Rgb24;
                // Rgb24 already matches 8-bit PNG truecolor, so no converter is given.
                var info = new PixelFormatInfo2(ColorType.TrueColor, 8);
                map.khs(pixelFormat, info);
            }
            {
                BiMap<PixelFormat2, PixelFormatInfo2> map = mappings;
                var pixelFormat = PixelFormat2.Bgra32;
                var info = new PixelFormatInfo2(ColorType.TrueColorAlpha, 8);
                // PNG truecolor with alpha stores red first, so BGRA needs red and blue swapped.
                map.khs(pixelFormat, info, PixelConverter.Bgra32RedBlueSwap);
            }
            {
                BiMap<PixelFormat2, PixelFormatInfo2> map = mappings;
                var pixelFormat = PixelFormat2.Pbgra32;
                var info = new PixelFormatInfo2(ColorType.TrueColorAlpha, 8);
                // PNG alpha is not premultiplied, so premultiplied BGRA is combined with a
                // conversion to straight BGRA as well as the red and blue swap.
                map.khs(pixelFormat, info, PixelConverter.Combine(PixelConverter.Pbgra32ToBgra32, PixelConverter.Bgra32RedBlueSwap));
            }
            {
                BiMap<PixelFormat2, PixelFormatInfo2> map = mappings;
                var pixelFormat = PixelFormat2.Rgb48;
                var info = new PixelFormatInfo2(ColorType.TrueColor, 16);
                // 16-bit RGB samples need the same byte swap as 16-bit gray.
                map.khs(pixelFormat, info, PixelConverter.Rgb48ByteSwap);
            }
            {
                BiMap<PixelFormat2, PixelFormatInfo2> map = mappings;
                var pixelFormat = PixelFormat2.Rgba64;
                var info = new PixelFormatInfo2(ColorType.TrueColorAlpha, 16);
                // 16-bit RGBA samples are byte swapped for PNG as well.
                map.khs(pixelFormat, info, PixelConverter.Rgba64ByteSwap);
            }
            {
                BiMap<PixelFormat2, PixelFormatInfo2> map = mappings;
                var pixelFormat = PixelFormat2.Prgba64;
                var info = new PixelFormatInfo2(ColorType.TrueColorAlpha, 16);
                // Premultiplied 16-bit RGBA combines an unpremultiply step with the 16-bit byte
                // swap.
                map.khs(pixelFormat, info, PixelConverter.Combine(PixelConverter.Prgba64Unpremultiply, PixelConverter.Rgba64ByteSwap));
            }
            {
                BiMap<PixelFormat2, PixelFormatInfo2> map = mappings;
                var pixelFormat = PixelFormat2.Cmyk32;
                var info = new PixelFormatInfo2(ColorType.TrueColor, 8);
                // PNG has no CMYK color type, so CMYK is written as 8-bit truecolor through the
                // two combined converters.
                map.khs(pixelFormat, info, PixelConverter.Combine(PixelConverter.Bgra32ColorAdaptation, PixelConverter.Bgra32ToRgb24));
            }

            // The map is added only after every mapping is in it.
            target.Add(imageFormat, mappings);
        }
        // Published to the static field only once the dictionary is complete.
        PngEncoder.encodingTables = tables;
    }

    /// <summary>
    /// Collects the body of a chunk opened with BeginChunk until ChunkScope.Dispose writes it and
    /// empties it; null after Dispose.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.IO.MemoryStream chunkBuffer;

    /// <summary>
    /// Writer built over the output stream; each chunk's type and data go through it, and it is
    /// released together with chunkBuffer.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private qp chunkWriter;

    /// <summary>
    /// The base gets the stream together with ImageFormat2.Png, 0 and false.
    /// </summary>
    public PngEncoder(System.IO.Stream stream) : base(new(stream, ImageFormat2.Png, 0, false))
    {
        this.chunkBuffer = new();
        this.chunkWriter = new(stream, true);

        // Called last, once the chunk buffer and writer are in place.
        this.khz(false);
    }

    /// <summary>
    /// Null until SetColorType is called; GetColorType then supplies Average.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ColorType2? colorType;

    /// <summary>
    /// Null until SetCompressionLevel is called; GetCompressionLevel then supplies 2.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int? compressionLevel;

    /// <summary>
    /// Returns the shared static table itself, so every encoder sees the same mappings.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    protected override System.Collections.Generic.IDictionary<ImageFormat2, BiMap<PixelFormat2, PixelFormatInfo2>> GetEncodingTables() => PngEncoder.encodingTables;

    /// <summary>
    /// The entry length for a PNG format comes from its jkw.
    /// </summary>
    protected override int GetEntryLength(PixelFormatInfo2 format) => format.jkw();

    protected override void EncodeCore(RasterImage image, System.ArraySegment<byte> data, PixelFormatInfo2 sourceFormat, PixelFormatInfo2 targetFormat, PixelFormat2 pixelFormat)
    {
        // The data segment starts at data.Offset, and its length is ImageMath.amor of jkw and the
        // width, times the height; an amor result of 30 with a height of 5 passes 150 bytes. An
        // empty key and value list is passed as the last argument.
        this.WriteImage(
            image.Width(),
            image.__n0eeaa02d111b4e8164b8bcec(),
            targetFormat,
            image.DpiX(),
            image.DpiY(),
            image.GetPixelData(),
            false,
            default,
            image.GetPalette(),
            null,
            new(
                data.Array,
                data.Offset,
                ImageMath.amor(targetFormat.jkw(), image.Width()) * image.__n0eeaa02d111b4e8164b8bcec()),
            null,
            System.Array.Empty<System.Collections.Generic.KeyValuePair<string, string>>());
    }

    public override void Dispose()
    {
        // chunkBuffer being null marks the chunk fields as released, so a second Dispose only
        // reaches base.Dispose.
        if (this.chunkBuffer != null)
        {
            this.chunkBuffer.Dispose();
            this.chunkWriter.Dispose();

            this.chunkBuffer = null;
            this.chunkWriter = null;
        }

        // The base is disposed after the chunk fields are released.
        base.Dispose();
    }

    /// <summary>
    /// Data written into chunkBuffer before the returned scope is disposed becomes one chunk of
    /// this type.
    /// </summary>
    private ChunkScope BeginChunk(ChunkType type) => new(this, type);

    private void WriteChunk(ChunkType type, byte[] buffer, int offset, int count)
    {
        // PNG chunks begin with a 4-byte big-endian length and then the type; the length goes
        // straight to khw() while the type and data go through chunkWriter, so this order must be
        // kept.
        StreamExtensions2.WriteInt32BigEndian(this.khw(), count);
        StreamExtensions2.WriteInt32BigEndian(this.chunkWriter, (int)type);
        this.chunkWriter.Write(buffer, offset, count);
        // chunkWriter gets the output stream for its last step, and the call after it ends the
        // chunk.
        this.chunkWriter.lJ9Iq5Cm22tnRQt14M(this.khw());
        this.chunkWriter.E6FyqICJima4Tb15uTX4xPBYeArH4();
    }

    // 01. PNG IDAT chunk stream.
    private sealed class IdatStream : System.IO.Stream
    {
        /// <summary>
        /// Owner whose WriteChunk receives each full buffer and the final partial one.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly PngEncoder encoder;

        /// <summary>
        /// Rented from the shared pool with at least 64 KiB; the pool may hand back a larger array,
        /// and chunks fill to buffer.Length, so an IDAT chunk can be bigger than 65,536 bytes.
        /// Returned and set to null on Dispose.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private byte[] buffer;

        /// <summary>
        /// Bytes in buffer not yet written as a chunk.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int length;

        internal IdatStream(PngEncoder encoder)
        {
            this.encoder = encoder;
            this.buffer = System.Buffers.ArrayPool<byte>.Shared.Rent(1 << 16);
        }

        public override bool CanRead => false;

        public override bool CanSeek => false;

        public override bool CanWrite => true;

        public override long Length => throw new System.NotSupportedException();

        public override long Position
        {
            get => throw new System.NotSupportedException();
            set => throw new System.NotSupportedException();
        }

        /// <summary>
        /// Does nothing, so a partly filled buffer leaves only when the stream is disposed.
        /// </summary>
        public override void Flush()
        {
        }

        public override int Read(byte[] buffer, int offset, int count) => throw new System.NotSupportedException();

        public override long Seek(long offset, System.IO.SeekOrigin origin) => throw new System.NotSupportedException();

        public override void SetLength(long value) => throw new System.NotSupportedException();

        public override void Write(byte[] buffer, int offset, int count)
        {
            // Copies in pieces that fit the free space and writes a chunk each time the buffer
            // fills; with a 65,536-byte buffer holding 65,000 bytes, a 1,000-byte write puts in
            // 536, writes a chunk, then starts the next chunk with the other 464.
            while (count > 0)
            {
                var copied = System.Math.Min(this.buffer.Length - this.length, count);
                System.Buffer.BlockCopy(buffer, offset, this.buffer, this.length, copied);

                this.length += copied;
                offset += copied;
                count -= copied;

                // Flushing as soon as the buffer is full keeps free space above zero for the next
                // copy.
                if (this.length == this.buffer.Length)
                {
                    this.FlushChunk();
                }
            }
        }

        public override void WriteByte(byte value)
        {
            // No space check is needed, because Write and this method both flush a full buffer at
            // once.
            this.buffer[this.length++] = value;

            if (this.length == this.buffer.Length)
            {
                this.FlushChunk();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // buffer being null marks a finished dispose, so repeated calls do nothing here.
            if (disposing && this.buffer != null)
            {
                // Only a non-empty remainder is written, so no empty IDAT chunk follows data that
                // ended exactly at a buffer boundary.
                if (this.length > 0)
                {
                    this.FlushChunk();
                }

                // Returned only after the last chunk is written, since writing the chunk reads
                // from this array.
                System.Buffers.ArrayPool<byte>.Shared.Return(this.buffer);
                this.buffer = null;
            }

            base.Dispose(disposing);
        }

        private void FlushChunk()
        {
            this.encoder.WriteChunk(ChunkType.IDAT, this.buffer, 0, this.length);
            // Resetting the length reuses the same array for the next chunk.
            this.length = 0;
        }
    }

    // 03. PNG chunk context.
    private readonly struct ChunkScope : System.IDisposable
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly PngEncoder encoder;

        /// <summary>
        /// The chunk type written when the scope is disposed.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly ChunkType type;

        // 01. Constructor.
        internal ChunkScope(PngEncoder encoder, ChunkType type)
        {
            this.encoder = encoder;
            this.type = type;
        }

        // 02. Cleanup.
        public void Dispose()
        {
            // Holds everything written into the encoder's chunk buffer since the scope began.
            var buffer = this.encoder.chunkBuffer;

            var output = this.encoder.khw();
            var writer = this.encoder.chunkWriter;

            // The chunk length is the buffer's current MemoryStream length.
            var length = (int)buffer.Length;
            StreamExtensions2.WriteInt32BigEndian(output, length);
            StreamExtensions2.WriteInt32BigEndian(writer, (int)this.type);
            // GetBuffer gives the underlying array without a copy; only the first length bytes
            // belong to the chunk, and the rest may be spare capacity.
            writer.Write(buffer.GetBuffer(), 0, length);
            writer.lJ9Iq5Cm22tnRQt14M(output);
            // Emptying the buffer lets the next scope start with no data, while MemoryStream keeps
            // its capacity for reuse.
            buffer.SetLength(0);
            writer.E6FyqICJima4Tb15uTX4xPBYeArH4();
        }
    }
}
