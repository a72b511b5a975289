/// <summary>
/// An immutable 14-byte record laid out with Pack = 1, so the fields sit back to back: kind (2
/// bytes), offset (4), length (4), flags (2) and checksum (2). Read reinterprets the start of a
/// byte span as this layout in the machine's native byte order and returns a copy of the first
/// header.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
internal readonly struct TableHeader
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly short kind;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly int offset;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly int length;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly short flags;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly short checksum;

	public TableHeader(short kind, int offset, int length, short flags, short checksum)
	{
		this.kind = kind;
		this.offset = offset;
		this.length = length;
		this.flags = flags;
		this.checksum = checksum;
	}

	public short GetKind()
	{
		return this.kind;
	}

	public int GetOffset()
	{
		return this.offset;
	}

	public int GetLength()
	{
		return this.length;
	}

	public short GetFlags()
	{
		return this.flags;
	}

	public short GetChecksum()
	{
		return this.checksum;
	}

	/// <summary>
	/// A span shorter than 14 bytes casts to an empty span, so indexing element 0 throws
	/// IndexOutOfRangeException.
	/// </summary>
	public static TableHeader Read(System.Span<byte> span)
	{
		return System.Runtime.InteropServices.MemoryMarshal.Cast<byte, TableHeader>(span)[0];
	}
};
