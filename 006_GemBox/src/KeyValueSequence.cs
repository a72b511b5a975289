/*
 * Enumerates the sequence as pairs of an identifier and a LayerSet by adapting the pair enumerator
 * from bszn(). Current is rebuilt from the inner reference on each read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;


internal sealed partial class KeyValueSequence : EntryCollectionBase<KeyValuePair<Utf8Sequence, LayerSet>>
{

    public partial struct Enumerator2 : IEnumerator<KeyValuePair<Utf8Sequence, LayerSet>>, IEnumerator, IDisposable
    {
        internal Enumerator2(KeyValueSequence sequence) {
            owner = sequence;
            inner = sequence.bszn().GetPairEnumerator();
        }

        public KeyValuePair<Utf8Sequence, LayerSet> Current
        {
            get
            {
                ObjectReference reference = inner.Current;
                // The LayerSet is looked up through the owning sequence's bszx from the
                // reference's owner, not stored in the reference.
                return new KeyValuePair<Utf8Sequence, LayerSet>(reference.GetIdentifier(), owner.bszx(reference.GetOwner()));
            }
        }

        public bool MoveNext()
        {
            return inner.MoveNext();
        }

        /// <summary>
        /// Holds nothing of its own to release, so Dispose does nothing.
        /// </summary>
        public void Dispose()
        { }

        object IEnumerator.Current => this.Current;

        /// <summary>
        /// Reset is forwarded to the inner enumerator through bxtv.
        /// </summary>
        void IEnumerator.Reset() {
            inner.bxtv();
        }

    }

}
