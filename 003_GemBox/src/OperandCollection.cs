/*
 * A collection of Indent items that can report whether it holds exactly one item, and whether that
 * item has decimal tab alignment.
 */
using System.Collections.ObjectModel;

internal sealed class OperandCollection : Collection<Indent>
{
    public OperandCollection()
    {
    }

    public bool IsSingleDecimal()
    {
        if (Count == 1)
        {
            return this[0].GetAlignment() == TabAlignment2.Decimal;
        }
        return false;
    }
}
