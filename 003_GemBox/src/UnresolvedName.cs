/*
 * A formula call for a name that could not be resolved. Resolve returns the same object, and
 * Evaluate always throws a Name calculation error whose message embeds xlf().cerq().
 */
using System.Collections.Generic;
using GemBox.Spreadsheet.CalculationEngine;

internal sealed class UnresolvedName : FunctionCall
{
    public UnresolvedName(string name)
        : base(new ArrayFormulaInfo(name, 0, 0, null, false, IndexRangeSet.cioq, null), (IList<Argument>)null)
    {
    }

    public override object Evaluate(DataConverterBase converter)
    {
        throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Name, StringTable.GetLabel(-535534112) + xlf().cerq() + StringTable.GetLabel(-535592585));
    }

    public override Argument Resolve(DataConverterBase converter)
    {
        return this;
    }
}
