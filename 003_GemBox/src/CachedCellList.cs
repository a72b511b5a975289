/*
 * Presents per-row StyleOverride entries as a read-only list whose contents are paged in blocks of
 * 100 indices, with only the current block's entries held in items. Reading an index outside
 * CurrentBlock calls EnsureBlock, which clears items, lets the subclass fill them through
 * LoadBlock, and then applies overlapping worksheet CellValueRange values to that block's cells.
 * IsLoading stays raised for the whole load, so index reads made during it go straight to items
 * instead of switching blocks again. Count comes from CachedCount, which subclasses maintain, and
 * every mutating list member throws NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GemBox.Spreadsheet;

internal abstract class CachedCellList : IList<StyleOverride>, ICollection<StyleOverride>, IEnumerable<StyleOverride>, IEnumerable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ExcelWorksheet worksheet;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    protected int CachedCount;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    protected bool IsLoading;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool suppressed;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    protected readonly IDictionary<int, StyleOverride> items = new Dictionary<int, StyleOverride>();
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    protected int CurrentBlock = -1;

    protected CachedCellList(ExcelWorksheet worksheet)
    {
        this.worksheet = worksheet;
    }

    public bool IsSuppressed()
    {
        return this.suppressed;
    }

    public void SetSuppressed(bool value)
    {
        this.suppressed = value;
    }

    public IEnumerator<StyleOverride> GetEnumerator()
    {
        return new CachedCellList.BlockEnumerator(this);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }

    public void Add(StyleOverride item)
    {
        throw new NotSupportedException(StringTable.GetLabel(-535160270));
    }

    public void Clear()
    {
        throw new NotSupportedException(StringTable.GetLabel(-535160220));
    }

    public bool Contains(StyleOverride item)
    {
        return this.IndexOf(item) >= 0;
    }

    public void CopyTo(StyleOverride[] array, int arrayIndex)
    {
        for (int index = 0; index < this.Count; ++index)
            array[index + arrayIndex] = this[index];
    }

    public bool Remove(StyleOverride item)
    {
        throw new NotSupportedException(StringTable.GetLabel(-535159340));
    }

    public int Count
    {
        get
        {
            return this.CachedCount;
        }
    }

    public bool IsReadOnly
    {
        get
        {
            return true;
        }
    }

    public int IndexOf(StyleOverride item)
    {
        // Linear scan through the indexer, so a search may load every block in turn; because
        // absent entries read as null, searching for null returns the first index that has no
        // entry.
        for (int index = 0; index < this.Count; ++index)
        {
            if (object.Equals(this[index], item))
                return index;
        }
        return -1;
    }

    public void Insert(int index, StyleOverride item)
    {
        throw new NotSupportedException(StringTable.GetLabel(-535159548));
    }

    public void RemoveAt(int index)
    {
        throw new NotSupportedException(StringTable.GetLabel(-535159340));
    }

    public StyleOverride this[int index]
    {
        get
        {
            if (index > this.Count)
                throw new IndexOutOfRangeException();
            StyleOverride styleOverride;
            // With CurrentBlock 2, index 250 is read from items directly, while index 350 falls
            // through and loads block 3. Index 200, the block's first, fails the strict > test,
            // but EnsureBlock(2) then returns at once because that block is already current.
            if (this.IsLoading || index > this.CurrentBlock * 100 && index < (this.CurrentBlock + 1) * 100)
                return !this.items.TryGetValue(index, out styleOverride) ? null : styleOverride;
            this.EnsureBlock(index / 100);
            return !this.items.TryGetValue(index, out styleOverride) ? null : styleOverride;
        }
        set
        {
            // Writes into items under the given index without changing CurrentBlock, so the value
            // lasts only until the next block switch clears items.
            this.items[index] = value;
        }
    }

    protected void EnsureBlock(int block)
    {
        if (this.CurrentBlock == block)
            return;
        this.items.Clear();
        this.CurrentBlock = block;
        this.IsLoading = true;
        this.LoadBlock(block);
        // Ranges are applied only after LoadBlock has filled items for this block.
        this.ApplyRanges(block);
        this.IsLoading = false;
    }

    protected abstract void LoadBlock(int block);

    private void ApplyRanges(int block)
    {
        CachedCellList.BlockRange blockRange = new CachedCellList.BlockRange();
        if (this.IsSuppressed())
            return;
        blockRange.BlockStart = block * 100;
        blockRange.BlockEnd = (block + 1) * 100;
        // Ranges are filtered by row overlap and materialized with ToList before any cell is
        // changed. Block 1 spans rows 100 to 200 here, so a range over rows 150 to 400 is clipped
        // to rows 150 to 200, and cqyk is called on each cell in the range's columns.
        foreach (CellValueRange range in this.worksheet.cscp().bxgp().Where<CellValueRange>(new Func<CellValueRange, bool>(blockRange.OverlapsBlock)).ToList<CellValueRange>())
        {
            int firstRow = Math.Max(range.FirstRowIndex, blockRange.BlockStart);
            int lastRow = Math.Min(range.LastRowIndex, blockRange.BlockEnd);
            foreach (ExcelCell excelCell in this.worksheet.Cells.GetSubrangeAbsolute(firstRow, range.FirstColumnIndex, lastRow, range.LastColumnIndex))
                excelCell.cqyk(range);
        }
    }

    private sealed class BlockRange
    {
        public int BlockEnd;
        public int BlockStart;

        public BlockRange()
        {
        }

        internal bool OverlapsBlock(CellValueRange range)
        {
            return range.FirstRowIndex <= this.BlockEnd && range.LastRowIndex >= this.BlockStart;
        }
    }

    private sealed class BlockEnumerator : IEnumerator<StyleOverride>, IEnumerator, IDisposable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly CachedCellList owner;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int index = -1;

        public BlockEnumerator(CachedCellList owner)
        {
            this.owner = owner;
        }

        public void Dispose()
        {
        }

        public bool MoveNext()
        {
            // Walks indices 0 to CachedCount - 1 through the owner's indexer, loading blocks as it
            // goes.
            return ++this.index < this.owner.CachedCount;
        }

        public void Reset()
        {
            this.index = -1;
        }

        public StyleOverride Current
        {
            get
            {
                return this.owner[this.index];
            }
        }

        object IEnumerator.Current
        {
            get
            {
                return this.Current;
            }
        }
    }
}
