/*
 * Immutable record of one byte value, the long position it belongs to, and a flag that the
 * two-argument constructor leaves false.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal readonly struct FlaggedByte
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool flag;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte value;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly long offset;

	public FlaggedByte(byte data, long position)
		: this(data, position, reWrite: false)
	{
	}

	public FlaggedByte(byte data, long position, bool reWrite)
	{
		value = data;
		offset = position;
		flag = reWrite;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool GetFlag()
	{
		return flag;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public byte GetValue()
	{
		return value;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public long GetOffset()
	{
		return offset;
	}

	/// <summary>
	/// Formats the byte with a format string from the resource table.
	/// </summary>
	public override string ToString()
	{
		return GetValue().ToString(ResourceStrings.ResolveString(1898417289));
	}
}
