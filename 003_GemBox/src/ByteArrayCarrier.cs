/// <summary>
/// Wraps a byte array by passing it straight to the jvn base constructor.
/// </summary>
internal sealed class ByteArrayCarrier : jvn
{
    internal ByteArrayCarrier(byte[] data) : base(data)
    {
    }
}
