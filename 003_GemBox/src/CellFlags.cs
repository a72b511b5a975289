/*
 * Immutable value holding a cell's hidden, locked and merged flags and its outline level. The
 * constructor sets all four once and the getters only read them, so changing any flag means
 * building a new instance.
 */
using System.Diagnostics;

internal readonly struct CellFlags
{
	public CellFlags(bool isHidden, bool isLocked, bool isMerged, ushort outlineLevel)
	{
		this.hidden = isHidden;
		this.locked = isLocked;
		this.merged = isMerged;
		this.outlineLevel = outlineLevel;
	}

	public bool IsHidden()
	{
		return this.hidden;
	}

	public bool IsLocked()
	{
		return this.locked;
	}

	public bool IsMerged()
	{
		return this.merged;
	}

	public ushort GetOutlineLevel()
	{
		return this.outlineLevel;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool hidden;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool locked;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool merged;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ushort outlineLevel;
}
