/*
 * Presents stored entries as pairs of a binary sequence and a cell through a struct enumerator.
 * The enumerator walks the named values from the backing dictionary and converts each value with
 * the owning collection's xwe.
 */
using System.Collections.Generic;

sealed partial class KeyValueCollection2 : EnumerableView<KeyValuePair<BinarySequence, Cell>> {

    public KeyValueCollection2() {
    }

    public partial struct KeyValueEnumerator : IEnumerator<KeyValuePair<BinarySequence, Cell>> {
        internal KeyValueEnumerator(KeyValueCollection2 dictionary) {
            xwh = dictionary;
            xwi = dictionary.GetDictionary().bikw();
        }

        public KeyValuePair<BinarySequence, Cell> Current {
            get {
                // Each read builds a new pair, so xwe runs again every time Current is accessed.
                NamedValue e = xwi.Current;
                return new KeyValuePair<BinarySequence, Cell>(
                    e.GetName(),
                    xwh.xwe(e.GetValue()));
            }
        }

        public bool MoveNext() { return xwi.MoveNext(); }

        public void Dispose() { }

        object System.Collections.IEnumerator.Current { get { return Current; } }
        /// <summary>
        /// Reset is forwarded to the inner enumerator's bimb.
        /// </summary>
        void System.Collections.IEnumerator.Reset() { xwi.bimb(); }
    }
}
