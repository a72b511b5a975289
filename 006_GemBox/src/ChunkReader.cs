/*
 * Immutable value that pairs a tag byte and a long offset with an optional flag, read back through
 * inlined getters. The two-argument constructor leaves the flag false, and ToString shows only the
 * tag, formatted with a format string from the resource table.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal readonly struct ChunkReader
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool flag;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte tag;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly long offset;

	public ChunkReader(byte tag, long offset) : this(tag, offset, false)
	{
	}

	public ChunkReader(byte tag, long offset, bool flag)
	{
		this.tag = tag;
		this.offset = offset;
		this.flag = flag;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool GetFlag() => flag;

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public byte GetTag() => tag;

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public long GetOffset() => offset;

	public override string ToString()
	{
		return GetTag().ToString(ResourceStrings.GetString(-1865222575));
	}
}
