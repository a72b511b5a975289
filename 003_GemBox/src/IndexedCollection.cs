/*
 * Declares the abstract collection of Cell objects shown through a debugger view, with a nested
 * subclass that copies another collection's cells into its own array.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using GemBox.Collections;

[DebuggerTypeProxy(typeof(CollectionDebugView))]
internal abstract partial class IndexedCollection : IEnumerable<Cell>, IEnumerable
{
    [DefaultMember("Item")]
    sealed class IndexedCollectionCopy : IndexedCollection
    {
        public IndexedCollectionCopy(IndexedCollection collection)
            : base(collection.GetFirstIndex(), collection.GetLastIndex())
        {
            // The array is sized by the source's count at construction, so later changes to the
            // source are not reflected.
            this.items = new Cell[collection.GetCount()];
            for (int i = 0; i < this.items.Length; i++)
            {
                // Reads the source by zero-based position, while the copy keeps the source's first
                // and last indexes for its range.
                this.items[i] = collection[i];
            }
        }
    }
}
