/*
 * Immutable holder for one label of a vector: the displayed value, the separator to use and a
 * number format string, as produced by VectorLabelBuilder.
 */
namespace GemBox.Spreadsheet.PivotTables.Calculation
{
	internal class VectorLabel
	{
		public object Label { get; }
		public VectorLabelSeparatorType SeparatorType { get; }
		public string Format { get; }

		public VectorLabel(object label, VectorLabelSeparatorType separatorType, string format)
		{
			Label = label;
			SeparatorType = separatorType;
			Format = format;
		}
	}
}
