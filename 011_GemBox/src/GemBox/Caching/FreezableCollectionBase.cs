/*
 * An IList<T> on top of FreezableElement with copy-on-write storage. The inner list starts as a
 * shared, empty, read-only collection, and GetList copies it into a List<T> on the first insert,
 * remove or set. Freezing swaps the storage for a ReadOnlyCollection over an array copy, and
 * cloning swaps in a new List<T>, so a clone never shares its storage with the source. Equals and
 * GetHashCode compare element contents through CollectionEquals and CollectionHashCode rather than
 * identity.
 */
using GemBox.Caching;
using GemBox.Collections;
using SC = System.Collections;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using GemBox.Packaging.Preservation;

namespace GemBox.Caching
{
    internal abstract class FreezableCollectionBase<T> : FreezableElement, IList<T>
        where T : IEquatable<T>
    {
        /// <summary>
        /// One empty read-only instance per closed T, shared by every empty collection; GetList
        /// copies it before any write, so it is never modified.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly ReadOnlyCollection<T> EmptyCollection = new ReadOnlyCollection<T>(new T[0]);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IList<T> collection = EmptyCollection;

        protected FreezableCollectionBase()
        {
            collection = EmptyCollection;
        }

        protected FreezableCollectionBase(IEnumerable<T> collection)
        {
            this.collection = new List<T>(collection);
        }

        private T[] ToArray()
        {
            T[] array = new T[Count];
            CopyTo(array, 0);
            
            return array;
        }

        /// <summary>
        /// Any read-only storage, whether the shared empty list or a frozen ReadOnlyCollection, is
        /// copied into a fresh List&lt;T&gt; before the caller mutates it.
        /// </summary>
        private IList<T> GetList()
        {
            if (collection.IsReadOnly)
                collection = new List<T>(collection);

            return collection;
        }

        #region IList<T> interface

        public int Count
        {
            get { return collection.Count; }
        }

        /// <summary>
        /// Reports the frozen state, not the storage's own flag, which is true even for an unfrozen
        /// empty collection.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsReadOnly
        {
            get { return IsFrozen; }
        }

        public T this[int index]
        {
            get { return collection[index]; }
            set { SetItem(index, value); }
        }

        #endregion

        public sealed override bool Equals(object obj)
        {
            return Equals(obj as FreezableCollectionBase<T>);
        }

        protected bool Equals(FreezableCollectionBase<T> other)
        {
            return ReferenceEquals(this, other) || (other != null && 
                collection.CollectionEquals(other.collection));
        }

        public sealed override int GetHashCode()
        {
            // Null entries hash as 0, so collections that hold nulls still produce a hash.
            return collection.Select(p => (p == null) ? 0 : p.GetHashCode()).CollectionHashCode();
        }

        protected override void FreezeMutableFields(object argument)
        {
            if (collection.IsReadOnly == false)
                collection = new ReadOnlyCollection<T>(collection.ToArray());
        }

        protected override void CloneMutableFields()
        {
            collection = new List<T>(collection);
        }

        #region IList<T> interface

        private void InsertItem(int index, T item)
        {
            GetList().Insert(index, item);
        }

        private void RemoveItem(int index)
        {
            GetList().RemoveAt(index);
        }

        private void SetItem(int index, T item)
        {
            GetList()[index] = item;
        }

        /// <summary>
        /// Clearing swaps back to the shared empty instance rather than emptying the current list
        /// in place.
        /// </summary>
        private void ClearItems()
        {
            collection = EmptyCollection;
        }

        #endregion

        #region ICollection<T> and IList<T> interface

        public int IndexOf(T item)
        {
            return collection.IndexOf(item);
        }

        public void Insert(int index, T item)
        {
            InsertItem(index, item);
        }

        public void RemoveAt(int index)
        {
            RemoveItem(index);
        }

        public void Add(T item)
        {
            InsertItem(Count, item);
        }

        public void Clear()
        {
            ClearItems();
        }

        public bool Contains(T item)
        {
            return collection.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            collection.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Removes only the first match that IndexOf finds; returns false and changes nothing when
        /// there is none.
        /// </summary>
        public bool Remove(T item)
        {
            int index = IndexOf(item);
            if (index < 0)
                return false;

            RemoveItem(index);
            return true;
        }

        #endregion

        #region IEnumerable<T> and IEnumerable interface

        public IEnumerator<T> GetEnumerator()
        {
            return collection.GetEnumerator();
        }

        SC.IEnumerator SC.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
