/// <summary>
/// Holds a read-only view of the half-open range from Start up to End inside a ByteBuffer2, storing
/// only offsets and a reference to the buffer. Slice returns narrower views whose positions are
/// relative to Start. ToByteSlice wraps the same range over the buffer's Data array.
/// </summary>
internal readonly struct BufferSegment
{

	#region Instance Variables (3)

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly int Start;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly int End;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly ByteBuffer2 Buffer;

	#endregion Instance Variables


	#region Constructors (1)

	public BufferSegment(int start, int end, ByteBuffer2 buffer)
	{
		Start = start;
		End = end;
		Buffer = buffer;
	}

	#endregion Constructors


	#region Properties (1)

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private string DebuggerDisplayValue
	{
		// Shows the range, its length End - Start, and the full length of the underlying Data
		// array.
		get { return string.Format(System.Globalization.CultureInfo.InvariantCulture, StringTable.GetLabel(-535786627), Start, End, End - Start, Buffer.Data.Length); }
	}

	#endregion Properties


	#region Methods (3)

	// Public methods (3) 

	public BufferSegment Slice(int offset)
	{
		// The length is whatever remains after the offset, so the slice runs up to End: with Start
		// 10, End 30 and offset 5, the length is 15 and the result covers 15 to 30.
		return Slice(offset, End - Start - offset);
	}

	public BufferSegment Slice(int offset, int length)
	{
		// The offset counts from Start, not from the beginning of the buffer; the new segment
		// shares the same Buffer.
		int start = Start + offset;
		return new BufferSegment(start, start + length, Buffer);
	}

	public ByteSegment ToByteSlice()
	{
		return new ByteSegment(Start, End, Buffer.Data);
	}

	#endregion Methods
}
