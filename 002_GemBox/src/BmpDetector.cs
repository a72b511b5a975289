/// <summary>
/// Recognizes a block by its first two bytes and, on a match, returns the shared instance from
/// BmpFactory; any other input yields null.
/// </summary>
internal sealed class BmpDetector : IBlockDecoder
{
    public BmpDetector() { }

    public int HeaderLength => 2;

    public INamedResource DecodeBlock(System.ReadOnlySpan<byte> data) => this.IsBmp(data) ? BmpFactory.GetInstance() : null;

    private bool IsBmp(System.ReadOnlySpan<byte> data)
    {
        // Inputs shorter than two bytes are rejected before any read.
        if (data.Length >= this.HeaderLength)
        {
            short signature = System.Buffers.Binary.BinaryPrimitives.ReadInt16LittleEndian(data);
            // The bytes are read little-endian, so the first byte is the low byte of the value
            // compared here.
            return signature == 0x4D42 || signature == 0x4142;
        }

        return false;
    }
}
