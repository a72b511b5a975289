/// <summary>
/// Reads a raster frame's pixels and passes them to a derived class, converting them first when the
/// matching cache entry has a converter. CopyFrom asks the frame for its pixels. Each segment goes
/// to ConvertChunk, which looks up a cache entry by the frame's pixel format in the map from
/// GetEntries and hands the data, converted or not, to ReadChunk. CreateBuffer works from
/// CurrentEntry and the inherited interpolation field as they were left by SelectKey or the last
/// converted chunk.
/// </summary>
internal abstract class KeyedReader<TValue> : ImageSourceBase {
    private PixelFormat3 currentKey;
    private CacheEntry2<TValue> currentEntry;
    protected abstract ResourceMap<PixelFormat3, TValue> GetEntries();
    protected abstract bool ReadChunk(RasterImageFrame frame, System.ArraySegment<byte> data, int size);
    protected abstract MemoryBuffer<byte> RentBuffer(System.Buffers.ArrayPool<byte> pool, int size);
    protected KeyedReader() {
    }
    public PixelFormat3 GetCurrentKey() {
        return currentKey;
    }
    public void SetCurrentKey(PixelFormat3 key) {
        currentKey = key;
    }
    public CacheEntry2<TValue> CurrentEntry {
        get {
            return currentEntry;
        }
        set {
            currentEntry = value;
        }
    }
    public PixelFormat3 GetDefaultKey() {
        return interpolation;
    }
    public void SelectKey(PixelFormat3 key) {
        // The key is stored even when the map has no entry for it. In that case CurrentEntry keeps
        // its earlier value.
        interpolation = key;
        CacheEntry2<TValue> entry;
        if (GetEntries().TryGetValue(key, out entry)) {
            CurrentEntry = entry;
        }
    }
    private bool ConvertChunk(RasterImageFrame frame, System.ArraySegment<byte> data) {
        CacheEntry2<TValue> entry;
        // A pixel format with no entry in the map ends the chunk with false and leaves
        // CurrentEntry as it was.
        if (!GetEntries().TryGetValue(frame.GetPixelFormat(), out entry)) {
            return false;
        }
        CurrentEntry = entry;
        PixelConverter2 converter = entry.ajwc;
        MemoryBuffer<byte> buffer;
        int size;
        // With no converter on the entry, the data goes through unconverted. Its size is the
        // ComputeStride result for the frame's own format times the pixel height.
        if (converter == null) {
            KeyedReader<TValue> reader = this;
            int length;
            PixelFormat3 format;
            SetCurrentKey(format = frame.GetPixelFormat());
            reader.interpolation = format;
            length = PixelFormatExtensions.ComputeStride(frame.GetPixelFormat(), frame.__nc4b9d14dbab6598351e501c1()) * frame.GetPixelHeight();
            return ReadChunk(frame, data, length);
        }
        // A format value of zero counts as unset here. The ajwd format wins when it is set, then
        // the ajwc format; otherwise interpolation is left alone.
        if (entry.ajwd != null && (int)entry.ajwd.__ne3f01ad38a110483ea9e8dd2() != 0) {
            interpolation = entry.ajwd.__ne3f01ad38a110483ea9e8dd2();
        } else if ((int)entry.ajwc.__ne3f01ad38a110483ea9e8dd2() != 0) {
            interpolation = entry.ajwc.__ne3f01ad38a110483ea9e8dd2();
        }
        SetCurrentKey((int)entry.ajwc.__ne3f01ad38a110483ea9e8dd2() != 0 ? entry.ajwc.__ne3f01ad38a110483ea9e8dd2() : GetDefaultKey());
        size = converter.__nbbdf2a024dbae70bcabea48d(frame.__nc4b9d14dbab6598351e501c1()) * frame.GetPixelHeight();
        if (frame.GetPaints() != null) {
            converter = converter.__n59fb6538c1f843b443ffc971(frame.GetPaints());
        }
        // The converter runs in a buffer obtained from BufferFactory over the incoming data. The
        // finally block disposes that buffer even when the conversion or ReadChunk throws.
        buffer = BufferFactory<byte>.affh(data, GetBufferPool(), false).__n894678b78fea103dbd1a9e73(new System.Nullable<int>(size));
        try {
            converter.__n95c783527dccd66863631b6b(buffer.bqvr.Array, buffer.bqvr.Offset, frame.__nc4b9d14dbab6598351e501c1(), frame.GetPixelHeight());
            return ReadChunk(frame, buffer.bqvr, size);
        } finally {
            if (buffer != null) {
                buffer.Dispose();
            }
        }
    }
    protected override MemoryBuffer<byte> CreateBuffer(System.Buffers.ArrayPool<byte> pool) {
        PixelConverter2 converter = CurrentEntry.ajwd;
        int size = (converter != null ? converter.__nbbdf2a024dbae70bcabea48d(__nc4b9d14dbab6598351e501c1()) : PixelFormatExtensions.ComputeStride(GetDefaultKey(), __nc4b9d14dbab6598351e501c1())) * GetPixelHeight();
        MemoryBuffer<byte> buffer = RentBuffer(pool, size);
        if (converter != null) {
            converter.__n95c783527dccd66863631b6b(buffer.bqvr.Array, buffer.bqvr.Offset, __nc4b9d14dbab6598351e501c1(), GetPixelHeight());
            // Interpolation is updated before the next call because GetDefaultKey returns it, so
            // the size passed there is computed for the converter's format.
            if ((int)converter.__ne3f01ad38a110483ea9e8dd2() != 0) {
                interpolation = converter.__ne3f01ad38a110483ea9e8dd2();
            }
            buffer.__ndeb5e1ef66d5bf8467f597b5(PixelFormatExtensions.ComputeStride(GetDefaultKey(), __nc4b9d14dbab6598351e501c1()) * GetPixelHeight(), true);
        }
        return buffer;
    }
    public override bool CopyFrom(RasterImageFrame frame, System.Buffers.ArrayPool<byte> pool = null) {
        KeyedReader<TValue>.ReadCallback callback = new KeyedReader<TValue>.ReadCallback();
        callback.owner = this;
        callback.source = frame;
        base.CopyFrom(callback.source, pool);
        callback.result = false;
        // Each segment the frame delivers overwrites callback.result, so the return value reflects
        // the last converted segment. It is false when no segment arrives.
        callback.source.ReadPixels(new System.Action<System.ArraySegment<byte>>(callback.OnSegment), PixelFormat3.Default, null, default(DecodeOptions), null);
        return callback.result;
    }
    private sealed class ReadCallback {
        public bool result;
        public KeyedReader<TValue> owner;
        public RasterImageFrame source;
        public ReadCallback() {
        }
        internal void OnSegment(System.ArraySegment<byte> data) {
            result = owner.ConvertChunk(source, data);
        }
    }
}
