/*
 * Builds a VectorLabel step by step. FromItem copies a pivot item's value and its field's number
 * format but leaves the separator type as it was. Values that are never set stay null or the enum
 * default.
 */
namespace GemBox.Spreadsheet.PivotTables.Calculation
{
	internal class VectorLabelBuilder
	{
		private object label;
		private VectorLabelSeparatorType separatorType;
		private string format;

		public VectorLabelBuilder SetLabel(object label)
		{
			this.label = label;
			return this;
		}

		public VectorLabelBuilder SetSeparatorType(VectorLabelSeparatorType separatorType)
		{
			this.separatorType = separatorType;
			return this;
		}

		public VectorLabelBuilder FromItem(PivotItem item)
		{
			label = item.Value;
			format = item.PivotField.NumberFormat;
			return this;
		}

		public VectorLabel Build()
		{
			return new VectorLabel(label, separatorType, format);
		}
	}
}
