/// <summary>
/// Accepts a block of at least 11 bytes when bytes 6 to 10 match either of two fixed five-byte
/// sequences or the first two bytes are 0xFF, 0xD8, returning the ProviderSingleton instance, and
/// null otherwise.
/// </summary>
internal sealed class JpegDetector : IBlockDecoder
{
    public JpegDetector() { }

    public int HeaderLength => 11;

    public INamedResource DecodeBlock(System.ReadOnlySpan<byte> data) => this.IsJpeg(data) ? ProviderSingleton.GetInstance() : null;

    /// <summary>
    /// The length test runs first, so even the two-byte check needs 11 bytes.
    /// </summary>
    private bool IsJpeg(System.ReadOnlySpan<byte> data) => data.Length >= this.HeaderLength && (this.HasJfifMarker(data) || this.HasExifMarker(data) || this.HasStartMarker(data));

    private bool HasJfifMarker(System.ReadOnlySpan<byte> data) => data[6] == 0x4A && data[7] == 0x46 && data[8] == 0x49 && data[9] == 0x46 && data[10] == 0x00;

    private bool HasExifMarker(System.ReadOnlySpan<byte> data) => data[6] == 0x45 && data[7] == 0x78 && data[8] == 0x69 && data[9] == 0x66 && data[10] == 0x00;

    private bool HasStartMarker(System.ReadOnlySpan<byte> data) => data[0] == 0xFF && data[1] == 0xD8;
}
