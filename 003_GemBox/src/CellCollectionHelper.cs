/*
 * Gives a cell collection its own array holding the source collection's cells, copied in index
 * order when it is constructed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

using GemBox.Collections;

[DebuggerTypeProxy(typeof(CollectionDebugView))]
internal abstract partial class CellCollection : IEnumerable<ExcelCell>
{
    private sealed partial class CellArray : CellCollection
    {
        public CellArray(CellCollection source)
            : base(source.whf(), source.whh()) {
            // The length is fixed from source.Count at construction, so cells that are added to or
            // removed from the source later do not appear here.
            cells = new ExcelCell[source.Count];
            for (int index = 0; index < cells.Length; index++)
                cells[index] = source[index];
        }
    }
}
