/*
 * Writes document content and ends with a cross-reference table built from commands. The override
 * of __nb5815b7eba4cedb5ae12a6e0 creates an fja writer, attaches it as a child and collects
 * entries and batches. It writes each batch's group, adds entries, appends one final command, and
 * merges the writer's entries into the context. The commands list is shared across these steps and
 * must be complete before the XRefRangeTable is built.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class StreamDocumentWriter : ContentObject {
    internal StreamDocumentWriter(PdfDocument2 document, ResourceHolder2 resources) : base(document, resources) {
    }

    protected override PdfVersion GetVersion() {
        return hug.bstp(base.GetVersion(), PdfVersion.PDF_1_5);
    }

    protected override void __n261a26a857acbe9fc60148c4() {
        base.__n261a26a857acbe9fc60148c4();

        // After the base work, every child that has no cached length gets int.MaxValue.
        ItemHelper.bsqi(Children.Where((IndirectObject entry) => !entry.HasCachedLength()), (IndirectObject entry) => entry.SetCachedLength(int.MaxValue));
    }

    protected override void Finish2() {
        base.Finish2();

        // Only when the target has pending input is the cached length of the object reached
        // through the context set to 0.
        if (GetTarget().GetPendingInput() != null) {
            GetContext().ctre().cptf().SetCachedLength(0);
        }
    }

    protected override DocumentHandle __nb5815b7eba4cedb5ae12a6e0() {
        var writer = new fja(GetTarget(), LockState.Writing);
        writer.cono(null);
        writer.comg().bvrx(GetContext());

        IndirectObject rootEntry = AttachChild(writer);
        // AttachChild may return null, in which case no length is set.
        rootEntry?.SetCachedLength(0);

        IList<IndirectObject> entries = DocumentSaverBase.CollectElements(writer.cyqd, null, Children, null, out ICollection<DocumentSaverBase.ItemBatch> batches);
        AppendChildren(entries);
        // Filled by the batches, by AddEntries and by the final command, in that order.
        List<DrawCommand> commands = CreateFreeEntries(entries.Count);
        foreach (DocumentSaverBase.ItemBatch batch in batches) {
            batch.GetGroup().blke(batch.GetItems(), commands, CurrentStream.blbn(), GetTarget().GetSource().afky());
            writer.comh().ahdw(batch.GetGroup());
        }

        // Excludes the last collected entry (of 5 entries, only the first 4 are considered) and
        // any entry whose Parent is null or whose afke() returns false.
        AddEntries(Children.Concat(entries.Take(entries.Count - 1)).Where((IndirectObject entry) => entry.Parent?.afke() ?? false), rootEntry,
            commands);

        CurrentStream.aayu();

        // The final command takes the difference between CurrentStream.aayf() and the target
        // cursor's bbcy(), read after CurrentStream.aayu() has run.
        commands.Add(writer.cyqd.cygp.cqea(writer.cyqd.__n40a31f4507e2f97af99c23f0().bxrp().cptf(),
            CurrentStream.aayf() - GetTarget().GetCursor().bbcy()));

        writer.bbmy(new XRefRangeTable(commands), -1);

        DocumentSaverBase.MergeEntries(writer.cyqd.__n40a31f4507e2f97af99c23f0(), GetContext().__n40a31f4507e2f97af99c23f0(), null);

        writer.conk(CurrentStream);
        return writer;
    }
}
