/*
 * Exposes the first length elements of an array as pinnable memory. GetSpan slices the array to
 * that length, pinning hands back the array itself, and Dispose frees nothing.
 */
using System;
using System.Diagnostics;

internal sealed class ArrayMemoryManager<T> : PinnableMemory<T> where T : struct
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly T[] array;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int length;

	/// <summary>
	/// length is not checked against the array here; GetSpan throws if it is larger than
	/// array.Length.
	/// </summary>
	public ArrayMemoryManager(T[] array, int length)
	{
		this.array = array;
		this.length = length;
	}

	public ArrayMemoryManager(T[] array)
		: this(array, array.Length)
	{
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public T[] Buffer
	{
		get
		{
			return array;
		}
	}

	public int GetLength()
	{
		return length;
	}

	public override Span<T> GetSpan()
	{
		return Buffer.AsSpan(0, GetLength());
	}

	protected override void Dispose(bool disposing)
	{
	}

	protected override object GetPinnedObject()
	{
		return Buffer;
	}
}
