/// <summary>
/// Codec parameters fixed to CompressionStrategy.EAcs for a given size, with equality left to the
/// base class.
/// </summary>
internal sealed class cpk(int width, int height) : CodecParameters(CompressionStrategy.EAcs, width, height), System.IEquatable<cpk>
{
    public bool Equals(cpk? other)
        => base.Equals(other);
}
