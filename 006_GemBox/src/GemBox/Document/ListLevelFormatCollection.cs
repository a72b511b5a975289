/*
 * Exposes nine list level formats as a read-only collection backed by a list level source. The
 * outer class wraps a private IList whose indexer creates each ListLevelFormat on first access
 * from the source entry at the same index, then caches it, so repeated reads return the same
 * object. Searching, copying and enumeration all go through that indexer. Every mutating member
 * throws NotSupportedException.
 */
namespace GemBox.Document
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;

    public sealed class ListLevelFormatCollection : System.Collections.ObjectModel.ReadOnlyCollection<ListLevelFormat>
    {
        internal ListLevelFormatCollection(IListLevelSource listStyle) :
            base(new ListLevelFormatList(listStyle))
        {
        }

        private sealed class ListLevelFormatList : IList<ListLevelFormat>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly ListLevelFormat[] listLevelFormats;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly IListLevelSource listStyle;

            public ListLevelFormatList(IListLevelSource listStyle)
            {
                this.listStyle = listStyle;
                // Count is a constant, so the cache starts with one empty slot per level before
                // any level is read.
                this.listLevelFormats = new ListLevelFormat[this.Count];
            }

            public int IndexOf(ListLevelFormat item)
            {
                for (var i = 0; i < this.Count; i++)
                {
                    // The search goes through the indexer, so it creates and caches a format for
                    // each index it checks before a match.
                    if (this[i] == item)
                    {
                        return i;
                    }
                }

                return -1;
            }

            public void Insert(int index, ListLevelFormat item)
            {
                throw new NotSupportedException();
            }

            public void RemoveAt(int index)
            {
                throw new NotSupportedException();
            }

            public ListLevelFormat this[int index]
            {
                get
                {
                    // Valid indexes are 0 through 8; for example, index 9 throws here instead of
                    // reading past the cache array.
                    if (index < 0 || index >= this.Count)
                    {
                        throw new ArgumentOutOfRangeException(nameof(index), index, "Index was out of range. Must be non-negative and less than the size of the collection.");
                    }

                    var listLevelFormat = this.listLevelFormats[index];
                    if (listLevelFormat != null)
                    {
                        return listLevelFormat;
                    }

                    // The first read builds the format from the source's level at this index and
                    // stores it, so later reads return this same instance.
                    return this.listLevelFormats[index] = new ListLevelFormat(this.listStyle[index]);
                }
                set => throw new NotSupportedException();
            }

            public void Add(ListLevelFormat item)
            {
                throw new NotSupportedException();
            }

            public void Clear()
            {
                throw new NotSupportedException();
            }

            public bool Contains(ListLevelFormat item)
            {
                return this.IndexOf(item) >= 0;
            }

            public void CopyTo(ListLevelFormat[] array, int arrayIndex)
            {
                // The temporary list is filled by enumeration, which creates all nine formats;
                // List.CopyTo then checks the target array and offset.
                new List<ListLevelFormat>(this).CopyTo(array, arrayIndex);
            }

            /// <summary>
            /// The size stays at nine no matter what the source holds.
            /// </summary>
            public int Count => 9;

            public bool IsReadOnly => true;

            public bool Remove(ListLevelFormat item)
            {
                throw new NotSupportedException();
            }

            public IEnumerator<ListLevelFormat> GetEnumerator()
            {
                for (var i = 0; i < this.Count; i++)
                {
                    // Each item is read through the indexer, so enumerating fills any cache slots
                    // that are still empty.
                    yield return this[i];
                }
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return this.GetEnumerator();
            }
        }
    }
}
