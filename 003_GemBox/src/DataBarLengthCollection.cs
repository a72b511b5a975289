/*
 * Holds the ConditionalLength items of one DataBarCondition and reports that condition as its
 * ConditionObject. CreateItem builds items with their index and this collection as owner. The copy
 * constructor clones through the base class and CloneItem, so every clone is rebound to the new
 * collection. GetFirstLength and GetLastLength read the items at 0 and at Count - 1.
 */
using GemBox.Spreadsheet.ConditionalFormatting;

internal sealed class DataBarLengthCollection : ConditionalObjectCollection<ConditionalLength>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private DataBarCondition dataBarCondition;

    internal DataBarLengthCollection(DataBarCondition dataBarCondition)
        : base(2)
    {
        SetDataBarCondition(dataBarCondition);
    }

    internal DataBarLengthCollection(DataBarLengthCollection copyFrom, DataBarCondition dataBarCondition)
        : base(copyFrom)
    {
        SetDataBarCondition(dataBarCondition);
    }


    internal DataBarCondition GetDataBarCondition()
    {
        return dataBarCondition;
    }

    private void SetDataBarCondition(DataBarCondition value)
    {
        dataBarCondition = value;
    }


    internal ConditionalLength GetFirstLength()
    {
        return this[0];
    }

    internal ConditionalLength GetLastLength()
    {
        return this[Count - 1];
    }


    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    protected override FormatCondition ConditionObject => GetDataBarCondition();

    protected override ConditionalLength CreateItem(int index)
    {
        return new ConditionalLength(index, this);
    }

    protected override ConditionalLength CloneItem(ConditionalLength item)
    {
        return new ConditionalLength(item, this);
    }
}
