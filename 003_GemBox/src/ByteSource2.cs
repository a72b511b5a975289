/// <summary>
/// Abstract source whose subclasses return their whole content as one byte array.
/// </summary>
internal abstract class ByteSource2
{
	public abstract byte[] GetBytes();

	protected ByteSource2()
	{
	}
}
