/*
 * Represents one cell position in a LayoutContainer row, tracking its index, a live view of
 * sibling cells and cached left and right side offsets. The offsets are computed lazily through
 * GetSideOffset and dropped when the reversed flag changes. Detach renumbers the following slots
 * so the remaining indices stay contiguous.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;

internal sealed partial class LayoutSlot
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    Nullable<bool> onlyInlineItems;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly ConditionalCache<double> leftOffset;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly ConditionalCache<double> rightOffset;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    bool reversed;
    LayoutContainer owner;
    int index;
    ReadOnlyCollection<Cell> siblings;
    ColumnLayoutFormat extent;

    LayoutSlot(LayoutContainer row, int cellIndex)
    {
        this.SetOwner(row);
        this.SetIndex(cellIndex);
        // Item i of the view is owner[i, this slot's index] and its count is owner.cwxm().Count;
        // both lambdas read owner and index at access time, so the view follows later renumbering.
        this.SetSiblings(new ReadOnlyCollection<Cell>(new inu<Cell>(index => this.GetOwner()[index, this.GetIndex()], this.GetCellCount)));
        this.SetExtent(new ColumnLayoutFormat());

        this.leftOffset = new ConditionalCache<double>(this.ComputeLeftOffset, () => this.IsReversed());
        this.rightOffset = new ConditionalCache<double>(this.ComputeRightOffset, () => this.IsReversed());
    }

    public LayoutContainer GetOwner()
    {
        return this.owner;
    }

    void SetOwner(LayoutContainer value)
    {
        this.owner = value;
    }

    public int GetIndex()
    {
        return this.index;
    }

    void SetIndex(int value)
    {
        this.index = value;
    }

    public ReadOnlyCollection<Cell> GetSiblings()
    {
        return this.siblings;
    }

    void SetSiblings(ReadOnlyCollection<Cell> value)
    {
        this.siblings = value;
    }

    public ColumnLayoutFormat GetExtent()
    {
        return this.extent;
    }

    public void SetExtent(ColumnLayoutFormat value)
    {
        this.extent = value;
    }

    public bool IsReversed()
    {
        return this.reversed;
    }

    public void SetReversed(bool value)
    {
        // Only a real change clears both cached offsets, so setting the same value again keeps
        // them.
        if (this.reversed != value)
        {
            this.leftOffset.Reset();
            this.rightOffset.Reset();
        }

        this.reversed = value;
    }

    public double GetLeftOffset()
    {
        return this.leftOffset.GetValue();
    }

    public double GetRightOffset()
    {
        return this.rightOffset.GetValue();
    }

    public double GetExtentSize()
    {
        return this.GetExtent().cirz();
    }

    public bool HasOnlyInlineItems()
    {
        if (!this.onlyInlineItems.HasValue)
            this.onlyInlineItems = this.GetSiblings().All(cell => cell.bslj().__n53388879f4e8448bbcb9e663() || cell.bsmd());

        return this.onlyInlineItems.Value;
    }

    internal static LayoutSlot Create(LayoutContainer row, int cellIndex)
    {
        return new LayoutSlot(row, cellIndex);
    }

    internal static void Detach(LayoutSlot cell)
    {
        // The list from cwxo() is not changed here; each later slot's index drops by one, e.g.
        // detaching index 1 of four slots turns indices 2 and 3 into 1 and 2.
        var cells = cell.GetOwner().cwxo();

        for (int i = cell.GetIndex() + 1; i < cells.Count; i++)
        {
            var cell2 = cells[i];

            var newCellIndex = cell2.GetIndex() - 1;
            cell2.SetIndex(newCellIndex);
        }

        // A detached slot has no owner and index -1, so members that go through GetOwner(), such
        // as IsLast and GetCellCount, need the slot to have an owner again first.
        cell.SetOwner(null);
        cell.SetIndex(-1);
    }

    public bool IsFirst()
    {
        return this.GetIndex() == 0;
    }

    public bool IsLast()
    {
        // Counts the slots in cwxo(), while GetCellCount counts cwxm().
        return this.GetIndex() == this.GetOwner().cwxo().Count - 1;
    }

    int GetCellCount()
    {
        return this.GetOwner().cwxm().Count;
    }

    double ComputeLeftOffset()
    {
        return this.GetSideOffset(Side.Left);
    }

    double ComputeRightOffset()
    {
        return this.GetSideOffset(Side.Right);
    }
}
