/*
 * Computes the effective cell format. The stored format is returned as is unless a neighbouring
 * handler outranks one of its sides; in that case a copy carries the resolved border. A
 * full-format write stores the format, then reapplies its border so the facing sides of the
 * neighbours are cleared.
 */
using System.Runtime.CompilerServices;

namespace GemBox.Spreadsheet.Styles
{
	/// <exclude/>
	internal abstract partial class ColumnRowCellStyleHandler
	{
		#region (Internal) Methods

		public sealed override void ClearCellFormat()
		{
			AbstractStyleHandler baseHandler = this.BaseHandler;
			if (baseHandler != null)
				baseHandler.ClearCellFormat();
			else
				base.ClearCellFormat();
		}

		#endregion

		#region Implementation Methods

		internal override bool IsDefaultFontInternal { get { return this.GetCellFormatDirect().IsDefaultFont; } }

		internal override bool IsDefaultInternal
		{
			get
			{
				if (!this.GetCellFormatDirect().IsDefault)
					return false;

				// True only when the stored format is default and no side is outranked by a
				// neighbour's border.
				return !this.IsBorderResolved();
			}
		}

		internal sealed override CellFormatData GetCellFormatInternal()
		{
			CellFormatData cellFormat = this.GetCellFormatDirect();

			BorderData resolvedBorder = this.GetBorderResolved();
			if (resolvedBorder != null)
			{
				// The copy takes the resolved border, and the stored format object is left as it
				// was.
				cellFormat = cellFormat.Clone();
				cellFormat.Border = resolvedBorder;
			}

			return cellFormat;
		}

		internal sealed override void SetCellFormatInternal(CellFormatData value)
		{
			this.SetCellFormatDirect(value);
			this.SetBorderInternal(value.Border);
		}

		internal sealed override void SetCellFormatInternal(CellFormatData value, CellFormatFlags flags)
		{
			this.SetCellFormatDirect(value, flags);
		}

		#endregion
	}
}
