/// <summary>
/// Holds two optional encoder settings, an int limit and a FilterType filter method. Each Encode or
/// EncodeAsync call wraps this instance in a new EncodingContext and hands the work on.
/// </summary>
sealed class EncoderOptions : EncoderBase, IOptionalValue
{
    private int? limit;
    /// <summary>
    /// Null until SetFilterMethod is called, and read back through Region.
    /// </summary>
    private FilterType? filterMethod;

    public EncoderOptions()
    {
    }

    public int? Limit() { return limit; }

    public void SetLimit(int? value) { limit = value; }

    public FilterType? Region() { return filterMethod; }

    public void SetFilterMethod(FilterType? value) { filterMethod = value; }

    public void Encode<TPixel>(BufferDescriptor<TPixel> buffer, System.IO.Stream stream) where TPixel : unmanaged, IElement<TPixel> { Encoder.wdr<TPixel>(new EncodingContext(this), buffer, stream); }

    public System.Threading.Tasks.Task EncodeAsync<TPixel>(BufferDescriptor<TPixel> buffer, System.IO.Stream stream, System.Threading.CancellationToken cancellationToken)
        where TPixel : unmanaged, IElement<TPixel> { return Encoder.wdq<TPixel>(new EncodingContext(this), buffer, stream, cancellationToken); }

    public void Encode(System.Collections.Generic.IEnumerable<byte[][]> rows, int width, int height, ExportSettings settings, System.IO.Stream stream)
    {
        EncodingContext context = new EncodingContext(this);
        // Passes a default token, so this overload cannot be cancelled.
        context.Encode(rows, width, height, settings, stream, default(System.Threading.CancellationToken));
    }
}
