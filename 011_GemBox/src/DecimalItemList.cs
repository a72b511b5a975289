/*
 * Tab stop collection that reports true only when it holds exactly one stop and that stop is
 * decimal-aligned.
 */
using System.Collections.ObjectModel;

internal sealed class DecimalItemList : Collection<TabStop>
{

    public DecimalItemList()
    {
    }

    public bool HasSingleDecimalItem()
    {
        if (base.Count == 1)
        {
            return base[0].GetAlignment() == TabAlignment.Decimal;
        }
        return false;
    }

}
