/*
 * Returns the aggregated value for a cell unchanged, through the shared per-vector cache, so empty
 * cells stay null.
 */
namespace GemBox.Spreadsheet.PivotTables.Calculation.Calculators
{
	internal class NoCalculationCalculator : CalculatorBase
	{
		public NoCalculationCalculator(IDimension dataHierarchy)
			: base(dataHierarchy) { }

        public override object Calculate(RowColumnVector vector) => GetValue(vector);
	}
}
