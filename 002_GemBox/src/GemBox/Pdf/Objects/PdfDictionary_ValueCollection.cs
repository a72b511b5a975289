using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

// ReSharper disable once CheckNamespace
namespace GemBox.Pdf.Objects
{
    public sealed partial class PdfDictionary
    {
        /// <summary>
        /// Represents the collection of values in a <see cref="PdfDictionary">dictionary</see> object.
        /// </summary>
        [DebuggerDisplay("Count = {Count}")]
        public sealed partial class ValueCollection : ICollection<PdfBasicObject>, IReadOnlyCollection<PdfBasicObject>, ICollection
        {
            internal ValueCollection(PdfDictionary owner)
            {
                this.owner = owner;
            }

            /// <summary>
            /// Gets the number of entries contained in the dictionary.
            /// </summary>
            public int Count => owner.Count;

            /// <summary>
            /// Copies the values of this dictionary to a specified one-dimensional array, starting at the specified array index.
            /// </summary>
            /// <param name="array"> The one-dimensional array that is the destination of the elements copied from this dictionary. </param>
            /// <param name="arrayIndex"> The zero-based index in <i>array</i> at which copying begins.</param>
            public void CopyTo(PdfBasicObject[] array, int arrayIndex) => owner.CopyEntriesTo(array, arrayIndex, (key, value) => value);

            /// <summary>
            /// Returns an enumerator that iterates through the values of this dictionary.
            /// </summary>
            /// <returns> An enumerator that iterates through the values of this dictionary. </returns>
            public Enumerator GetEnumerator() => new Enumerator(owner);

            #region Backwards compatibility

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            bool ICollection<PdfBasicObject>.IsReadOnly => owner.IsReadOnly;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            bool ICollection.IsSynchronized => false;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            object ICollection.SyncRoot => ((ICollection)owner).SyncRoot;

            /// <summary>
            /// Contains uses the default equality comparer over all live slots, so it is a linear
            /// scan, and a null item always gives false.
            /// </summary>
            bool ICollection<PdfBasicObject>.Contains(PdfBasicObject item) => owner.ContainsValue(item);

            void ICollection.CopyTo(Array array, int arrayIndex)
            {
                if (array != null)
                {
                    if (array.Rank != 1)
                        throw new ArgumentException(PdfResourceStrings.ResolveString(1898127591), PdfResourceStrings.ResolveString(1898128932));
                    if (array.GetLowerBound(0) != 0)
                        throw new ArgumentException(PdfResourceStrings.ResolveString(1898127699), PdfResourceStrings.ResolveString(1898128991));
                }

                // Ordered from most specific to most generic.
                switch (array)
                {
                    case PdfBasicObject[] values:
                        owner.CopyEntriesTo(values, arrayIndex, (PdfName key, PdfBasicObject value) => value);
                        break;

                    default:
                        // Arrays of another element type are cast to object[], and the cast throws
                        // when they are not reference-compatible.
                        owner.CopyEntriesTo((object[])array, arrayIndex, (PdfName key, PdfBasicObject value) => (object)value);
                        break;
                }
            }

            IEnumerator<PdfBasicObject> IEnumerable<PdfBasicObject>.GetEnumerator() => GetEnumerator();

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

            void ICollection<PdfBasicObject>.Add(PdfBasicObject item) => throw new NotSupportedException(PdfResourceStrings.ResolveString(1898127795));

            bool ICollection<PdfBasicObject>.Remove(PdfBasicObject item) => throw new NotSupportedException(PdfResourceStrings.ResolveString(1898127795));

            void ICollection<PdfBasicObject>.Clear() => throw new NotSupportedException(PdfResourceStrings.ResolveString(1898127795));

            #endregion

            /// <summary>
            /// Enumerates the values of a dictionary object.
            /// </summary>
            public partial struct Enumerator : IEnumerator<PdfBasicObject>
            {
                internal Enumerator(PdfDictionary owner)
                {
                    this.owner = owner;
                    // The owner's ref count is captured as the version; a change to the owner
                    // after this point fails the next MoveNext or Reset.
                    version = owner.GetRefCount();
                    index = 0;
                    currentValue = null;
                }

                /// <summary>
                /// Gets the value at the current position of the enumerator.
                /// </summary>
                public PdfBasicObject Current => currentValue;

                /// <summary>
                /// Advances the enumerator to the next element of the collection.
                /// </summary>
                /// <returns> <b>true</b> when the enumerator was successfully advanced to the next element; <b>false</b> when the enumerator has passed the end of the collection. </returns>
                /// <exception cref="InvalidOperationException"> The collection was modified after the enumerator was created. </exception>
                public bool MoveNext()
                {
                    if (version != owner.GetRefCount())
                        throw new InvalidOperationException(PdfResourceStrings.ResolveString(1898152236));

                    HashEntry[] ownerEntries = owner.entries;
                    int count = owner.usedSlots;

                    // The unsigned compare stops the walk both at the end of the used slots and
                    // once index has been parked past the end.
                    while ((uint)index < (uint)count)
                    {
                        var entry = ownerEntries[index++];
                        if (entry.hashCode >= 0)
                        {
                            currentValue = entry.value;
                            return true;
                        }
                    }

                    // Index is set past usedSlots to mark the end, which IEnumerator.Current
                    // checks against.
                    index = owner.usedSlots + 1;
                    currentValue = null;
                    return false;
                }

                /// <summary>
                /// Releases all resources used by the enumerator.
                /// </summary>
                public void Dispose()
                {
                }

                #region Backwards compatibility

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                object IEnumerator.Current
                {
                    get
                    {
                        // Current throws both before the first MoveNext and after the last one.
                        if (index == 0 || index == owner.usedSlots + 1)
                            throw new InvalidOperationException(PdfResourceStrings.ResolveString(1898152296));

                        return currentValue;
                    }
                }

                /// <summary>
                /// Reset also throws after a modification, and otherwise it starts the walk again
                /// from slot 0.
                /// </summary>
                void IEnumerator.Reset()
                {
                    if (version != owner.GetRefCount())
                        throw new InvalidOperationException(PdfResourceStrings.ResolveString(1898152236));

                    index = 0;
                    currentValue = null;
                }

                #endregion
            }
        }
    }
}
