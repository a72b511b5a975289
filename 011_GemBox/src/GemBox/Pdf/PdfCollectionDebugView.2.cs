/*
 * Debugger display proxy for an EnumerableView<T>. Each read of Items copies the elements into a
 * new array, and RootHidden lists them at the top level.
 */
using System.Diagnostics;

namespace GemBox.Pdf
{
    internal sealed class PdfCollectionDebugView<T>
    {
        private readonly EnumerableView<T> collection;

        public PdfCollectionDebugView(EnumerableView<T> collection)
        {
            this.collection = collection;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
        public T[] Items 
        { 
            get
            {
                // The array is sized from Count, so CopyTo starting at index 0 fills it exactly.
                var items = new T[collection.Count];
                collection.CopyTo(items, 0);

                return items;
            }
        }
    }
}
