/*
 * Base for non-generic collections: subclasses supply counting, copying and enumeration through
 * four abstract hooks, and every public or explicit member forwards to one of them. It reports
 * itself as unsynchronized and returns null for SyncRoot, so it offers callers no lock object.
 */
using System;
using System.Collections;

internal abstract class WrappedCollection : ICollection, IEnumerable
{
    private protected abstract Component CreateTypedEnumerator();

    private protected abstract int CountItems();

    private protected abstract void CopyItems(Array array, int index);

    private protected abstract IEnumerator CreateEnumerator();

    private protected WrappedCollection()
    {
    }

    public Component Enumerate()
    {
        return CreateTypedEnumerator();
    }

    public int Count
    {
        get
        {
            return CountItems();
        }
    }

    bool ICollection.IsSynchronized
    {
        get
        {
            return false;
        }
    }

    object ICollection.SyncRoot
    {
        get
        {
            return null;
        }
    }

    void ICollection.CopyTo(Array array, int index)
    {
        CopyItems(array, index);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return CreateEnumerator();
    }
}
