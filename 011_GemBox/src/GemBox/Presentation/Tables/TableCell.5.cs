/*
 * Exposes one border of a table cell, chosen by a TableCellBorderType, to the shared line, dash,
 * fill and color interfaces. Reads and writes of the cell's own border go through the owning
 * cell's CellFormatData, picking the matching border line property, and every fill accessor works
 * on the Fill of that same line. When the full collection of line data is requested, the cell's
 * own line comes first, followed by one line per part style of the table's style hierarchy. Each
 * style line is found by checking which border slots of the part style apply to this cell's
 * position and to this border.
 */
using System;
using System.Collections.Generic;
using GemBox.DrawingML;

namespace GemBox.Presentation.Tables
{
	/// <summary>
	/// Contains table cell methods and properties.
	/// </summary>
	public sealed partial class TableCell : TableElement, IDataProperty<IFillFormatData>, IDataAccessor<IFillFormatData>, IDataProperty<GradientFillFormatData>, IDataProperty<SolidFillFormatData>, IDataProperty<PatternFillFormatData>, IDataProperty<PictureFillFormatData>, IDataProperty<TableCellFormatData>, IDataAccessor<TableCellFormatData>, IDataAccessor<TextBoxFormatData>, IDataAccessor<FormatDataList<TextParagraphFormatData>>, IDataAccessor<PictureFillFormatData>, IDataProperty<TextBoxFormatData>, IDataProperty<FormatDataList<TextParagraphFormatData>>, IDataAccessor<SolidFillFormatData>, IDataAccessor<PatternFillFormatData>, IDataAccessor<GradientFillFormatData>, IColorContainer, IFillableProperty, IShapeWithDiagonalLine, ISupportsPatternFill, ITextFormatContainer, ICellFormatOwner
	{
		/// <summary>
		/// Keeps no line data of its own; each call looks up the owner's current format data again,
		/// so changes made elsewhere on the cell are seen at once.
		/// </summary>
		internal sealed class LineFill : IDataProperty<IFillFormatData>, IDataAccessor<IFillFormatData>, IDataProperty<LineFormatData>, IDataAccessor<LineFormatData>, IDataProperty<GradientFillFormatData>, IDataProperty<SolidFillFormatData>, IDataProperty<PatternFillFormatData>, IDataProperty<PictureFillFormatData>, IDataAccessor<PictureFillFormatData>, IDataAccessor<SolidFillFormatData>, IDataAccessor<PatternFillFormatData>, IDataAccessor<GradientFillFormatData>, IColorContainer, IFillableProperty, ILineProperty
		{
			internal LineFill(TableCell owner, TableCellBorderType borderType)
			{
				this.owner = owner;
				this.borderType = borderType;
			}
			/// <summary>
			/// Returns null when the cell has no format data yet, or for any other border type,
			/// such as InsideHorizontal or InsideVertical, which has no per-cell line here.
			/// </summary>
			private LineFormatData GetLine()
			{
				switch (this.borderType)
				{
					case TableCellBorderType.Top:
						return this.owner.CellFormatData?.TopBorderLine;
					case TableCellBorderType.Bottom:
						return this.owner.CellFormatData?.BottomBorderLine;
					case TableCellBorderType.Left:
						return this.owner.CellFormatData?.LeftBorderLine;
					case TableCellBorderType.Right:
						return this.owner.CellFormatData?.RightBorderLine;
					case TableCellBorderType.DiagonalDown:
						return this.owner.CellFormatData?.DiagonalDownBorderLine;
					case TableCellBorderType.DiagonalUp:
						return this.owner.CellFormatData?.DiagonalUpBorderLine;
					default:
						return null;
				}
			}
			/// <summary>
			/// Writes through DataPropertyHelper with the owner cell and the setter for the chosen
			/// border line; a border type outside the six handled cases is ignored and nothing is
			/// written.
			/// </summary>
			private void SetLine(LineFormatData line)
			{
				switch (this.borderType)
				{
					case TableCellBorderType.Top:
						DataPropertyHelper.SetValue<TableCellFormatData, LineFormatData>(this.owner, TableCellFormatData.TopBorderLineSet, line);
						break;
					case TableCellBorderType.Bottom:
						DataPropertyHelper.SetValue<TableCellFormatData, LineFormatData>(this.owner, TableCellFormatData.BottomBorderLineSet, line);
						break;
					case TableCellBorderType.Left:
						DataPropertyHelper.SetValue<TableCellFormatData, LineFormatData>(this.owner, TableCellFormatData.LeftBorderLineSet, line);
						break;
					case TableCellBorderType.Right:
						DataPropertyHelper.SetValue<TableCellFormatData, LineFormatData>(this.owner, TableCellFormatData.RightBorderLineSet, line);
						break;
					case TableCellBorderType.DiagonalDown:
						DataPropertyHelper.SetValue<TableCellFormatData, LineFormatData>(this.owner, TableCellFormatData.DiagonalDownBorderLineSet, line);
						break;
					case TableCellBorderType.DiagonalUp:
						DataPropertyHelper.SetValue<TableCellFormatData, LineFormatData>(this.owner, TableCellFormatData.DiagonalUpBorderLineSet, line);
						break;
				}
			}
			/// <summary>
			/// The same instance serves as line provider and fill property, so fill changes go to
			/// the line this border reads.
			/// </summary>
			IFillableProperty ILineProperty.GetFillProperty()
			{
				return this;
			}
			ILineFormatProvider ILineProperty.GetLineFormatProvider()
			{
				return this;
			}
			LineFormatData IDataAccessor<LineFormatData>.GetData()
			{
				return this.GetLine();
			}
			void IDataAccessor<LineFormatData>.SetData(LineFormatData value)
			{
				this.SetLine(value);
			}
			/// <summary>
			/// Yields candidates from most specific to least: the cell's own line, which may be
			/// null, then one entry per part style of the table style hierarchy, which is null when
			/// that part style has no slot that applies here. Only the cell's line is yielded when
			/// the cell has no table or the table has no style.
			/// </summary>
			IEnumerable<LineFormatData> IDataProperty<LineFormatData>.GetDataCollection()
			{
				yield return this.GetLine();

				Table table = this.owner.Table;
				if (table != null && table.Format.Style != null)
				{
					// The same Options instance is passed both to ParseStyleHierarchy and to
					// GetStyleLine, which reads its first-row and first-column flags.
					var styleOptions = new TableStyle.Options();
					foreach (var style in table.Format.Style.ParseStyleHierarchy(table.Format.StyleOptions, this.owner, styleOptions))
					{
						LineFormatData line = this.GetStyleLine(style, styleOptions);
						yield return line;
					}
				}
			}
			/// <summary>
			/// Returns false, while the dash and fill interfaces return true; only line data offers
			/// the style-backed collection.
			/// </summary>
			Boolean IDataProperty<LineFormatData>.UseSingleData()
			{
				return false;
			}
			ChangeTracker<LineFormatData> IDataProperty<LineFormatData>.GetChangeTracker()
			{
				return null;
			}
			void IDataProperty<LineFormatData>.OnDataPropertyChanged<TValue>(Action<LineFormatData, TValue> setLineProperty, TValue value)
			{
				DataPropertyHelper.SetValue<LineFormatData, TValue>(this, setLineProperty, value);
			}
			void ILineFormatProvider.SetDashType(LineFormatDataDashType? dashType)
			{
				DataPropertyHelper.SetValue<LineFormatData, LineFormatDataDashType?>(this, LineFormatData.DashTypeSet, dashType);
			}
			/// <summary>
			/// Null when the cell has no line for this border.
			/// </summary>
			OpenXmlUnion<LineFormatDataDashes> IDataAccessor<OpenXmlUnion<LineFormatDataDashes>>.GetData()
			{
				return this.GetLine()?.Dashes;
			}
			void IDataAccessor<OpenXmlUnion<LineFormatDataDashes>>.SetData(OpenXmlUnion<LineFormatDataDashes> value)
			{
				DataPropertyHelper.SetValue<LineFormatData, OpenXmlUnion<LineFormatDataDashes>>(this, LineFormatData.DashesSet, value);
			}
			Boolean IDataProperty<OpenXmlUnion<LineFormatDataDashes>>.UseSingleData()
			{
				return true;
			}
			ChangeTracker<OpenXmlUnion<LineFormatDataDashes>> IDataProperty<OpenXmlUnion<LineFormatDataDashes>>.GetChangeTracker()
			{
				return null;
			}
			void IDataProperty<OpenXmlUnion<LineFormatDataDashes>>.OnDataPropertyChanged<TValue>(Action<OpenXmlUnion<LineFormatDataDashes>, TValue> setLineProperty, TValue value)
			{
				DataPropertyHelper.SetValue<OpenXmlUnion<LineFormatDataDashes>, TValue>(this, setLineProperty, value);
			}
			IDataProperty<SolidFillFormatData> IFillableProperty.GetSolidFill()
			{
				return this;
			}
			IDataProperty<PatternFillFormatData> IFillableProperty.GetPatternFill()
			{
				return this;
			}
			IDataProperty<GradientFillFormatData> IFillableProperty.GetGradientFill()
			{
				return this;
			}
			IDataProperty<PictureFillFormatData> IFillableProperty.GetPictureFill()
			{
				return this;
			}
			/// <summary>
			/// Null when the line is missing or has no fill. The typed GetData methods below cast
			/// this result with as, so they also return null when the fill is of another kind, for
			/// example a solid fill read through the gradient accessor.
			/// </summary>
			internal IFillFormatData GetFill()
			{
				return this.GetLine()?.Fill;
			}
			/// <summary>
			/// Goes through DataPropertyHelper with this instance as the line property, so the
			/// value is set on the Fill of the same border line that GetLine reads.
			/// </summary>
			internal void SetFill(IFillFormatData fillData)
			{
				DataPropertyHelper.SetValue<LineFormatData, IFillFormatData>(this, LineFormatData.FillSet, fillData);
			}
			IFillFormatData IDataAccessor<IFillFormatData>.GetData()
			{
				return this.GetFill();
			}
			void IDataAccessor<IFillFormatData>.SetData(IFillFormatData value)
			{
				this.SetFill(value);
			}
			SolidFillFormatData IDataAccessor<SolidFillFormatData>.GetData()
			{
				return this.GetFill() as SolidFillFormatData;
			}
			/// <summary>
			/// Each typed setter ends in SetFill, so setting one fill kind replaces whatever fill
			/// the line held in its single Fill property.
			/// </summary>
			void IDataAccessor<SolidFillFormatData>.SetData(SolidFillFormatData value)
			{
				this.SetFill(value);
			}
			PatternFillFormatData IDataAccessor<PatternFillFormatData>.GetData()
			{
				return this.GetFill() as PatternFillFormatData;
			}
			void IDataAccessor<PatternFillFormatData>.SetData(PatternFillFormatData value)
			{
				this.SetFill(value);
			}
			GradientFillFormatData IDataAccessor<GradientFillFormatData>.GetData()
			{
				return this.GetFill() as GradientFillFormatData;
			}
			void IDataAccessor<GradientFillFormatData>.SetData(GradientFillFormatData value)
			{
				this.SetFill(value);
			}
			PictureFillFormatData IDataAccessor<PictureFillFormatData>.GetData()
			{
				return this.GetFill() as PictureFillFormatData;
			}
			void IDataAccessor<PictureFillFormatData>.SetData(PictureFillFormatData value)
			{
				this.SetFill(value);
			}
			bool IDataProperty<IFillFormatData>.UseSingleData()
			{
				return true;
			}
			bool IDataProperty<SolidFillFormatData>.UseSingleData()
			{
				return true;
			}
			bool IDataProperty<PatternFillFormatData>.UseSingleData()
			{
				return true;
			}
			bool IDataProperty<GradientFillFormatData>.UseSingleData()
			{
				return true;
			}
			bool IDataProperty<PictureFillFormatData>.UseSingleData()
			{
				return true;
			}
			ChangeTracker<IFillFormatData> IDataProperty<IFillFormatData>.GetChangeTracker()
			{
				return null;
			}
			ChangeTracker<SolidFillFormatData> IDataProperty<SolidFillFormatData>.GetChangeTracker()
			{
				return null;
			}
			ChangeTracker<PatternFillFormatData> IDataProperty<PatternFillFormatData>.GetChangeTracker()
			{
				return null;
			}
			ChangeTracker<GradientFillFormatData> IDataProperty<GradientFillFormatData>.GetChangeTracker()
			{
				return null;
			}
			ChangeTracker<PictureFillFormatData> IDataProperty<PictureFillFormatData>.GetChangeTracker()
			{
				return null;
			}
			TValue IDataProperty<IFillFormatData>.OnGetData<TValue>(Func<IFillFormatData, TValue> getProperty)
			{
				return default(TValue);
			}
			void IDataProperty<IFillFormatData>.OnDataPropertyChanged<TValue>(Action<IFillFormatData, TValue> setProperty, TValue value)
			{
			}
			void IDataProperty<SolidFillFormatData>.OnDataPropertyChanged<TValue>(Action<SolidFillFormatData, TValue> setLineProperty, TValue value)
			{
				DataPropertyHelper.SetValue<SolidFillFormatData, TValue>(this, setLineProperty, value);
			}
			void IDataProperty<PatternFillFormatData>.OnDataPropertyChanged<TValue>(Action<PatternFillFormatData, TValue> setLineProperty, TValue value)
			{
				DataPropertyHelper.SetValue<PatternFillFormatData, TValue>(this, setLineProperty, value);
			}
			void IDataProperty<GradientFillFormatData>.OnDataPropertyChanged<TValue>(Action<GradientFillFormatData, TValue> setLineProperty, TValue value)
			{
				DataPropertyHelper.SetValue<GradientFillFormatData, TValue>(this, setLineProperty, value);
			}
			void IDataProperty<PictureFillFormatData>.OnDataPropertyChanged<TValue>(Action<PictureFillFormatData, TValue> setLineProperty, TValue value)
			{
				DataPropertyHelper.SetValue<PictureFillFormatData, TValue>(this, setLineProperty, value);
			}
			/// <summary>
			/// ColorDataName is cast to ColorName by underlying numeric value and resolved by the
			/// owner cell, so border colors come from the cell.
			/// </summary>
			IColorProvider IColorContainer.GetColorProvider(ColorDataName colorDataName)
			{
				return this.owner.GetColor((ColorName)colorDataName);
			}
			/// <summary>
			/// The border's solid fill color is taken from the cell's solid fill color, not from
			/// this line's own fill.
			/// </summary>
			IColorProvider IColorContainer.GetSolidFillColor()
			{
				return this.owner.GetSolidFillColor();
			}
			/// <summary>
			/// Tries the part style's border slots for enum values 0 through 7 in order and returns
			/// the first line that applies to this cell and this border, so a lower-numbered slot
			/// wins when several apply. Bands are passed as one row and one column wide.
			/// </summary>
			private LineFormatData GetStyleLine(TablePartStyle tablePartStyle, TableStyle.Options styleOptions)
			{
				TablePartBorderStyle tablePartBorderStyle = tablePartStyle.Borders;

				for (int i = 0; i < 8; i++)
				{
					LineFormatData line = this.GetStyleLine(tablePartBorderStyle, (TableCellBorderType)i, tablePartStyle.PartStyleType, styleOptions, 1, 1);
					if (line != null)
						return line;
				}

				return null;
			}
			/// <summary>
			/// currentRowInStyle and currentColumnInStyle give the cell's place inside a band of
			/// numberOfRowsInStyle by numberOfColumnsInStyle cells. With the 1 by 1 sizes passed
			/// above, both are always 0, so a banded cell counts as both first and last of its band
			/// and the inside checks are false.
			/// </summary>
			private LineFormatData GetStyleLine(TablePartBorderStyle tablePartBorderStyle, TableCellBorderType tableCellBorderType,
				TablePartStyleType tablePartStyleType, TableStyle.Options styleOptions, Int32 numberOfRowsInStyle, Int32 numberOfColumnsInStyle)
			{
				LineFormatData lineStyle = tablePartBorderStyle.GetLine(tableCellBorderType);
				// An empty slot on the part style gives no line, whatever the cell's position.
				if (lineStyle == null)
					return null;

				Table table = this.owner.Table;
				Int32 rowIndex = this.owner.GetRowIndex();
				// With a first row, later row indexes shift down by one so banding counts from the
				// first body row; for example row 3 is treated as row 2. Row 0 is left as is.
				if (styleOptions.IsFirstRow() && rowIndex > 0)
					rowIndex--;
				Int32 currentRowInStyle = rowIndex % numberOfRowsInStyle;
				Int32 columnIndex = this.owner.GetColumnIndex();
				// The same shift applies to columns when the style has a first column.
				if (styleOptions.IsFirstColumn() && columnIndex > 0)
					columnIndex--;
				Int32 currentColumnInStyle = columnIndex % numberOfColumnsInStyle;

				switch (tablePartStyleType)
				{
					// Outer slots apply only on the table's edges and inside slots only between
					// cells. In a 3 by 3 table, the cell at row 1, column 0 takes the Left slot on
					// its Left border, the InsideHorizontal slot on both Top and Bottom, and the
					// InsideVertical slot on Right, but not the Top, Bottom or Right slots.
					case TablePartStyleType.WholeTable:
						return AllBorders(lineStyle,
							() => this.owner.GetColumnIndex() == 0,
							() => this.owner.GetColumnIndex() == table.Columns.Count - 1,
							() => this.owner.GetRowIndex() == 0,
							() => this.owner.GetRowIndex() == table.Rows.Count - 1,
							() => this.owner.GetRowIndex() > 0,
							() => this.owner.GetRowIndex() < table.Rows.Count - 1,
							() => this.owner.GetColumnIndex() > 0,
							() => this.owner.GetColumnIndex() < table.Columns.Count - 1,
							tableCellBorderType);

					// Left and right edges follow the cell's column within its band, while top and
					// bottom follow the cell's row in the whole table.
					case TablePartStyleType.OddBandedColumns:
					case TablePartStyleType.EvenBandedColumns:
						return AllBorders(lineStyle,
							() => currentColumnInStyle == 0,
							() => currentColumnInStyle == numberOfColumnsInStyle - 1,
							() => this.owner.GetRowIndex() == 0,
							() => this.owner.GetRowIndex() == table.Rows.Count - 1,
							() => this.owner.GetRowIndex() > 0,
							() => this.owner.GetRowIndex() < table.Rows.Count - 1,
							() => currentColumnInStyle > 0,
							() => currentColumnInStyle < numberOfColumnsInStyle - 1,
							tableCellBorderType);

					// The converse of banded columns: top and bottom follow the row within its
					// band, left and right follow the table's columns.
					case TablePartStyleType.OddBandedRows:
					case TablePartStyleType.EvenBandedRows:
						return AllBorders(lineStyle,
							() => this.owner.GetColumnIndex() == 0,
							() => this.owner.GetColumnIndex() == table.Columns.Count - 1,
							() => currentRowInStyle == 0,
							() => currentRowInStyle == numberOfRowsInStyle - 1,
							() => currentRowInStyle > 0,
							() => currentRowInStyle < numberOfRowsInStyle - 1,
							() => this.owner.GetColumnIndex() > 0,
							() => this.owner.GetColumnIndex() < table.Columns.Count - 1,
							tableCellBorderType);

					// The part spans one row, so the Top and Bottom slots always apply and
					// InsideHorizontal never does; vertical edges still follow the column
					// position.
					case TablePartStyleType.LastRow:
					case TablePartStyleType.FirstRow:
						return AllBorders(lineStyle,
							() => this.owner.GetColumnIndex() == 0,
							() => this.owner.GetColumnIndex() == table.Columns.Count - 1,
							() => true,
							() => true,
							() => false,
							() => false,
							() => this.owner.GetColumnIndex() > 0,
							() => this.owner.GetColumnIndex() < table.Columns.Count - 1,
							tableCellBorderType);

					// The part spans one column, so the Left and Right slots always apply and
					// InsideVertical never does; horizontal edges follow the row position.
					case TablePartStyleType.LastColumn:
					case TablePartStyleType.FirstColumn:
						return AllBorders(lineStyle,
							() => true,
							() => true,
							() => this.owner.GetRowIndex() == 0,
							() => this.owner.GetRowIndex() == table.Rows.Count - 1,
							() => this.owner.GetRowIndex() > 0,
							() => this.owner.GetRowIndex() < table.Rows.Count - 1,
							() => false,
							() => false,
							tableCellBorderType);

					// A corner part is a single cell, so all four outer slots apply and no inside
					// slot does.
					case TablePartStyleType.BottomLeftCell:
					case TablePartStyleType.BottomRightCell:
					case TablePartStyleType.TopLeftCell:
					case TablePartStyleType.TopRightCell:
						return AllBorders(lineStyle,
							() => true,
							() => true,
							() => true,
							() => true,
							() => false,
							() => false,
							() => false,
							() => false,
							tableCellBorderType);

					// Any other part type gives no line.
					default:
						return null;
				}
			}
			/// <summary>
			/// Matches a style slot (tableCellBorderType) against the border this instance stands
			/// for (borderType). An outer slot maps only to the same edge, InsideHorizontal maps to
			/// Top or Bottom, and InsideVertical maps to Left or Right, each gated by its position
			/// check. The checks are delegates, so only those in the matching case are run.
			/// </summary>
			private LineFormatData AllBorders(LineFormatData lineStyle,
							Func<Boolean> leftBorder, Func<Boolean> rightBorder, Func<Boolean> topBorder, Func<Boolean> bottomBorder,
							Func<bool> insideHorizontalTopBorder, Func<bool> insideHorizontalBottomBorder, Func<bool> insideVerticalLeftBorder, Func<bool> insideVerticalRightBorder,
							TableCellBorderType tableCellBorderType)
			{
				switch (tableCellBorderType)
				{
					case TableCellBorderType.Left:
						if (this.borderType == TableCellBorderType.Left && leftBorder())
							return lineStyle.Clone();
						break;
					case TableCellBorderType.Right:
						if (this.borderType == TableCellBorderType.Right && rightBorder())
							return lineStyle.Clone();
						break;
					case TableCellBorderType.Top:
						if (this.borderType == TableCellBorderType.Top && topBorder())
							return lineStyle.Clone();
						break;
					case TableCellBorderType.Bottom:
						if (this.borderType == TableCellBorderType.Bottom && bottomBorder())
							return lineStyle.Clone();
						break;
					// An InsideHorizontal slot serves as a Top border only when the first delegate
					// holds, such as below the first row, and as a Bottom border only when the
					// second holds, such as above the last row.
					case TableCellBorderType.InsideHorizontal:
						if (this.borderType == TableCellBorderType.Top && insideHorizontalTopBorder())
							return lineStyle.Clone();
						if (this.borderType == TableCellBorderType.Bottom && insideHorizontalBottomBorder())
							return lineStyle.Clone();
						break;
					// An InsideVertical slot serves as a Left border only when its left check
					// holds and as a Right border only when its right check holds.
					case TableCellBorderType.InsideVertical:
						if (this.borderType == TableCellBorderType.Left && insideVerticalLeftBorder())
							return lineStyle.Clone();
						if (this.borderType == TableCellBorderType.Right && insideVerticalRightBorder())
							return lineStyle.Clone();
						break;
					// Diagonal style lines are returned only when the same diagonal is asked for.
					case TableCellBorderType.DiagonalDown:
						if (this.borderType == TableCellBorderType.DiagonalDown)
							return lineStyle.Clone();
						break;
					case TableCellBorderType.DiagonalUp:
						if (this.borderType == TableCellBorderType.DiagonalUp)
							return lineStyle.Clone();
						break;
				}
				return null;
			}

			/// <summary>
			/// owner supplies CellFormatData, Table and the row and column indexes; borderType is
			/// fixed at construction and selects which of the cell's lines every call reads and
			/// writes.
			/// </summary>
			private readonly TableCell owner;
			private readonly TableCellBorderType borderType;
		}
	}
}
