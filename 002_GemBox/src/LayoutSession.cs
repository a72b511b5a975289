using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class LayoutSession : IDisposable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int startIndex;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int endIndex;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private RenderState3 layoutState;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private List<BufferSlot> pendingItems;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IMemoryOwner<uint> buffer;

	public int GetStartIndex()
	{
		return this.startIndex;
	}

	public void SetStartIndex(int value)
	{
		this.startIndex = value;
	}

	public int GetEndIndex()
	{
		return this.endIndex;
	}

	public void SetEndIndex(int value)
	{
		this.endIndex = value;
	}

	public RenderState3 GetLayoutState()
	{
		return this.layoutState;
	}

	public void SetLayoutState(RenderState3 value)
	{
		this.layoutState = value;
	}

	public List<BufferSlot> GetPendingItems()
	{
		return this.pendingItems;
	}

	public void SetPendingItems(List<BufferSlot> value)
	{
		this.pendingItems = value;
	}

	public IMemoryOwner<uint> GetBuffer()
	{
		return buffer;
	}

	/// <summary>
	/// The buffer, the layout state's pixel data and each pending slot's buffer are disposed only
	/// when present, because any of them may be null; the buffer field is never assigned here.
	/// </summary>
	public void Dispose()
	{
		GetBuffer()?.Dispose();

		GetLayoutState()?.GetPixelData()?.Dispose();
		if (GetPendingItems() != null)
			foreach (BufferSlot slot in GetPendingItems())
				slot.Buffer2()?.Dispose();
	}
}
