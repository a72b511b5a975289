/*
 * Reads decoded pixel data through a filter chosen by the source pixel format and records which
 * format the data ends up in. CopyFrom lets the pipeline decode and hands each segment to
 * TryReadPayload, which converts it and passes it to the subclass's ReadPayload. CreateBuffer uses
 * the current entry's reverse filter when it fills a rented buffer, and that entry is set by
 * TryReadPayload or SetKeyAndLoad.
 */
using System;
using System.Buffers;

#region CacheStore<T>

internal abstract class CacheStore<T> : DecodingFilterBase
{
    #region Fields

    private PixelFormat2 currentKey;
    private TypedValueRef<T> currentEntry;

    #endregion

    protected abstract ResultDictionary<PixelFormat2, T> GetEntries();

    protected abstract bool ReadPayload(FilterPipeline a, ArraySegment<byte> b, int c);

    protected abstract IDataCursor<byte> RentBuffer(ArrayPool<byte> a, int b);

    public PixelFormat2 GetCurrentKey()
    {
        return this.currentKey;
    }

    public void SetCurrentKey(PixelFormat2 a)
    {
        this.currentKey = a;
    }

    #region Properties

    public TypedValueRef<T> CurrentEntry
    {
        get => this.currentEntry;

        set => this.currentEntry = value;
    }

    #endregion

    public PixelFormat2 GetDefaultKey()
    {
        return this.compression;
    }

    /// <summary>
    /// The default key is set even when the lookup fails, and in that case CurrentEntry keeps its
    /// previous value.
    /// </summary>
    public void SetKeyAndLoad(PixelFormat2 a)
    {
        this.compression = a;

        TypedValueRef<T> styleProvider;
        
        if (this.GetEntries().TryGetValue(a, out styleProvider))
            this.CurrentEntry = styleProvider;
    }

    private bool TryReadPayload(FilterPipeline a, ArraySegment<byte> b)
    {
        TypedValueRef<T> styleProvider;

        if (!this.GetEntries().TryGetValue(a.GetPixelFormat(), out styleProvider))
            return false;

        this.CurrentEntry = styleProvider;

        BitmapFilter normalStyle = styleProvider.reference;

        // With no forward filter, the data passes through unchanged, both keys become the source
        // format, and the size is that format's stride times height.
        if (normalStyle == null)
        {
            this.SetCurrentKey(this.compression = a.GetPixelFormat());

            int dataSize = PixelFormatExtensions.GetStride(a.GetPixelFormat(), a.GetWidth()) * a.GetHeight();

            return this.ReadPayload(a, b, dataSize);
        }
        
        // The default key takes the reverse filter's target format first, then the forward
        // filter's; if neither is set, it keeps its old value.
        if (styleProvider.reverse != null && styleProvider.reverse.GetTargetFormat() != default(PixelFormat2))
            this.compression = styleProvider.reverse.GetTargetFormat();
        else if (styleProvider.reference.GetTargetFormat() != default(PixelFormat2))
            this.compression = styleProvider.reference.GetTargetFormat();

        this.SetCurrentKey(styleProvider.reference.GetTargetFormat() != default(PixelFormat2) ? styleProvider.reference.GetTargetFormat() : this.GetDefaultKey());

        int size = normalStyle.GetStride(a.GetWidth()) * a.GetHeight();

        if (a.GetSegments() != null)
            normalStyle = normalStyle.WithSegments(a.GetSegments());

        // The buffer is grown to at least size bytes and converted in place by the filter before
        // ReadPayload sees it; it is disposed once ReadPayload returns.
        using (var array = BufferCursor<byte>.Create(b, this.GetBufferPool(), false).EnsureCapacity(size))
        {
            normalStyle.Apply(array.Segment.Array, array.Segment.Offset, a.GetWidth(), a.GetHeight());

            return this.ReadPayload(a, array.Segment, size);
        }
    }

    protected override IDataCursor<byte> CreateBuffer(ArrayPool<byte> a)
    {
        var normalStyle = this.CurrentEntry.reverse;
        // The size is the reverse filter's stride when one exists, otherwise the default key's
        // stride, times height; for example, a stride of 40 and a height of 10 give 400 bytes.
        int dataSize = (normalStyle != null ? normalStyle.GetStride(this.GetWidth()) : PixelFormatExtensions.GetStride(this.GetDefaultKey(), this.GetWidth())) * this.GetHeight();
      
        var defragmentedArray = this.RentBuffer(a, dataSize);

        if (normalStyle != null)
        {
            normalStyle.Apply(defragmentedArray.Segment.Array, defragmentedArray.Segment.Offset, this.GetWidth(), this.GetHeight());

            if (normalStyle.GetTargetFormat() != default(PixelFormat2))
                this.compression = normalStyle.GetTargetFormat();

            // This size uses the default key after it may have changed to the reverse filter's
            // target format.
            defragmentedArray.SetFlag(PixelFormatExtensions.GetStride(this.GetDefaultKey(), this.GetWidth()) * this.GetHeight(), true);
        }

        return defragmentedArray;
    }

    public override bool CopyFrom(FilterPipeline a, ArrayPool<byte> b = null)
    {
        base.CopyFrom(a, b);

        var result = false;

        // result holds the value from the last callback and stays false if Decode never calls it.
        a.Decode(x => result = this.TryReadPayload(a, x), PixelFormat2.Default, null, default(FilterDefaults), null);

        return result;
    }
}
#endregion
