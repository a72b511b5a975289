/// <summary>
/// Base for payloads that supply their whole content as a byte array through GetBytes.
/// </summary>
internal abstract class BinaryPayload
{
    public abstract byte[] GetBytes();

    protected BinaryPayload()
    {
    }
}
