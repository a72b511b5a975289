/*
 * Tracks which rich value indexes are actually resolved while a package loads, then compacts them.
 * ResolveRichValue records an index whenever the drawing context turns the table entry into a
 * non-null value. Commit rewrites every entry of the cell index map, which callers fill through
 * GetCellIndexMap, then passes the used set to the table's zwi. ResolveRichValue reads the table
 * without a null check, so SetRichValueTable must come first; FindRichValueInfo and Commit
 * tolerate a missing table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.RichData;

internal sealed class RichValueCollector
{
    private readonly PackageLoadContext owner;

    private RichValueTable richValueTable;
    /// <summary>
    /// Being a set, it counts an index resolved several times only once.
    /// </summary>
    private readonly ISet<int> usedIndexes = new HashSet<int>();
    private readonly Dictionary<ExcelCell, int> cellIndexMap = new Dictionary<ExcelCell, int>();

    public RichValueCollector(PackageLoadContext owner)
    {
        this.owner = owner;
    }

    public ISet<int> GetUsedIndexes()
    {
        return this.usedIndexes;
    }

    public Dictionary<ExcelCell, int> GetCellIndexMap()
    {
        return this.cellIndexMap;
    }

    public RichValueTable GetRichValueTable()
    {
        return this.richValueTable;
    }

    public void SetRichValueTable(RichValueTable table)
    {
        this.richValueTable = table;
    }

    public DynamicArrayInfo FindRichValueInfo(int cellValueIndex)
    {
        return this.GetRichValueTable()?.zwb(cellValueIndex);
    }

    public RichValueBase ResolveRichValue(int cellValueIndex)
    {
        var cellValue = this.GetRichValueTable().zwh(cellValueIndex);
        var richValue = this.owner.GetDrawingContext().cilg(cellValue);

        if (richValue != null)
            this.GetUsedIndexes().Add(cellValueIndex);
        return richValue;
    }

    public void Commit()
    {
        this.Flush();
    }

    private void Flush()
    {
        this.UpdateCellIndexes();
        this.GetRichValueTable()?.zwi(this.GetUsedIndexes());
    }

    private void UpdateCellIndexes()
    {
        // ToList takes a snapshot of the pairs so the loop can write into the dictionary it is
        // walking.
        foreach (var kvp in this.GetCellIndexMap().ToList())
        {
            ExcelCell cell;
            int cellValueIndex;
            StringHelper.cuzm(kvp, out cell, out cellValueIndex);
            // Each cell index shifts down by the number of unused indexes below it; with used {1,
            // 4}, index 5 becomes 2.
            this.GetCellIndexMap()[cell] = this.GetUsedIndexes().Count(usedIndex => usedIndex < cellValueIndex);
        }
    }
}
