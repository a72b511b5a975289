/*
 * Abstract decoder that takes a RasterImage's pixel data and hands it to the subclass's
 * DecodeChunk, first passing it through a PixelConverter when the image's format calls for one.
 * CopyStateFrom reads the image's pixels and sends the segment to DecodeSegment. DecodeSegment
 * looks up the format in GetEntries, stores the entry in CurrentEntry, and derives root and
 * Options from the entry. CreateOutputBuffer later reads CurrentEntry and Options, so it relies on
 * a successful decode having set them first.
 */
using System;
using System.Buffers;

internal abstract class DecoderBase<T0> : BufferedTransformBase
{
    /// <summary>
    /// Format that the decoded data is stored in, written by DecodeSegment; it is separate from
    /// Options, which GetCurrentRoot exposes.
    /// </summary>
    private PixelFormat2 root;

    private EncodedPayload<T0> currentEntry;

    protected abstract BiMap<PixelFormat2, T0> GetEntries();

    protected abstract bool DecodeChunk(RasterImage image, ArraySegment<byte> segment, int length);

    protected abstract PooledBuffer3<byte> RentBuffer(ArrayPool<byte> pool, int length);

    protected DecoderBase() { }

    public PixelFormat2 GetRoot() => root;

    public void SetRoot(PixelFormat2 value) => root = value;

    public EncodedPayload<T0> CurrentEntry { get => currentEntry; set => currentEntry = value; }

    public PixelFormat2 GetCurrentRoot() => Options;

    public void SetCurrentRoot(PixelFormat2 value)
    {
        Options = value;

        // Options changes even when value has no entry, and in that case CurrentEntry keeps its
        // previous entry.
        if (this.GetEntries().TryGetValue(value, out EncodedPayload<T0> entry))
            this.CurrentEntry = entry;
    }

    private bool DecodeSegment(RasterImage image, ArraySegment<byte> segment)
    {
        // An image format with no entry is not decoded, which makes CopyStateFrom return false.
        if (!this.GetEntries().TryGetValue(image.GetFormat(), out EncodedPayload<T0> entry))
            return false;

        this.CurrentEntry = entry;

        PixelConverter converter = entry.Converter;
        if (converter is null)
        {
            this.SetRoot(image.GetFormat());
            this.Options = image.GetFormat();

            // Without a converter the bytes pass through unchanged, and their length is the stride
            // of the image's own format times its height.
            int length = ImageMath.GetStride(image.GetFormat(), image.Width()) * image.Height();

            return this.DecodeChunk(image, segment, length);
        }
        else
        {
            if (entry.OutputConverter != null && entry.OutputConverter.OutputFormat() != default(PixelFormat2))
                this.Options = entry.OutputConverter.OutputFormat();
            else if (entry.Converter.OutputFormat() != default(PixelFormat2))
                this.Options = entry.Converter.OutputFormat();

            this.SetRoot(entry.Converter.OutputFormat() != default(PixelFormat2)
                ? entry.Converter.OutputFormat() : this.GetCurrentRoot());

            // The size comes from the converter's stride and is computed before any palette is
            // attached.
            int size = converter.GetStride(image.Width()) * image.Height();

            if (image.GetPalette() != null)
                converter = converter.WithPalette(image.GetPalette());

            // The segment is wrapped in a pooled buffer of size bytes, converted, and passed to
            // DecodeChunk; the buffer is disposed as soon as DecodeChunk returns.
            using (PooledBuffer3<byte> buffer = BufferFactory<byte>.Create(segment, this.GetPool(), false).WithLength(size))
            {
                converter.Convert(buffer.Segment.Array, buffer.Segment.Offset,
                    image.Width(), image.Height());

                return this.DecodeChunk(image, buffer.Segment, size);
            }
        }
    }

    protected override PooledBuffer3<byte> CreateOutputBuffer(ArrayPool<byte> pool)
    {
        PixelConverter converter = this.CurrentEntry.OutputConverter;

        // The length is the output converter's stride, or the stride of the current root format,
        // multiplied by the height.
        int length = (converter != null
            ? converter.GetStride(this.Width())
            : ImageMath.GetStride(this.GetCurrentRoot(), this.Width())) * this.Height();

        PooledBuffer3<byte> buffer = this.RentBuffer(pool, length);

        if (converter != null)
        {
            converter.Convert(buffer.Segment.Array, buffer.Segment.Offset, this.Width(), this.Height());

            if (converter.OutputFormat() != default(PixelFormat2))
                this.Options = converter.OutputFormat();

            // Options is updated before this line, so the buffer is resized to the stride of the
            // converter's output format whenever that format is not default.
            buffer.Configure(ImageMath.GetStride(this.GetCurrentRoot(), this.Width()) * this.Height(), true);
        }

        return buffer;
    }

    public override bool CopyStateFrom(RasterImage image, ArrayPool<byte> pool = null)
    {
        base.CopyStateFrom(image, pool);

        bool result = false;
        // The result is set inside the ReadPixels callback and stays false if the callback never
        // runs.
        image.ReadPixels((segment) => { result = this.DecodeSegment(image, segment); }, PixelFormat2.Default, null, default(BlockLayout), null);

        return result;
    }
}
