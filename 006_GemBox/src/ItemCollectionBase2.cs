/*
 * Abstract base for a disposable collection of Handle items. Each public wrapper here calls
 * EnsureNotDisposed and then the matching Core member, so subclasses supply only the Core logic.
 * After Dispose, those wrappers throw ObjectDisposedException named with the runtime type.
 * GetCount, IndexOf, RemoveAtCore, ContainsItem and MoveItem are abstract public members with no
 * such check in this class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal abstract partial class ItemCollectionBase2 : IDisposable, IEnumerable<Handle>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool disposed;

    public abstract int GetCount();

    protected abstract Handle GetFirstItemCore();

    public abstract int IndexOf(Handle item);

    public abstract void RemoveAtCore(int index);

    public abstract bool ContainsItem(Handle item);

    public abstract void MoveItem(int oldIndex, int newIndex);

    protected abstract void DisposeCore(bool disposing);

    protected abstract IEnumerator<Handle> GetEnumeratorCore();

    protected abstract Handle GetItemCore(int index);

    protected abstract Handle SetItemCore(int index, Handle item);

    protected abstract Handle AddItemCore(Handle item);

    protected abstract Canvas3 GetStartOfItemCore(int index);

    protected abstract Canvas3 GetEndOfItemCore(int index);

    protected abstract Handle GetLastItemCore();

    protected ItemCollectionBase2()
    {
    }

    public Handle GetFirstItem()
    {
        EnsureNotDisposed();
        return GetFirstItemCore();
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public Handle this[int index]
    {
        get
        {
            EnsureNotDisposed();
            return GetItemCore(index);
        }
    }

    public Handle SetItem(int index, Handle item)
    {
        EnsureNotDisposed();
        return SetItemCore(index, item);
    }

    public Handle AddItem(Handle item)
    {
        EnsureNotDisposed();
        return AddItemCore(item);
    }

    public Canvas3 GetStartOfItem(int index)
    {
        EnsureNotDisposed();
        return GetStartOfItemCore(index);
    }

    public Canvas3 GetEndOfItem(int index)
    {
        EnsureNotDisposed();
        return GetEndOfItemCore(index);
    }

    public Handle GetLastItem()
    {
        EnsureNotDisposed();
        return GetLastItemCore();
    }

    public Handle GetLastItemFrom(Color2 color)
    {
        EnsureNotDisposed();
        // Goes to the GetLastItemCore overload that takes a color.
        return GetLastItemCore(color);
    }

    /// <summary>
    /// disposed is set only after DisposeCore returns, so if DisposeCore throws, a later Dispose
    /// call runs it again. Once disposed is set, repeat calls do nothing.
    /// </summary>
    public void Dispose()
    {
        if(disposed)
            return;

        DisposeCore(true);
        GC.SuppressFinalize(this);
        disposed = true;
    }

    public IEnumerator<Handle> GetEnumerator()
    {
        EnsureNotDisposed();
        return GetEnumeratorCore();
    }

    /// <summary>
    /// The non-generic enumerator goes through the generic one and so gets the same disposal check.
    /// </summary>
    IEnumerator IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }

    protected void EnsureNotDisposed()
    {
        if(disposed)
            ThrowObjectDisposedException(this.GetType());
    }

    /// <summary>
    /// NoInlining keeps the throw out of each caller's body.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void ThrowObjectDisposedException(Type type)
    {
        throw new ObjectDisposedException(type.Name);
    }
}
