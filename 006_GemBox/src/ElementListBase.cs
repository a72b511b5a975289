/*
 * Provides a non-generic ICollection base whose public and explicit interface members each forward
 * to a private-protected abstract core method that derived lists implement. It reports itself as
 * unsynchronized with a null SyncRoot, and its public GetEnumerator returns ContentBase rather
 * than IEnumerator.
 */
using System;
using System.Collections;
using System.Diagnostics;

internal abstract class ElementListBase : ICollection
{
	private protected ElementListBase()
	{
	}

	public ContentBase GetEnumerator()
	{
		return GetEnumeratorCore();
	}

	private protected abstract ContentBase GetEnumeratorCore();

	[DebuggerBrowsable( DebuggerBrowsableState.Never )]
	public int Count
	{
		get { return CountCore(); }
	}

	private protected abstract int CountCore();

	bool ICollection.IsSynchronized
	{
		get { return false; }
	}

	object ICollection.SyncRoot
	{
		get { return null; }
	}

	void ICollection.CopyTo( Array array, int index )
	{
		CopyToCore( array, index );
	}

	private protected abstract void CopyToCore( Array array, int index );

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetUntypedEnumeratorCore();
	}

	private protected abstract IEnumerator GetUntypedEnumeratorCore();
}
