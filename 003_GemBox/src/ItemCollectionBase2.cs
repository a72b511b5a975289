/*
 * Abstract base that provides the non-generic ICollection surface by forwarding Count, CopyTo and
 * enumeration to abstract members that subclasses supply. GetCursor returns whatever CreateCursor
 * produces. IsSynchronized is false and SyncRoot is null, so the collection offers no lock object
 * through ICollection.
 */
using System.Collections;
using System.Diagnostics;

internal abstract class ItemCollectionBase2 : ICollection, IEnumerable
{
	private protected ItemCollectionBase2()
	{
	}

	private protected abstract StyleBase2 CreateCursor();

	private protected abstract int __n0df03982fceaf249eab77bf1();

	private protected abstract void __n62669d798157ddedcc0d823a(System.Array array, int index);

	private protected abstract IEnumerator GetEnumeratorCore();

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public int Count => __n0df03982fceaf249eab77bf1();

	bool ICollection.IsSynchronized => false;

	object ICollection.SyncRoot => null;

	public StyleBase2 GetCursor()
	{
		return CreateCursor();
	}

	void ICollection.CopyTo(System.Array array, int index)
	{
		__n62669d798157ddedcc0d823a(array, index);
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumeratorCore();
	}
}
