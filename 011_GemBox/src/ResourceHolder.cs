/*
 * Holds a row count, a column count, a signature object, a list of scanline entries and a uint
 * memory owner, and on Dispose releases the buffers those objects own. The setters replace
 * references without disposing the old ones, so only what is set at Dispose time gets released.
 * Dispose clears no fields, so a second call repeats the same Dispose calls.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class ResourceHolder : IDisposable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int rowCount;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int columnCount;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private FrameState signature;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private List<ScanlineBuffer> entries;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IMemoryOwner<uint> buffer;
	public int GetRowCount()
	{
		return rowCount;
	}
	public void SetRowCount(int value)
	{
		rowCount = value;
	}
	public int GetColumnCount()
	{
		return columnCount;
	}
	public void SetColumnCount(int value)
	{
		columnCount = value;
	}
	public FrameState GetSignature()
	{
		return signature;
	}
	public void SetSignature(FrameState value)
	{
		signature = value;
	}
	public List<ScanlineBuffer> GetEntries()
	{
		return entries;
	}
	public void SetEntries(List<ScanlineBuffer> value)
	{
		entries = value;
	}
	public IMemoryOwner<uint> GetBuffer()
	{
		return buffer;
	}
	public void Dispose()
	{
		// The main buffer field is never assigned here, so it may be null, as may the signature,
		// its buffer and each entry buffer.
		GetBuffer()?.Dispose();
		GetSignature()?.GetBuffer()?.Dispose();
		// The entry list may be null; each listed entry's buffer is released in list order.
		if (GetEntries() != null)
		{
			foreach (ScanlineBuffer entry in GetEntries())
			{
				entry.Buffer()?.Dispose();
			}
		}
	}
}
