/// <summary>
/// Output pass that, when IsFlagSet is true, marks items during preparation by setting their cached
/// length to int.MaxValue and then writes output through a ChangeSession; when the flag is clear,
/// CreateOutput returns the target context untouched. CreateOutput collects retained and pending
/// items, writes each batch, records cross-reference entries, flushes, appends a root entry, and
/// then installs the entry table and merged trailer. Cached length acts as a marker across these
/// steps: the Delegates filters tell unset, zero and int.MaxValue apart.
/// </summary>
internal sealed class LayoutPass : ItemCollectionBase {
    internal LayoutPass(PdfDocument2 document, ResourceHolder2 holder) : base(document, holder) {
    }
    protected override void PrepareItems() {
        base.PrepareItems();
        if (IsFlagSet()) {
            // Pending items with no cached length get int.MaxValue. The filter and action
            // delegates are created once and reused.
            ItemHelper.ForEach<IndirectObject>(System.Linq.Enumerable.Where<IndirectObject>((System.Collections.Generic.IEnumerable<IndirectObject>)PendingItems, LayoutPass.Delegates.NotFrozenFilter ?? (LayoutPass.Delegates.NotFrozenFilter = new System.Func<IndirectObject, bool>(LayoutPass.Delegates.Instance.IsNotFrozen))), LayoutPass.Delegates.FreezeAction ?? (LayoutPass.Delegates.FreezeAction = new System.Action<IndirectObject>(LayoutPass.Delegates.Instance.FreezeItem)));
            if (GetSettings().IsEnabled()) {
                // When settings are enabled, retained items that are unset or at length 0 get the
                // same int.MaxValue mark.
                ItemHelper.ForEach<IndirectObject>(System.Linq.Enumerable.Where<IndirectObject>((System.Collections.Generic.IEnumerable<IndirectObject>)RetainedItems, LayoutPass.Delegates.FreeOrUnsetFilter ?? (LayoutPass.Delegates.FreeOrUnsetFilter = new System.Func<IndirectObject, bool>(LayoutPass.Delegates.Instance.IsFreeOrUnset))), new System.Action<IndirectObject>((IndirectObject item) => {
                    item.SetCachedLength(int.MaxValue);
                    return;
                } ));
            }
        }
    }
    protected override void ReleaseResources() {
        base.ReleaseResources();
        // With pending input present, the target's cached length is reset to 0 after the base
        // release.
        if (GetHolder().GetPendingInput() != null) {
            GetContext().GetInfo().GetTarget().SetCachedLength(0);
        }
    }
    protected override DocumentHandle CreateOutput() {
        ChangeSession session;
        DocumentHandle target = GetTargetContext();
        if (!IsFlagSet()) {
            return target;
        }
        // The session is attached to the target and registered in its links before anything is
        // collected or written.
        session = new ChangeSession(GetHolder(), LockState.Writing);
        session.Attach(target);
        target.GetLinks().Register(GetContext(), session);
        IndirectObject reference;
        System.Collections.Generic.IList<IndirectObject> elements;
        System.Collections.Generic.List<DrawCommand> entries;
        bool isNew;
        reference = EnsureReference(session, out isNew);
        // A reference created just now starts at cached length 0 and is handed to AddEntries. An
        // existing one keeps its value and goes to MergeEntries instead.
        if (reference != null & isNew) {
            reference.SetCachedLength(0);
        }
        int count;
        System.Collections.Generic.ICollection<DocumentSaverBase.ItemBatch> batches;
        // Retained items come before pending ones. The batches out value returns the grouping used
        // for writing below.
        elements = DocumentSaverBase.CollectElements(session.Document, null, System.Linq.Enumerable.Concat<IndirectObject>((System.Collections.Generic.IEnumerable<IndirectObject>)RetainedItems, (System.Collections.Generic.IEnumerable<IndirectObject>)PendingItems), target, out batches);
        int extra;
        // count is later passed to SetXRefTable, and extra sizes the entry list built next.
        count = this.ApplyCollections((System.Collections.Generic.IEnumerable<IndirectObject>)elements, (DocumentHandle)session, out extra);
        entries = BuildEntries(elements.Count, extra, target);
        // Every batch writes through the same stream writer and shares the entries list, and its
        // group is kept in the session.
        foreach (DocumentSaverBase.ItemBatch batch in batches) {
            batch.GetGroup().Write(batch.GetItems(), entries, CurrentStream.GetWriter(), GetHolder().GetSource().GetOptions());
            session.GetGroups().Add(batch.GetGroup());
        }
        RegisterConfiguration(target);
        // Entries are added for retained items at length 0, plus those pending items and collected
        // elements (all but the last) whose Parent is empty.
        AddEntries(System.Linq.Enumerable.Concat<IndirectObject>(System.Linq.Enumerable.Where<IndirectObject>((System.Collections.Generic.IEnumerable<IndirectObject>)RetainedItems, LayoutPass.Delegates.ZeroRankFilter ?? (LayoutPass.Delegates.ZeroRankFilter = new System.Func<IndirectObject, bool>(LayoutPass.Delegates.Instance.HasZeroRank))), System.Linq.Enumerable.Where<IndirectObject>(System.Linq.Enumerable.Concat<IndirectObject>((System.Collections.Generic.IEnumerable<IndirectObject>)PendingItems, System.Linq.Enumerable.Take<IndirectObject>((System.Collections.Generic.IEnumerable<IndirectObject>)elements, elements.Count - 1)), LayoutPass.Delegates.EmptyTargetFilter ?? (LayoutPass.Delegates.EmptyTargetFilter = new System.Func<IndirectObject, bool>(LayoutPass.Delegates.Instance.HasEmptyTarget)))), isNew ? reference : null, entries);
        // Flushing first makes the position include buffered bytes. The root entry's offset is
        // relative to the holder cursor, so position 5000 with cursor offset 1200 records 3800.
        CurrentStream.Flush();
        entries.Add(session.Document.Factory.CreateEntry(session.Document.GetTrailer().GetRootRef().GetTarget(), CurrentStream.GetPosition() - GetHolder().GetCursor().GetOffset()));
        // The table is built from all entries, the root entry included.
        session.SetXRefTable(new XRefRangeTable(entries), count);
        DocumentSaverBase.MergeEntries(session.Document.GetTrailer(), GetContext().GetTrailer(), isNew ? null : reference);
        // Completion uses the current stream, and the session itself is the returned handle.
        session.Complete(CurrentStream);
        return session;
    }
    [System.Serializable]
    private sealed class Delegates {
        public static System.Func<IndirectObject, bool> NotFrozenFilter;
        public static System.Action<IndirectObject> FreezeAction;
        public static System.Func<IndirectObject, bool> FreeOrUnsetFilter;
        public static System.Action<IndirectObject> FreezeUnusedAction;
        public static System.Func<IndirectObject, bool> ZeroRankFilter;
        public static System.Func<IndirectObject, bool> EmptyTargetFilter;
        public static readonly LayoutPass.Delegates Instance = new LayoutPass.Delegates();
        public Delegates() {
        }
        internal bool IsNotFrozen(IndirectObject item) {
            // An unset cached length means the item has not been marked yet.
            return !item.HasCachedLength();
        }
        internal void FreezeItem(IndirectObject item) {
            item.SetCachedLength(int.MaxValue);
        }
        internal bool IsFreeOrUnset(IndirectObject item) {
            // Unset and zero both pass this filter.
            return !item.HasCachedLength() || item.GetLength() == 0;
        }
        internal bool HasZeroRank(IndirectObject item) {
            return item.GetLength() == 0;
        }
        internal bool HasEmptyTarget(IndirectObject item) {
            // Keeps items whose Parent reports empty.
            return item.Parent.IsEmpty();
        }
    }
}
