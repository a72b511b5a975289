#nullable enable

internal abstract class ByteBuffer
{
	/// <summary>
	/// Derived classes may replace the array; GetByte reads whatever it holds then.
	/// </summary>
	protected internal byte[] Buffer;

	public abstract int GetSize();

	protected internal ByteBuffer(int a)
	{
		Buffer = new byte[a];
	}

	public virtual byte GetByte(int a)
	{
		// An index outside the array throws IndexOutOfRangeException.
		return Buffer[a];
	}
}
