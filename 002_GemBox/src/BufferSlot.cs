/// <summary>
/// Holds per-slot state around a ByteSource: the source and capacity fixed at construction, a
/// mutable position and length, and an IMemoryOwner&lt;uint&gt; buffer set and read through paired
/// accessors. The constructor sets length through its setter, leaving position at zero and the
/// buffer null until Buffer2 is given one.
/// </summary>
internal sealed class BufferSlot
{
	#region Actual state (input parameters)

	private readonly ByteSource source;

	#endregion


	#region Contextual state

	private int position;
	private int length;
	private readonly int capacity;

	#endregion


	#region Buffer

	private System.Buffers.IMemoryOwner<uint> buffer;

	#endregion


	#region Public methods

	public BufferSlot(ByteSource source, int length, int capacity)
	{
		this.source = source;
		this.Length(length);
		this.capacity = capacity;
	}
	public ByteSource Source() { return this.source; }

	public int Position() { return this.position; }
	public void Position(int value) { this.position = value; }
	public int Length() { return this.length; }
	public void Length(int value) { this.length = value; }
	public int Capacity2() { return this.capacity; }

	public System.Buffers.IMemoryOwner<uint> Buffer2() { return this.buffer; }
	public void Buffer2(System.Buffers.IMemoryOwner<uint> value) { this.buffer = value; }

	#endregion
}
