/*
 * Allocation-free struct enumerator over the first lastIndex items of an array, so it never walks
 * the rest of the array. Because it is a struct, each copy keeps its own position. Once MoveNext
 * returns false, Current is the default value. Reset starts over from index 0, and Dispose does
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal struct FeatureEnumerator<T> : IEnumerator<T>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly T[] items;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int count;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private T current;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int index;

	internal FeatureEnumerator(T[] self, int lastIndex)
	{
		this.items = self;
		// lastIndex is an exclusive count, so a value of 3 yields items[0], items[1] and items[2].
		this.count = lastIndex;
		this.current = default;
		this.index = 0;
	}

	public T Current => current;

	public bool MoveNext()
	{
		if (index >= count)
		{
			this.current = default;
			return false;
		}

		this.current = items[this.index];
		this.index++;
		return true;
	}

	Object System.Collections.IEnumerator.Current => current;

	void System.Collections.IEnumerator.Reset()
	{
		this.current = default;
		this.index = 0;
	}

	void IDisposable.Dispose()
	{
	}
}
