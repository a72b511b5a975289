/// <summary>
/// Holds a fixed array of three ByteBuffer2 instances, all created up front.
/// </summary>
internal sealed class TripleBuffer
{
	readonly ByteBuffer2[] items;

	public TripleBuffer()
	{
		items = new ByteBuffer2[3];
		for (int i = 0; i < 3; i++)
			GetItems()[i] = new ByteBuffer2();
	}

	public ByteBuffer2[] GetItems() => items;
}
