/*
 * Enumerates only the first count elements of an array, copying each into current as MoveNext
 * advances, so Current reads a field rather than the array.
 */
using System.Collections;
using System.Collections.Generic;

#nullable disable

internal
struct ArrayEnumerator<T> : IEnumerator<T>
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly T[] array;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly int count;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private T current;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int index;


	internal ArrayEnumerator(T[] array, int count)
	{
		this.array = array;
		this.count = count;
		this.current = default(T);
		this.index = 0;
	}


	public T Current
	{
		get { return this.current; }
	}

	public bool MoveNext()
	{
		// Once index reaches count, this call and every later one returns false and resets Current
		// to the default value.
		if (this.index >= this.count)
		{
			this.current = default(T);
			return false;
		}

		this.current = this.array[this.index];
		this.index++;
		return true;
	}

	object IEnumerator.Current
	{
		get { return this.current; }
	}

	/// <summary>
	/// Rewinds to the start; the array and count are unchanged, so the same elements are produced
	/// again.
	/// </summary>
	void IEnumerator.Reset()
	{
		this.current = default(T);
		this.index = 0;
	}

	void System.IDisposable.Dispose()
	{
	}
}
