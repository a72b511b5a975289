/*
 * Turns a list of pivot field selections into ItemSet rows. The constructor maps each source
 * worksheet item to its position within its pivot field. Each selection is then walked across the
 * area fields in order, adding the data field's index for the data pivot field and the mapped item
 * index for every other field. A DataPointField secondary key sets the aggregate function, and a
 * row left without indices becomes a blank or grand total row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.Spreadsheet.PivotTables;

internal sealed class PivotRowBuilder
{
    private readonly PivotTable pivotTable;
    private readonly PivotAreaFieldCollection areaFields;
    /// <summary>
    /// If the same source item appears in two fields, the later field's position overwrites the
    /// earlier one.
    /// </summary>
    private readonly Dictionary<WorksheetItem, int> itemIndices = [];

    public PivotRowBuilder(PivotTable pt, PivotAreaFieldCollection areaFields)
    {
        pivotTable = pt;
        this.areaFields = areaFields;

        foreach (PivotField pf in this.areaFields)
        {
            int counter = 0;

            foreach (PivotItem pi in pf.PivotItems)
                itemIndices[pi.GetSourceItem()] = counter++;
        }
    }

    public IList<ItemSet> BuildRows(IList<PivotFieldSelection> aicItems)
    {
        return aicItems.Select(CreateItem).ToList();
    }

    private ItemSet CreateItem(PivotFieldSelection aicItem)
    {
        ItemSet newItem = new();

        // Advances only for non-data fields, so GetSourceFields is indexed by position among the
        // non-data fields.
        int fieldIndex = 0;
        foreach (PivotField pf in areaFields)
        {
            if (pf == pivotTable.DataPivotField)
            {
                if (aicItem.GetPivotField() != null)
                {
                    var index = pivotTable.DataFields.IndexOf(aicItem.GetPivotField());
                    newItem.SetDataFieldIndex(index);
                    newItem.GetIndices().Add(index);
                }
            }
            else
            {
                // A null source item adds no index for this field; an item missing from the map
                // adds 0.
                if (aicItem.GetSourceFields()[fieldIndex] != null)
                {
                    int itemIndex = 0;
                    int idx;
                    if (itemIndices.TryGetValue(aicItem.GetSourceFields()[fieldIndex], out idx))
                        itemIndex = idx;

                    newItem.GetIndices().Add(itemIndex);
                }

                fieldIndex++;
            }
        }

        if (aicItem.GetSecondaryKey() is DataPointField fieldItem)
        {
            newItem.SetFunction(ToAggregateFunction(fieldItem.GetCalculationType()));
        }
        // With no indices and no function, a selection that is in neither rows nor columns becomes
        // Blank; otherwise it gets index 0 and the Grand function.
        if (newItem.GetIndices().Count == 0)
        {
            if (!newItem.GetFunction().HasValue)
            {
                if (!aicItem.IsRowIncluded() && !aicItem.IsColumnIncluded())
                {
                    newItem.SetFunction(PivotAggregateFunction.Blank);
                }
                else
                {
                    newItem.GetIndices().Add(0);
                    newItem.SetFunction(PivotAggregateFunction.Grand);
                }
            }
        }

        return newItem;
    }

    /// <summary>
    /// Maps the calculation type by name, with CountNums going to CountA; any other value throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    private static PivotAggregateFunction ToAggregateFunction(PivotFieldCalculationType calculationType)
    {
        return calculationType switch
        {
            PivotFieldCalculationType.Sum => PivotAggregateFunction.Sum,
            PivotFieldCalculationType.Count => PivotAggregateFunction.Count,
            PivotFieldCalculationType.Average => PivotAggregateFunction.Average,
            PivotFieldCalculationType.Max => PivotAggregateFunction.Max,
            PivotFieldCalculationType.Min => PivotAggregateFunction.Min,
            PivotFieldCalculationType.Product => PivotAggregateFunction.Product,
            PivotFieldCalculationType.CountNums => PivotAggregateFunction.CountA,
            PivotFieldCalculationType.StdDev => PivotAggregateFunction.StdDev,
            PivotFieldCalculationType.StdDevp => PivotAggregateFunction.StdDevP,
            PivotFieldCalculationType.Var => PivotAggregateFunction.Var,
            PivotFieldCalculationType.Varp => PivotAggregateFunction.VarP,
            _ => throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535044969), calculationType, null)
        };
    }
}
