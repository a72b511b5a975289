/*
 * Builds a snapshot of a cell span that takes the source span's start and end and copies the
 * source's cells into its own array.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

[DebuggerTypeProxy(typeof(CellSpanDebugView))]
internal abstract partial class CellSpan : IEnumerable<Cell>, IEnumerable
{
    private sealed partial class CellSpanSnapshot : CellSpan
    {
        public CellSpanSnapshot(CellSpan span)
            : base(span.GetStart(), span.GetEnd())
        {
            cells = new Cell[span.GetCount()];
            for (int i = 0; i < cells.Length; i++)
            {
                // Reads each cell through the source span's indexer, at positions zero up to its
                // count.
                cells[i] = span[i];
            }
        }
    }
}
