/*
 * Typed collection of Component items that forwards every public and ICollection<T> member to an
 * abstract Core method. Derived classes supply storage while this class fixes the public surface.
 * Remove, Clear, CopyTo and IsReadOnly are implemented explicitly, so they are reachable only
 * through an ICollection<T> reference, and IsReadOnly reports false.
 */
using System.Collections.Generic;
using System.Diagnostics;
internal abstract class ItemCollection<T> : WrappedCollection, ICollection<T> where T : Component {
    /// <summary>
    /// Hidden from debugger views, so only the enumerated items appear when inspecting the
    /// collection.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private protected abstract T FirstItemCore {
        get;
    }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private protected abstract T LastItemCore {
        get;
    }
    /// <summary>
    /// Being private protected, it allows only derived classes in the same assembly.
    /// </summary>
    private protected ItemCollection() {
    }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public T FirstItem {
        get {
            return FirstItemCore;
        }
    }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public T LastItem {
        get {
            return LastItemCore;
        }
    }
    public void Add(T item) {
        AddCore(item);
    }
    public bool Contains(T item) {
        return ContainsCore(item);
    }
    public IEnumerator<T> GetEnumerator() {
        return GetEnumeratorCore();
    }
    bool ICollection<T>.IsReadOnly {
        get {
            return false;
        }
    }
    bool ICollection<T>.Remove(T item) {
        return RemoveCore(item);
    }
    void ICollection<T>.Clear() {
        ClearCore();
    }
    void ICollection<T>.CopyTo(T[] array, int arrayIndex) {
        CopyToCore(array, arrayIndex);
    }
    private protected abstract void InsertCore(T item);
    private protected abstract void RemoveAtCore(T item);
    private protected abstract void AddCore(T item);
    private protected abstract bool RemoveCore(T item);
    private protected abstract void ClearCore();
    private protected abstract bool ContainsCore(T item);
    private protected abstract void CopyToCore(T[] array, int arrayIndex);
    private protected abstract IEnumerator<T> GetEnumeratorCore();
}
