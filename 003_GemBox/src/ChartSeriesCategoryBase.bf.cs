/*
 * Builds a Snapshot of an IndexRange by copying each cell the source yields by index into the
 * Snapshot's own array, fixing which cells it holds at construction.
 */
using System.Diagnostics;

[DebuggerTypeProxy(typeof(GemBox.Collections.CollectionDebugView))]
internal abstract partial class IndexRange : System.Collections.Generic.IEnumerable<Cell>, System.Collections.IEnumerable
{
    private sealed partial class Snapshot : IndexRange
    {
        public Snapshot(IndexRange sourceList)
            : base(sourceList.prt(), sourceList.pru())
        {
            // The length is read once from the source, so cells beyond that count are never
            // copied.
            this.psa = new Cell[sourceList.__nd93a912fbb4e603d9393a85c()];
            for (int i = 0; i < this.psa.Length; i++)
            {
                this.psa[i] = sourceList[i];
            }
        }
    }
}
