/*
 * Records StyleEntry values by sheet name in the dictionary passed to the constructor. The
 * registry holds that dictionary by reference, so callers see its changes.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

#pragma warning disable

internal sealed partial class NameRegistry
{
    internal NameRegistry(Dictionary<string, StyleEntry> itemMap) => this.afxu = itemMap;

    /// <summary>
    /// Uses the name from chart.bmoz() and a sheet index of 0.
    /// </summary>
    internal void Register(hdb chart) => this.Register(chart, chart.bmoz(), 0);

    internal void Register(hdb chart, string itemSheetName, int sheetIndex)
    {
        // Nothing is registered unless rowCount is positive.
        if (this.rowCount <= 0)
            return;

        // Removing first lets a repeated name replace its entry instead of making Add throw.
        this.afxu.Remove(itemSheetName);

        // Row values are shifted by sheetIndex: rowCount 5, rowOffset 2 and sheetIndex 1 store 6
        // and 3.
        if (this.rowCount > 0)
            this.afxu.Add(itemSheetName, new StyleEntry(chart, this.rowCount + sheetIndex, this.rowOffset + sheetIndex, this.columnOffset));
    }

    internal int GetIndex(string sheetName)
    {
        // -1 signals an unknown sheet name.
        if (!this.afxu.TryGetValue(sheetName, out StyleEntry item))
            return -1;

        return item.afye;
    }

    internal bool TryGetEntry(string sheetName, out StyleEntry item) => this.afxu.TryGetValue(sheetName, out item);

    internal int rowOffset;
    internal int rowCount;
    internal int columnOffset;
    internal int columnCount;
    internal int sheetIndex;
}
