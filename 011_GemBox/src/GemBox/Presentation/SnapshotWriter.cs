/*
 * Builds a written copy of the source node: unless writing is skipped, it collects linked objects,
 * emits them with pending and shared objects, attaches an xref table built from measured columns,
 * then merges dictionaries and reads the input.
 */
using System.Collections.Generic;
using System.Linq;

namespace GemBox.Presentation;

internal sealed class SnapshotWriter : ParseResult
{
    internal SnapshotWriter(PdfDocument a, ResourceWrapper b) : base(a, b)
    {
    }

    protected override DataNode BuildNode()
    {
        HexNode a;
        DataNode b = GetSourceNode();
        if (!ShouldWrite())
        {
            return b;
        }

        a = new HexNode(GetOwner(), AccessMode.Writing, CrossRefKind.Table);
        a.Attach(b);
        b.GetCursor().Register(GetTargetDocument(), a);
        IList<IndirectObject> c;
        IndirectObject d;
        List<RowColumn> e;
        bool f;
        // The flag f decides where d goes: when true it is emitted with the objects, otherwise it
        // is passed to Merge instead.
        d = FindTrailer(a, out f);
        int g, h;
        ICollection<Linker.Fragment> i;
        c = Linker.Collect(a.HeaderStore, null, Enumerable.Concat<IndirectObject>(PendingObjects, SharedObjects), b, out i);
        // Measure yields g for the table assignment and h for column building.
        g = Measure(c, a, out h);
        e = BuildColumns(c.Count, h, b);
        Complete(b);
        Emit(Enumerable.Concat(Enumerable.Concat<IndirectObject>(PendingObjects, SharedObjects), c), f ? d : null, e);
        a.Assign(new XrefTable(e), g, null);
        Linker.Merge(a.HeaderStore.GetNativeDictionary(), GetTargetDocument().GetNativeDictionary(), f ? null : d);
        a.Read(Input);
        return a;
    }
}
