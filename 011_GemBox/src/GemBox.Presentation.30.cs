/// <summary>
/// Holds fixed-length arrays of 16-bit samples with a rate, parses a fixed-layout binary header,
/// and wraps caches in a filter adapter. Sample buffers are built through Create, which picks the
/// subclass from the record's Mode, and Dump prints the samples ten per row. The header reader
/// parses all its fields in one pass during construction, skipping unused values, and builds the
/// 64-bit size from two 32-bit halves. The Wrap extensions get a context for the cache and pass a
/// filter adapter, optionally with bounds, to the cache's Apply.
/// </summary>
internal abstract class SampleBuffer2 : BufferBase
{
    protected internal int sampleRate;

    /// <summary>
    /// The array length equals the constructor's length, and GetSample indexes it directly, so an
    /// index outside 0 to length-1 throws IndexOutOfRangeException.
    /// </summary>
    protected internal short[] samples;

    protected internal SampleBuffer2(int length, int sampleRate)
        : base(null, length)
    {
        this.samples = new short[length];
        this.sampleRate = sampleRate;
    }

    protected internal SampleBuffer2(IndexedRecord record, int length, int sampleRate)
        : base(record, length)
    {
        this.sampleRate = sampleRate;
        this.samples = new short[length];
    }

    public override string ToString()
    {
        var stringBuilder = new System.Text.StringBuilder("[IC" + "onstantData: ");
        stringBuilder.Append("rows=" + this.sampleRate.ToString());
        stringBuilder.Append(", columns=" + this.sampleRate.ToString());
        return stringBuilder.Append(']').ToString();
    }

    public virtual string Dump()
    {
        var stringBuilder = new System.Text.StringBuilder("IC" + "onstantData: start = 0x" + BufferBase.NewLine);
        stringBuilder.Append("rows=" + this.sampleRate.ToString() + BufferBase.NewLine);
        var i = 0;
        // Full rows come from integer division. For example, count 23 gives rows at offsets 0 and
        // 10, and the trailing loop then prints the 3 samples from 20. When count is a multiple of
        // ten, the trailing line has only its label.
        for (; i < this.count / 10; i++)
        {
            stringBuilder.Append("0x" + (10 * i).ToString() + " : ");
            for (var k = 0; k < 10; k++)
            {
                stringBuilder.Append(this.samples[10 * i + k].ToString()).Append(' ');
            }

            stringBuilder.Append(BufferBase.NewLine);
        }

        stringBuilder.Append("0x" + (10 * i).ToString() + " : ");
        for (var l = 0; l < this.count % 10; l++)
        {
            stringBuilder.Append(this.samples[10 * i + l].ToString() + " ");
        }

        stringBuilder.Append(BufferBase.NewLine + BufferBase.NewLine);
        return stringBuilder.ToString();
    }

    public static SampleBuffer2 Create(IndexedRecord record, int length, int sampleRate)
    {
        // Mode 1 selects the gamma lookup subclass, and any other value gives a plain buffer.
        if (record.Mode == 1)
        {
            return new GammaLookupTable(record, length, sampleRate);
        }

        return new PlainSampleBuffer(record, length, sampleRate);
    }

    public short GetSample(int index)
    {
        return this.samples[index];
    }
}
internal sealed class HeaderReader : HeaderBase
{
    private DataReader reader;

    private Volume volume;

    internal HeaderReader(Volume volume, DataReader reader, uint offset, string sourceName)
        : base(offset)
    {
        this.volume = volume;
        this.reader = reader;
        // Read uses volume and reader, so both must be assigned before it runs. SourceName is set
        // only after parsing finishes.
        this.Read();
        this.SourceName = sourceName;
    }

    private void Read()
    {
        this.SetName(this.reader.ReadString(64));
        // Fields are read in the stored order, and this 16-bit value is read only to move past it.
        this.reader.ReadUInt16();
        this.SetColorModel((ColorModel2)this.reader.ReadByte());
        this.SetCompression((CompressionType)this.reader.ReadByte());
        this.SetWidth(this.reader.ReadUInt32());
        this.SetHeight(this.reader.ReadUInt32());
        this.SetDepth(this.reader.ReadUInt32());
        var array = new byte[16];
        this.reader.ReadBytes(array);
        this.SetId(new System.Guid(array));
        this.SetOffset(this.reader.ReadUInt32());
        // These two 32-bit values are read and discarded so that the flags and size fields that
        // follow stay aligned.
        this.reader.ReadInt32();
        this.reader.ReadInt32();
        this.SetFlags(this.reader.ReadUInt32());
        var low = this.reader.ReadUInt32();
        var high = this.reader.ReadUInt32();
        // On volumes with 512-byte blocks the high half is dropped, so high 1 and low 5 give a
        // size of 5 instead of 4294967301.
        if (this.volume.GetBlockSize() == 512 && high != 0U)
        {
            high = 0U;
        }

        this.SetSize(((ulong)high << 32) + low);
    }
}
internal static class FilterExtensions3
{
    public static CacheBase Wrap(this CacheBase cache)
    {
        // GetOrAdd supplies the context the adapter is built from. The second overload differs
        // only in passing bounds to Apply.
        return cache.Apply(new FilterAdapter(ContextExtensions.GetOrAdd(cache)));
    }

    public static CacheBase Wrap(this CacheBase cache, BoxRect bounds)
    {
        return cache.Apply(new FilterAdapter(ContextExtensions.GetOrAdd(cache)), bounds);
    }
}
