/*
 * Holds a list of position rows, a working position buffer with its used size, and dirty, locked
 * and ready flags. Each one is read and written through plain get and set methods.
 */
using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// Because this is a struct, a copy gets its own flags and size, but it still refers to the same
/// row list and buffer array.
/// </summary>
internal struct BufferState
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly List<PackedPosition[]> rows;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool dirty;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private uint size;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool locked;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool ready;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PackedPosition[] buffer;

	public BufferState(uint capacity)
	{
		// A new state starts with an empty row list, a buffer of the given capacity and size zero.
		// It is unlocked, clean and not ready.
		rows = new List<PackedPosition[]>(5);
		buffer = new PackedPosition[capacity];
		locked = false;
		dirty = false;
		size = 0u;
		ready = false;
	}

	public readonly List<PackedPosition[]> GetRows() => rows;

	public readonly bool IsDirty() => dirty;

	public void SetDirty(bool value) => dirty = value;

	public readonly uint GetSize() => size;

	public void SetSize(uint value) => size = value;

	public readonly bool IsLocked() => locked;

	public void SetLocked(bool value) => locked = value;

	public readonly bool IsReady() => ready;

	public void SetReady(bool value) => ready = value;

	public readonly PackedPosition[] GetBuffer() => buffer;

	public void SetBuffer(PackedPosition[] value) => buffer = value;
}
