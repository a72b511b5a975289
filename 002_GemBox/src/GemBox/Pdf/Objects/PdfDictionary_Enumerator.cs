/*
 * Walks a dictionary's hash-entry array in slot order and exposes each live key/value pair through
 * several enumerator interfaces. The constructor records the owner's reference count, and MoveNext
 * and reset compare against it, throwing once the dictionary has been modified. MoveNext copies
 * the found key and value into the current fields, so every Current variant reads the same pair.
 * The non-generic accessors check the position first; the generic ones do not and simply return
 * whatever is stored. The selector decides what object the non-generic Current returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

// ReSharper disable once CheckNamespace
namespace GemBox.Pdf.Objects
{
    public sealed partial class PdfDictionary : IEnumerable<PdfDictionaryEntry>, IDictionary, IDictionary<PdfName, PdfBasicObject>, IEnumerable<KeyValuePair<PdfName, PdfBasicObject>>
    {
        /// <summary>
        /// Enumerates the entries of a <see cref="PdfDictionary">dictionary</see> object.
        /// </summary>
        public partial struct Enumerator : IEnumerator<PdfDictionaryEntry>, IEnumerator<KeyValuePair<PdfName, PdfBasicObject>>, IDictionaryEnumerator, IEnumerator<PdfBasicObject>
        {
            /// <summary>
            /// The selector only shapes the result of the non-generic Current, for example a
            /// PdfDictionaryEntry, a KeyValuePair or a DictionaryEntry, depending on which
            /// GetEnumerator created this enumerator.
            /// </summary>
            internal Enumerator(PdfDictionary owner, Func<PdfName, PdfBasicObject, object> selector)
            {
                this.owner = owner;
                this.selector = selector;

                // Every insert, replace, removal and non-empty Clear in the owner calls
                // IncrementRefCount, so a later mismatch means the entries changed since this
                // snapshot.
                version = owner.GetRefCount();
                index = 0;
                currentKey = null;
                currentValue = null;
            }

            /// <summary>
            /// Gets the element at the current position of the enumerator.
            /// </summary>
            public PdfDictionaryEntry Current => new PdfDictionaryEntry(currentKey, currentValue);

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

                // Only slots below usedSlots have ever held entries; removed slots in that range
                // keep hashCode -1 and are skipped. Example: with usedSlots 3 and slot 1 removed,
                // successive calls yield slot 0, then slot 2, then false.
                while ((uint)index < (uint)count)
                {
                    // The post-increment leaves index one past the returned slot, so index 0 can
                    // only mean that MoveNext has not succeeded yet.
                    HashEntry entry = ownerEntries[index++];
                    if (entry.hashCode >= 0)
                    {
                        currentKey = entry.key;
                        currentValue = entry.value;
                        return true;
                    }
                }

                // usedSlots + 1 is the past-the-end marker: further MoveNext calls fail the loop
                // test and return false again.
                index = owner.usedSlots + 1;
                currentKey = null;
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
            KeyValuePair<PdfName, PdfBasicObject> IEnumerator<KeyValuePair<PdfName, PdfBasicObject>>.Current => new KeyValuePair<PdfName, PdfBasicObject>(currentKey, currentValue);

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            DictionaryEntry IDictionaryEnumerator.Entry
            {
                get
                {
                    // Throws before the first successful MoveNext (index 0) or after the end
                    // marker has been set.
                    if (index == 0 || index == owner.usedSlots + 1)
                        throw new InvalidOperationException(PdfResourceStrings.ResolveString(1898152296));

                    return new DictionaryEntry(currentKey, currentValue);
                }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            object IDictionaryEnumerator.Key
            {
                get
                {
                    if (index == 0 || index == owner.usedSlots + 1)
                        throw new InvalidOperationException(PdfResourceStrings.ResolveString(1898152296));

                    return currentKey;
                }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            object IDictionaryEnumerator.Value
            {
                get
                {
                    if (index == 0 || index == owner.usedSlots + 1)
                        throw new InvalidOperationException(PdfResourceStrings.ResolveString(1898152296));

                    return currentValue;
                }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            object IEnumerator.Current
            {
                get
                {
                    if (index == 0 || index == owner.usedSlots + 1)
                        throw new InvalidOperationException(PdfResourceStrings.ResolveString(1898152296));

                    // Builds a new object from the stored pair on each read.
                    return selector(currentKey, currentValue);
                }
            }

            /// <summary>
            /// Skips the position check, so it yields null before the start and after the end.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            PdfBasicObject IEnumerator<PdfBasicObject>.Current => currentValue;

            /// <summary>
            /// Rewinding is refused once the dictionary has changed, just as MoveNext is.
            /// </summary>
            internal void ResetState()
            {
                if (version != owner.GetRefCount())
                    throw new InvalidOperationException(PdfResourceStrings.ResolveString(1898152236));

                index = 0;
                currentKey = null;
                currentValue = null;
            }

            void IEnumerator.Reset() => ResetState();

            #endregion
        }
    }
}
