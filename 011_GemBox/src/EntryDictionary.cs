/*
 * Enumerates a PDF dictionary as name/value pairs, wrapping each raw entry on read. A null
 * dictionary is replaced with PdfDictionary.bijn before its enumerator is taken.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed partial class EntryDictionary : EnumerableView<KeyValuePair<BinarySequence, fxn>> {

    public partial struct KeyValueEnumerator : IEnumerator<KeyValuePair<BinarySequence, fxn>>, IEnumerator, IDisposable {

        internal KeyValueEnumerator(PdfDictionary dictionary) {
            mct = (dictionary ?? PdfDictionary.bijn).bikw();
        }

        public KeyValuePair<BinarySequence, fxn> Current {
            get {
                // Every read of Current builds a new pair and wraps the value through fxn.bdss
                // again.
                var entry = mct.Current;
                return new KeyValuePair<BinarySequence, fxn>(entry.GetName(), fxn.bdss(entry.GetValue()));
            }
        }

        public Boolean MoveNext() => mct.MoveNext();

        /// <summary>
        /// Nothing is released here; the inner enumerator mct is not disposed.
        /// </summary>
        public void Dispose() {}

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        object IEnumerator.Current => Current;

        void IEnumerator.Reset() => ((IEnumerator)mct).Reset();
    }
}
