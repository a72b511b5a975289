/// <summary>
/// Abstract base whose subclasses each supply their whole content as a byte array.
/// </summary>
internal abstract class ByteSource2
{
    protected ByteSource2()
    {
    }

    public abstract byte[] GetBytes();
}
