/// <summary>
/// Represents a function call built from just a name and an argument list, accepting 0 to
/// int.MaxValue arguments. Resolve returns the call itself, and Evaluate always throws a Name
/// calculation error whose message embeds the text from xlf().cerq().
/// </summary>
internal sealed class FunctionCall2 : FunctionCall
{
	public FunctionCall2(string name, System.Collections.Generic.IList<Argument> arguments)
		: base(new ArrayFormulaInfo(name, 0, int.MaxValue, null, false, IndexRangeSet.cioq, null), arguments)
	{
	}

	public override object Evaluate(DataConverterBase converter)
	{
		throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Name, StringTable.GetLabel(-535534325) + xlf().cerq() + StringTable.GetLabel(-535534276));
	}

	public override Argument Resolve(DataConverterBase converter)
	{
		return this;
	}
}
