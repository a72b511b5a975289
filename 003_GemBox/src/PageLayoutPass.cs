/*
 * Overrides three steps of DependencyRecalcBase. When GetDirtyFlag is set, InitializeDocument
 * gives cells lacking a cached generation the largest int, and CreateContent builds a new
 * writing-mode PackageStreamPart from the target cell's part instead of returning that part.
 * WriteDirectory resets one generation to 0 after the base step.
 */
using System.Linq;

internal sealed class PageLayoutPass : DependencyRecalcBase
{
    internal PageLayoutPass(dje_zN6LC7G2QZUU2F64UAQ77WHT2ALAQ_ejd pivotTableDocumentCache, ExecutionState pivotTableDefinitionExPart) : base(pivotTableDocumentCache, pivotTableDefinitionExPart)
    {
    }

    protected override void InitializeDocument()
    {
        base.InitializeDocument();
        if (GetDirtyFlag())
        {
            // Active cells are marked whenever the flag is set; modified cells only when
            // GetSaveOptions().whi() is true, and then also those with generation 0.
            ArrayConverter.bphp(ActiveCells.Where((a) => !a.HasCachedGeneration()), (a) => a.SetCachedGeneration(int.MaxValue));

            if (GetSaveOptions().whi())
            {
                ArrayConverter.bphp(
                    ModifiedCells.Where((a) => !a.HasCachedGeneration() || a.GetGeneration() == 0),
                    (a) => a.SetCachedGeneration(int.MaxValue)
                );
            }
        }
    }

    protected override void WriteDirectory()
    {
        base.WriteDirectory();

        if (GetContext().aoes() != null)
        {
            GetContext2().czwg().czez().SetCachedGeneration(0);
        }
    }

    protected override EmfStreamPartBase CreateContent()
    {
        var pivotTableResultDocument = GetTargetCell();
        // Without the dirty flag the existing part is returned and nothing is written.
        if (!(GetDirtyFlag()))
        {
            return pivotTableResultDocument;
        }

        var pivotTableRefreshDocument = new PackageStreamPart(GetContext(), StreamState.Writing);
        pivotTableRefreshDocument.czbf(pivotTableResultDocument);

        pivotTableResultDocument.cyzy().cgbd(GetContext2(), pivotTableRefreshDocument);

        var pageIndex = ResolveCell(pivotTableRefreshDocument, out var isCachedFieldIndex);
        // pageIndex reaches one consumer only: AddRecordOffsets when isCachedFieldIndex is true,
        // AddDocumentProperties otherwise.
        if (pageIndex is not null && isCachedFieldIndex)
        {
            pageIndex.SetCachedGeneration(0);
        }

        var sourceRangeFilter = SaveOperation.CollectWritableRecords(pivotTableRefreshDocument.Writer, null, ModifiedCells.Concat(ActiveCells), pivotTableResultDocument, out var persistantSheetId);

        var cellRowIndex = ComputeSpan(sourceRangeFilter, pivotTableRefreshDocument, out var fieldIndices);

        var itemIndices = BuildRangeList(sourceRangeFilter.Count, fieldIndices, pivotTableResultDocument);

        foreach (var persistantPivotTable in persistantSheetId)
        {
            persistantPivotTable.GetSegmentWriter().afuj(persistantPivotTable.GetItems(), itemIndices, Writer.pcf(), GetContext().aoek().bxuo());
            pivotTableRefreshDocument.cyzz().aykw(persistantPivotTable.GetSegmentWriter());
        }

        // The original part is not used after this call.
        ReleaseResource(pivotTableResultDocument);

        // The brnx filter covers active cells and all but the last sourceRangeFilter entry, not
        // modified cells; an empty sourceRangeFilter adds nothing, as Take with a negative count
        // yields no items.
        AddRecordOffsets(ModifiedCells.Where((a) => a.GetGeneration() == 0).Concat(ActiveCells.Concat(sourceRangeFilter.Take(sourceRangeFilter.Count - 1)).Where(a => a.CrossReference.brnx())), isCachedFieldIndex ? pageIndex : null, itemIndices);

        Writer.ttz();
        // This entry is added only after AddRecordOffsets and Writer.ttz() have run.
        itemIndices.Add(pivotTableRefreshDocument.Writer.debn.dcxj(pivotTableRefreshDocument.Writer.__nb4b082ff8199f92e98f18009().arad().czez(), Writer.ttk() - GetContext().aoen().qsy()));

        pivotTableRefreshDocument.AppendEntry(new ResultCollection(itemIndices), cellRowIndex);

        SaveOperation.AddDocumentProperties(pivotTableRefreshDocument.Writer.__nb4b082ff8199f92e98f18009(), GetContext2().__nb4b082ff8199f92e98f18009(), isCachedFieldIndex ? null : pageIndex);

        pivotTableRefreshDocument.czbb(Writer);

        return pivotTableRefreshDocument;
    }
}
