/*
 * Wraps a raw unmanaged pointer and an element count as Memory<T> through MemoryManager, so
 * pointer-backed data can flow into span and memory APIs. Nothing is freed or pinned here, so the
 * caller must keep the memory alive and fixed.
 */
using System;
using System.Buffers;
using System.Diagnostics;

internal sealed unsafe class PointerMemory<T> : System.Buffers.MemoryManager<T> where T : unmanaged
{
#pragma warning disable CS0169, IDE0051
	#region Fields

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly void* ptr;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int length;

	#endregion
#pragma warning restore CS0169, IDE0051
	#region Constructors

	public PointerMemory(void* ptr, int length)
	{
		this.ptr = ptr;
		this.length = length;
	}

	#endregion
	#region Methods

	protected override void Dispose(bool disposing)
	{
	}

	/// <summary>
	/// The length is counted in elements of T, not in bytes.
	/// </summary>
	public override Span<T> GetSpan() => new(ptr, length);

	public override MemoryHandle Pin(int elementIndex = 0)
	{
		// The pointer is offset by elementIndex elements, and no bounds check is made against the
		// length.
		var ptr = (T*)this.ptr + elementIndex;
		System.Buffers.IPinnable p = this;
		// The handle carries no GC handle; disposing it calls Unpin, which does nothing.
		return new MemoryHandle(ptr, default, p);
	}

	public override void Unpin()
	{
	}

	#endregion
}
