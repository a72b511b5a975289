/*
 * A fill format that reports no fill type and resolves to its own data unchanged.
 */
using GemBox.DrawingML;

namespace GemBox.Spreadsheet.Drawing
{
	internal sealed class EmptyFillFormat : FillFormat
	{
		internal EmptyFillFormat(IFillFormatProvider provider) : base(provider)
		{
		}

		public override FillFormatType FillType => FillFormatType.None;

		internal override FillFormatData ToResolvedData() => this.Data;
	}
}
