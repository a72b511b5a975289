namespace GemBox.Drawing.Text.Unicode.Utils
{
    // This slice value-maps the underlying array
    // The slice have the same length as the Slice length, but
    // every internal operation is passed to a Slice<T> and
    // mapped by the Mapping slice
    // The length cannot be changed
    public struct MappedSlice<T> // cannot be stored as class, because it needs to act as a proxy for all operations
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        Slice<T> data;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        Slice<int> mapping;

        public MappedSlice(Slice<T> data, Slice<int> mapping)
        {
            this.data = data;
            this.mapping = mapping;
        }

        /// <summary>
        /// Get source unmapped slice
        /// </summary>
        public Slice<T> Underlying => data;

        public Slice<int> Mapping => mapping;

        /// <summary>
        /// Length must be equal to the mapping slice
        /// </summary>
        public int Length => mapping.Length;

        /// <summary>
        /// The index goes through the mapping first, then into data, and both lookups are
        /// bounds-checked. Example: with mapping {2,0,1} and data {a,b,c}, index 0 returns c.
        /// </summary>
        public ref T this[int index] => ref data[mapping[index]];

        /// <summary>
        /// The result is in mapping order, not in underlying order.
        /// </summary>
        public T[] ToArray()
        {
            var ret = new T[Length];
            for (int i = 0; i < Length; i++)
                ret[i] = this[i];
            return ret;
        }
    }
}
