using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace GemBox.Pdf.Content
{
    #region PdfSubpathCollection (public)

    /// <summary>
    /// Represents a collection of line string subpaths. This class cannot be inherited.
    /// </summary>
    /// <remarks>
    /// <para>
    /// A path may consist of any number of disconnected subpaths and may intersect itself in
    /// arbitrarily complicated ways.
    /// </para>
    /// <para>
    /// At the time a path is constructed using the PDF content generation operators, there is
    /// always a <i>current point</i>. Each drawing operator tells how to update the current point when
    /// it completes.
    /// </para>
    /// </remarks>
	[DebuggerDisplay("Count = {Count}"), DebuggerTypeProxy(typeof(GemBox.Collections.EnumerableDebugView<PdfSubpath>))]
    internal sealed class PdfSubpathCollection : IList<PdfSubpath>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly PdfPathContent parent;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly List<PdfSubpath> items;


        internal PdfSubpathCollection(PdfPathContent parent) : this(parent, new List<PdfSubpath>())
        {

        }

        internal PdfSubpathCollection(PdfPathContent parent, List<PdfSubpath> items)
        {
            this.parent = parent;
            this.items = items;
            // Adopts the supplied list as it is, without checking for existing parents, so callers
            // must pass subpaths that are not in another collection.
            items.ForEach(item => item.parent = this);
        }


        #region IList Members (public)

        /// <summary>
        /// Gets the number of elements actually contained in the collection.
        /// </summary>
        /// <returns>The number of elements actually contained in the collection.</returns>
        [Obfuscation(Exclude = true)]
        public int Count => items.Count;

        /// <summary>
        /// Gets or sets the element at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the element to get or set.</param>
        /// <returns>The element at the specified index.</returns>
        /// <exception cref="ArgumentException">Subpath is already contained in some <see cref="PdfSubpathCollection"/>.
        /// Use <see cref="PdfSubpath.Clone"/> to create a copy that is not contained in any <see cref="PdfSubpathCollection"/>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is not a valid index in this <see cref="PdfSubpathCollection"/>.</exception>
        public PdfSubpath this[int index]
        {
            get { return items[index]; }
            set
            {
                VerifySubpath(value, "value");

                // The replaced subpath is detached so it can be reused, and the new one must not
                // already belong to any collection.
                items[index].parent = null;
                value.parent = this;
                items[index] = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Adds a subpath to this collection.
        /// </summary>
        /// <param name="subpath">The subpath to add.</param>
        /// <exception cref="ArgumentException">Subpath is already contained in some <see cref="PdfSubpathCollection"/>.
        /// Use <see cref="PdfSubpath.Clone"/> to create a copy that is not contained in any <see cref="PdfSubpathCollection"/>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="subpath"/> is <c>null</c>.</exception>
        public void Add(PdfSubpath subpath)
        {
            VerifySubpath(subpath, "subpath");

            subpath.parent = this;
            items.Add(subpath);
            OnChanged();
        }

        /// <summary>
        /// Inserts the specified subpath at the specified position.
        /// </summary>
        /// <param name="index">The positon at which to insert the subpath.</param>
        /// <param name="subpath">The subpath to insert.</param>
        /// <exception cref="ArgumentException">Subpath is already contained in some <see cref="PdfSubpathCollection"/>.
        /// Use <see cref="PdfSubpath.Clone"/> to create a copy that is not contained in any <see cref="PdfSubpathCollection"/>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="subpath"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is not a valid index in this <see cref="PdfSubpathCollection"/>.</exception>
        public void Insert(int index, PdfSubpath subpath)
        {
            VerifySubpath(subpath, "subpath");

            subpath.parent = this;
            items.Insert(index, subpath);
            OnChanged();
        }

        /// <summary>
        /// Removes the subpath at the specified index of the collection.
        /// </summary>
        /// <param name="index">The zero-based index of the subpath to remove from the collection.</param>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is not a valid index in this <see cref="PdfSubpathCollection"/>.</exception>
        public void RemoveAt(int index)
        {
            items[index].parent = null;
            items.RemoveAt(index);
            OnChanged();
        }

        /// <summary>
        /// Removes the specified subpath from this collection.
        /// </summary>
        /// <param name="subpath">The subpath to remove.</param>
        /// <returns><c>true</c> if <paramref name="subpath"/> was successfully removed from this collection; otherwise, <c>false</c>.
        /// This method also returns <c>false</c> if <paramref name="subpath"/> is not found in the original collection.</returns>
        public bool Remove(PdfSubpath subpath)
        {
            int index = this.IndexOf(subpath);
            if (index >= 0)
            {
                RemoveAt(index);
                // RemoveAt has already raised the change, so the path receives the change
                // notification twice.
                OnChanged();
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Removes all the subpaths from this collection.
        /// </summary>
        public void Clear()
        {
            if (items.Count > 0)
            {
                items.ForEach(item => item.parent = null);
                items.Clear();
                OnChanged();
            }
        }

        /// <summary>
        /// Determines whether this collection contains a specific element.
        /// </summary>
        /// <param name="subpath">The subpath in question.</param>
        /// <returns><c>true</c> if <paramref name="subpath"/> is found in this collection; otherwise, <c>false</c>.</returns>
        public bool Contains(PdfSubpath subpath)
        {
            // Membership is decided by the parent link rather than a search, which makes the check
            // constant time.
            return subpath?.parent == this;
        }

        /// <summary>
        /// Determines the index of a specific subpath in this collection.
        /// </summary>
        /// <param name="subpath">The subpath to locate in this collection.</param>
        /// <returns>The index of <paramref name="subpath"/> if found in this collection; otherwise, -1.</returns>
        public int IndexOf(PdfSubpath subpath)
        {
            // The parent check avoids a linear search for subpaths that belong elsewhere.
            if (subpath == null || subpath.parent != this)
                return -1;
            return items.IndexOf(subpath);
        }

        /// <summary>
        /// Copies the entire collection to a compatible one-dimensional <see cref="Array" />,
        /// starting at the specified index of the target array.
        /// </summary>
        /// <param name="array">The target to copy the elements to.</param>
        /// <param name="arrayIndex">The zero-based index at which copying starts.</param>
        public void CopyTo(PdfSubpath[] array, int arrayIndex)
        {
            items.CopyTo(array, arrayIndex);
        }

        /// <exclude/>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool ICollection<PdfSubpath>.IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>Enumerator.</returns>
        public IEnumerator<PdfSubpath> GetEnumerator() => items.GetEnumerator();

        /// <exclude/>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion


        /// <summary>
        /// Applies the specified transformation to all subpaths contained in this collection.
        /// </summary>
        /// <param name="transform">Transformation that specifies the line offsets in one coordinate system and their corresponding line offsets in another coordinate system.</param>
        /// <exception cref="ArgumentException">Applying transformation resulted with a line having a coordinate outside [<see cref="PdfConstants.MinimumCoordinate"/>,<see cref="PdfConstants.MaximumCoordinate"/>].</exception>
        public void Transform(PdfMatrix transform)
        {
            // An identity matrix leaves every point unchanged, so the change notification is
            // skipped too.
            if (transform.IsIdentity)
                return;

            // Each subpath's own parent is set, so a subpath can belong to at most one collection
            // at a time.
            for (int i = 0, lenght = items.Count; i < lenght; i++)
                items[i].Transform(ref transform);

            OnChanged();
        }

        /// <exception cref="ArgumentException">Subpath is already contained in some <see cref="PdfSubpathCollection"/>.
        /// Use <see cref="PdfSubpath.Clone"/> to create a copy that is not contained in any <see cref="PdfSubpathCollection"/>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="subpath"/> is <c>null</c>.</exception>
        private static void VerifySubpath(PdfSubpath subpath, string paramName)
        {
            if (subpath == null)
                throw new ArgumentNullException(paramName);
            if (subpath.parent != null)
                throw new ArgumentException("Subpath is already contained in some PdfSubpathCollection. Use PdfSubpath.Clone() to create a copy that is not contained in any PdfSubpathCollection.", paramName);
        }

        private void OnChanged()
        {
            parent.OnChanged();
        }

        /// <summary>
        /// Internal bulk add that sets parents but raises no change notification and checks for no
        /// existing parent.
        /// </summary>
        internal void AddRange(List<PdfSubpath> list)
        {
            list.ForEach(item => item.parent = this);
            this.items.AddRange(list);
        }

        /// <summary>
        /// Moves every subpath to the other collection and re-parents it, leaving this one empty.
        /// Neither collection raises a change notification.
        /// </summary>
        internal void MoveTo(PdfSubpathCollection other)
        {
            items.ForEach(item => item.parent = other);
            other.items.AddRange(items);
            items.Clear();
        }

        /// <summary>
        /// Returns parentless deep copies, ready to be handed to a new collection.
        /// </summary>
        internal List<PdfSubpath> Clone()
        {
            var clones = new List<PdfSubpath>(items.Count);
            for (int i = 0; i < items.Count; i++)
                clones.Add(items[i].Clone());
            return clones;
        }
    } 
    #endregion
}
