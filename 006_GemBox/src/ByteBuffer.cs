/*
 * Base for fixed-size byte stores; subclasses report a size and may override reads.
 */
#nullable enable

internal abstract class ByteBuffer
{
	protected internal byte[] Buffer;

	public abstract int GetSize();

	protected internal ByteBuffer(int size)
	{
		Buffer = new byte[size];
	}

	public virtual byte GetByte(int index)
	{
		return Buffer[index];
	}
}
