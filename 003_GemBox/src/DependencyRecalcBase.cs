/*
 * A save step that decides whether the indirect objects in the context's debn collection need
 * writing, sorts them into added, modified, active and unchanged lists, and then pairs those lists
 * with cross references, offsets and indices. CanRun must come first, because it sets the dirty
 * flag that InitializeDocument, ValidateInvariants and __nf903e6aa19d8e400cb97ffaa test. The four
 * lists stay null until InitializeDocument has classified the objects. Subclasses read the lists
 * and call ComputeSpan and BuildRangeList to place objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal abstract class DependencyRecalcBase : SaveOperation
{
    /// <summary>
    /// Set only by CanRun, from ShouldProcessSheet.
    /// </summary>
    private bool isDirty;

    /// <summary>
    /// ClassifyCells fills all four lists together as read-only wrappers and replaces them on each
    /// classification.
    /// </summary>
    private IList<PdfIndirectObject> addedCells;

    private IList<PdfIndirectObject> modifiedCells;

    private IList<PdfIndirectObject> activeCells;

    private IList<PdfIndirectObject> unchangedCells;

    internal DependencyRecalcBase(dje_zN6LC7G2QZUU2F64UAQ77WHT2ALAQ_ejd context, ExecutionState state) : base(context, state)
    {
    }

    protected bool GetDirtyFlag() => isDirty;

    private void SetDirtyFlag(bool value) => isDirty = value;

    protected IList<PdfIndirectObject> AddedCells
    {
        get => addedCells;

        private set => addedCells = value;
    }

    protected IList<PdfIndirectObject> ModifiedCells
    {
        get => modifiedCells;

        private set => modifiedCells = value;
    }

    protected IList<PdfIndirectObject> ActiveCells
    {
        get => activeCells;

        private set => activeCells = value;
    }

    protected IList<PdfIndirectObject> UnchangedCells
    {
        get => unchangedCells;

        private set => unchangedCells = value;
    }

    private bool IsTargetRedirected()
    {
        // This is a reference comparison. It is true when deuv and the object reached through
        // deuv.czae().aoeq() are different instances, whatever their contents.
        if ((object)GetContext2().debn.deuv != (object)GetContext2().debn.deuv.czae().aoeq())
        {
            return true;
        }

        return false;
    }

    protected sealed override bool CanRun()
    {
        // The run also goes ahead when nothing is dirty but the target is redirected. In that case
        // the dirty flag stays false, so classification and the per-list passes are skipped.
        SetDirtyFlag(ShouldProcessSheet(GetContext2()));
        if (GetDirtyFlag())
        {
            return true;
        }

        return IsTargetRedirected();
    }

    protected override void ConfigureStream()
    {
        PdfVersion version;
        PdfName name;
        version = GetEncryptionInfo(out name, out var keyLength);
        // The comparison is taken against the version before any change, so the context version is
        // only ever raised. czxu is called with the name when the needed version is equal to or
        // above the current one. If the needed version is below the current one, neither call
        // happens.
        var comparison = version.CompareTo(GetContext2().czwo());
        if (comparison > 0)
        {
            GetContext2().czwp(version);
        }

        if (name != null && comparison >= 0)
        {
            GetContext2().czxu(name, version, keyLength);
        }

        base.ConfigureStream();
    }

    protected override void InitializeDocument()
    {
        if (GetDirtyFlag())
        {
            base.InitializeDocument();
            // Runs after base initialization and before classification, and only when the wgy
            // option is set.
            if (GetSaveOptions().wgy())
            {
                GetContext2().czwl().acvd(GetStartedAt());
            }

            ClassifyCells();
        }
    }

    protected PdfIndirectObject ResolveCell(EmfStreamPartBase super, out bool isVirtual)
    {
        // With no aoes() result there is nothing to resolve: null is returned and isVirtual is
        // false.
        if (GetContext().aoes() != null)
        {
            var cell = super.dets.detp.__n70e3802544eab6e5cce00bf6().czez();
            if (cell != null)
            {
                isVirtual = false;
                return cell;
            }
            else
            {
                // When the part has no stored object, a new one is created from aoes().arar(false)
                // and stored under the dcvx key. It is flagged virtual so the caller can tell it
                // was not already present.
                isVirtual = true;
                cell = PdfIndirectObject.Create((Value2)GetContext().aoes().arar(false));
                super.detp.__n60003d831e33fa8982405c17().araz(PropertyKeyCatalog.dcvx, cell);
                return cell;
            }
        }

        isVirtual = false;
        return null;
    }

    protected sealed override void ValidateInvariants()
    {
        if (GetDirtyFlag())
        {
            // Every object in all four lists gets czfo. Nothing happens when CanRun found nothing
            // dirty.
            ArrayConverter.bphp(AddedCells, static (cell) => cell.czfo());
            ArrayConverter.bphp(ModifiedCells, static (cell) => cell.czfo());
            ArrayConverter.bphp(ActiveCells, static (cell) => cell.czfo());
            ArrayConverter.bphp(UnchangedCells, static (cell) => cell.czfo());
        }
    }

    protected sealed override void __nf903e6aa19d8e400cb97ffaa()
    {
        if (GetDirtyFlag())
        {
            // Added and unchanged objects get czfp, while modified and active ones get czfq.
            ArrayConverter.bphp(AddedCells, static (cell) => cell.czfp());
            ArrayConverter.bphp(ModifiedCells, static (cell) => cell.czfq());
            ArrayConverter.bphp(ActiveCells, static (cell) => cell.czfq());
            ArrayConverter.bphp(UnchangedCells, static (cell) => cell.czfp());
        }
    }

    protected sealed override ixs CreateHeader() => null;

    protected sealed override rq CreateFooter() => null;

    protected EmfStreamPartBase GetTargetCell()
    {
        // Mirrors IsTargetRedirected: it returns the context's own aoeq() part unless deuv
        // differs, in which case it returns deuv.czad().
        if (!IsTargetRedirected())
        {
            return GetContext().aoeq();
        }

        return GetContext2().debn.deuv.czad();
    }

    private static bool RequiresFullScan(dje_zN6LC7G2QZUU2F64UAQ77WHT2ALAQ_ejd context)
    {
        // && binds tighter than ||, so this is whd() or (dcxb() and whe()).
        return context.czwe().whd() || context.debn.dcxb() && context.czwe().whe();
    }

    private void ClassifyCells()
    {
        if (RequiresFullScan(GetContext2()))
        {
            // Full scan: each object in debn that is absent from the czfv(true) collection is
            // added. Objects that are present are modified when czfd() holds and unchanged
            // otherwise.
            GetContext2().debn.dcxr();
            OwnedItemCollection list;
            using (list = GetContext2().__nb4b082ff8199f92e98f18009().czfv(true))
            {
                var added = new List<PdfIndirectObject>();
                var modified = new List<PdfIndirectObject>();
                var unchanged = new List<PdfIndirectObject>();
                foreach (var cell in GetContext2().debn)
                {
                    if (!list.Contains(cell))
                    {
                        added.Add(cell);
                        continue;
                    }

                    if (cell.czfd())
                    {
                        modified.Add(cell);
                    }
                    else
                    {
                        unchanged.Add(cell);
                    }
                }

                AddedCells = added.AsReadOnly();
                ModifiedCells = modified.AsReadOnly();
                // ToList copies the active items before the using block disposes the collection,
                // so the list stays valid afterwards.
                ActiveCells = list.Where(static (item) => item.HasNoCrossReference()).ToList().AsReadOnly();
                UnchangedCells = unchanged.AsReadOnly();
            }
        }
        else
        {
            var modified = new List<PdfIndirectObject>();
            var unchanged = new List<PdfIndirectObject>();
            OwnedItemCollection list2;
            // Incremental path: nothing is reported as added, and only objects with czfd() are
            // passed the collection through czfv. Active is therefore read from the collection
            // only after the loop has run.
            using (list2 = GetContext2().__nb4b082ff8199f92e98f18009().czfv(false))
            {
                foreach (var cell in GetContext2().debn)
                {
                    if (cell.czfd())
                    {
                        modified.Add(cell);
                        cell.czfv(list2, false);
                    }
                    else
                    {
                        unchanged.Add(cell);
                    }
                }

                AddedCells = Empty2<PdfIndirectObject>.arht;
                ModifiedCells = modified.AsReadOnly();
                ActiveCells = list2.Where(static (item) => item.HasNoCrossReference()).ToList().AsReadOnly();
                UnchangedCells = unchanged.AsReadOnly();
            }
        }
    }

    internal static bool ShouldProcessSheet(dje_zN6LC7G2QZUU2F64UAQ77WHT2ALAQ_ejd context)
    {
        // A dirty root object from __nb4b082ff8199f92e98f18009() is enough on its own.
        if (context.__nb4b082ff8199f92e98f18009().czfd())
        {
            return true;
        }

        // In full-scan mode this returns true exactly when ClassifyCells would produce a non-empty
        // added, modified or active list. Leaving the using block early through return still
        // disposes the collection.
        if (RequiresFullScan(context))
        {
            context.debn.dcxr();
            OwnedItemCollection list;
            using (list = context.__nb4b082ff8199f92e98f18009().czfv(true))
            {
                if (context.debn.Any(cell => !list.Contains(cell) || cell.czfd()))
                {
                    return true;
                }

                if (list.Any(static d => d.HasNoCrossReference()))
                {
                    return true;
                }
            }
        }
        else if (context.debn.Any(static cell => cell.czfd()))
        {
            return true;
        }

        return false;
    }

    protected int ComputeSpan(IEnumerable<PdfIndirectObject> cells, EmfStreamPartBase part, out int lastIndex)
    {
        // Active objects come first, followed by the caller's cells, and added objects serve as
        // the targets for source assignment.
        return ComputeSpan(ActiveCells.Concat(cells), AddedCells, part, GetSaveOptions(), out lastIndex);
    }

    protected List<OffsetEntry> BuildRangeList(int priority, int startIndex, EmfStreamPartBase part)
    {
        // The capacity is only a size hint. entries holds just what cyfo produces from the
        // positions of added objects that already have a cross reference.
        var entries = new List<OffsetEntry>(1 + AddedCells.Count + ModifiedCells.Count + ActiveCells.Count + priority);
        var positions = GetContext2().debn.dcxn(AddedCells.Where(static cell => !cell.HasNoCrossReference()));
        var target = entries;
        var source = positions;
        // A negative startIndex falls back to brnv() of the first item in part.czbd(), or 0 when
        // that is empty. For example, startIndex -1 with an empty czbd gives 0.
        var index = (startIndex < 0) ? (part.czbd().FirstOrDefault()?.brnv() ?? 0) : startIndex;
        target.AddRange(OffsetEntry.cyfo(source, index));
        return entries;
    }

    protected void ReleaseResource(EmfStreamPartBase part)
    {
        Writer.pcg(part.czaw());
    }

    private static int ComputeSpan(IEnumerable<PdfIndirectObject> cells, IEnumerable<PdfIndirectObject> addedCells, EmfStreamPartBase part, SaveSettings settings, out int lastIndex)
    {
        // When the part's __nd037372ba8a472a155397a5e() is non-zero, only empty objects qualify in
        // the first two passes.
        var requireEmpty = part.__nd037372ba8a472a155397a5e() != 0;
        if (settings.whf())
        {
            // Each Where is lazy and is re-evaluated when enumerated, so every pass filters cells
            // by their state after the passes before it.
            AssignSourceCells(cells.Where(delegate (PdfIndirectObject cell)
            {
                if (cell.HasNoCrossReference())
                {
                    return !requireEmpty || cell.IsEmpty();
                }

                return false;
            }), FilterAddressableCells(addedCells));
        }

        // lastIndex is -1 when the whg option is off or when no pair was made.
        lastIndex = (settings.whg() ? AssignCrossReferences(cells.Where(delegate (PdfIndirectObject cell)
        {
            if (cell.HasNoCrossReference())
            {
                return !requireEmpty || cell.IsEmpty();
            }

            return false;
        }), part.dets.czbd()) : (-1));
        if (settings.whh())
        {
            AssignOffsets(cells.Where(static (cell) => cell.HasNoCrossReference()), part.dets.czbe());
        }

        return SaveOperation.AssignIndices(cells.Where(static (cell) => cell.HasNoCrossReference()), part.dets.czan());
    }

    private static IEnumerable<PdfIndirectObject> FilterAddressableCells(IEnumerable<PdfIndirectObject> hashSet)
    {
        // Only added objects whose id column is below 65534 are used as targets.
        return hashSet.Where(static (cellX) => cellX.GetObjectId().GetColumn() < 65534);
    }

    private static void AssignSourceCells(IEnumerable<PdfIndirectObject> cells, IEnumerable<PdfIndirectObject> targets)
    {
        // The two sequences are walked in step and stop at the shorter one. With three cells and
        // two targets, only the first two cells are paired and the third is left as is.
        IEnumerator<PdfIndirectObject> enumerator = cells.GetEnumerator();
        try
        {
            IEnumerator<PdfIndirectObject> enumerator2 = targets.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    var source = enumerator.Current;
                    if (!enumerator2.MoveNext())
                    {
                        break;
                    }

                    var target = enumerator2.Current;
                    target.DocumentContext.dcxm(target, source);
                }

                return;
            }
            finally
            {
                enumerator2?.Dispose();
            }
        }
        finally
        {
            enumerator?.Dispose();
        }
    }

    private static int AssignCrossReferences(IEnumerable<PdfIndirectObject> cells, IEnumerable<PdfCrossReference> references)
    {
        // Keeps broc() of the last reference paired, read before brog() is called on it. It stays
        // -1 if no pair was made.
        var lastIndex = -1;
        IEnumerator<PdfIndirectObject> enumerator = cells.GetEnumerator();
        try
        {
            IEnumerator<PdfCrossReference> enumerator2 = references.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    PdfIndirectObject current = enumerator.Current;
                    if (!enumerator2.MoveNext())
                    {
                        break;
                    }

                    var reference = enumerator2.Current;
                    lastIndex = reference.broc();
                    reference.brog();
                    current.DocumentContext.dcxi(current, reference);
                }

                return lastIndex;
            }
            finally
            {
                enumerator2?.Dispose();
            }
        }
        finally
        {
            enumerator?.Dispose();
        }
    }

    private static void AssignOffsets(IEnumerable<PdfIndirectObject> cells, IEnumerable<int> offsets)
    {
        // Pairs cells with offsets in order, stopping when either sequence runs out.
        IEnumerator<PdfIndirectObject> enumerator = cells.GetEnumerator();
        try
        {
            IEnumerator<int> enumerator2 = offsets.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    var cell = enumerator.Current;
                    if (!enumerator2.MoveNext())
                    {
                        break;
                    }

                    var offset = enumerator2.Current;
                    cell.DocumentContext.dcxi(cell, offset);
                }

                return;
            }
            finally
            {
                enumerator2?.Dispose();
            }
        }
        finally
        {
            enumerator?.Dispose();
        }
    }
}
