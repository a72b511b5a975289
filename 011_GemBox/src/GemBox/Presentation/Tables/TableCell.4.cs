/*
 * Adapts one border side of a table cell to the shared line and fill format interfaces, so generic
 * formatting helpers can read and write that border like an ordinary outline. Reads come from the
 * matching border line on the owning cell's format data. Writes go through
 * FormatPropertyContainerHelper with the cell and the matching TableCellFormatData setter. For
 * inherited values, the class walks the table style's part styles for the cell and turns each
 * part's border definitions into a line for this side, using the cell's row and column position to
 * choose between outer and inside borders. Fill and dash access sits on top of the resolved line,
 * and colors are looked up on the cell.
 */
using System;
using System.Collections.Generic;
using GemBox.DrawingML;

namespace GemBox.Presentation.Tables
{
	// Specifies a single cell within a table.
	public sealed partial class TableCell : TableElement, IFormatContainer,
		IFormatPropertyContainer<TableCellFormatData>, IFormatPropertyAccessor<TableCellFormatData>,
		IFillFormatPropertyContainer, IFormatPropertyContainer<FillFormatData>, IFormatPropertyAccessor<FillFormatData>,
		IHasColor, IFormatPropertyContainer<SolidFillFormatData>, IFormatPropertyAccessor<SolidFillFormatData>,
		IFormatPropertyContainer<PatternFillFormatData>, IFormatPropertyAccessor<PatternFillFormatData>,
		IFormatPropertyContainer<GroupFillFormatData>, IFormatPropertyAccessor<GroupFillFormatData>,
		IFormatPropertyContainer<PictureFillFormatData>, IFormatPropertyAccessor<PictureFillFormatData>,
		IHasCrop, ICommonSlideData, ITextContainer,
		IFormatPropertyContainer<TextBoxFormatData>, IFormatPropertyAccessor<TextBoxFormatData>,
		IFormatPropertyContainer<ReadOnlyItemList<TextParagraphFormatData>>,
		IFormatPropertyAccessor<ReadOnlyItemList<TextParagraphFormatData>>
	{
		/// <summary>
		/// Each instance is bound to one cell and one border side at construction and keeps no
		/// format data of its own. Every read and write goes back to the cell's current format
		/// data.
		/// </summary>
		internal sealed class BorderLineFormat : ILineFormatPropertyContainer,
			IFormatPropertyContainer<LineFormatData>, IFormatPropertyAccessor<LineFormatData>,
			IFillFormatPropertyContainer, IFormatPropertyContainer<FillFormatData>, IFormatPropertyAccessor<FillFormatData>,
			IHasColor, IFormatPropertyContainer<SolidFillFormatData>, IFormatPropertyAccessor<SolidFillFormatData>,
			IFormatPropertyContainer<PatternFillFormatData>, IFormatPropertyAccessor<PatternFillFormatData>,
			IFormatPropertyContainer<GroupFillFormatData>, IFormatPropertyAccessor<GroupFillFormatData>,
			IFormatPropertyContainer<PictureFillFormatData>, IFormatPropertyAccessor<PictureFillFormatData>
		{
			private readonly TableCell cell;
			private readonly TableCellBorderType borderType;

			internal BorderLineFormat(TableCell cell, TableCellBorderType borderType)
			{
				this.cell = cell;
				this.borderType = borderType;
			}

			/// <summary>
			/// Returns null when the cell has no format data yet, or when the side is not one of
			/// the six stored borders, such as an inside border type.
			/// </summary>
			private LineFormatData GetLineFormatData()
			{
				switch (this.borderType) {
					case TableCellBorderType.Top: return (this.cell.formatData == null) ? null : this.cell.formatData.TopBorderLine;
					case TableCellBorderType.Bottom: return (this.cell.formatData == null) ? null : this.cell.formatData.BottomBorderLine;
					case TableCellBorderType.Left: return (this.cell.formatData == null) ? null : this.cell.formatData.LeftBorderLine;
					case TableCellBorderType.Right: return (this.cell.formatData == null) ? null : this.cell.formatData.RightBorderLine;
					case TableCellBorderType.DiagonalDown: return (this.cell.formatData == null) ? null : this.cell.formatData.DiagonalDownBorderLine;
					case TableCellBorderType.DiagonalUp: return (this.cell.formatData == null) ? null : this.cell.formatData.DiagonalUpBorderLine;
					default: return null;
				}
			}

			/// <summary>
			/// Stores the whole line for this side on the cell through the helper, using the
			/// TableCellFormatData setter that matches the side. Any other side type matches no
			/// case, so nothing is stored.
			/// </summary>
			private void SetLineFormatData(LineFormatData lineFormatData)
			{
				switch (this.borderType) {
					case TableCellBorderType.Top:
						FormatPropertyContainerHelper.SetFormatPropertyValue<TableCellFormatData, LineFormatData>(this.cell, TableCellFormatData.TopBorderLineSet, lineFormatData);
						break;
					case TableCellBorderType.Bottom:
						FormatPropertyContainerHelper.SetFormatPropertyValue<TableCellFormatData, LineFormatData>(this.cell, TableCellFormatData.BottomBorderLineSet, lineFormatData);
						break;
					case TableCellBorderType.Left:
						FormatPropertyContainerHelper.SetFormatPropertyValue<TableCellFormatData, LineFormatData>(this.cell, TableCellFormatData.LeftBorderLineSet, lineFormatData);
						break;
					case TableCellBorderType.Right:
						FormatPropertyContainerHelper.SetFormatPropertyValue<TableCellFormatData, LineFormatData>(this.cell, TableCellFormatData.RightBorderLineSet, lineFormatData);
						break;
					case TableCellBorderType.DiagonalDown:
						FormatPropertyContainerHelper.SetFormatPropertyValue<TableCellFormatData, LineFormatData>(this.cell, TableCellFormatData.DiagonalDownBorderLineSet, lineFormatData);
						break;
					case TableCellBorderType.DiagonalUp:
						FormatPropertyContainerHelper.SetFormatPropertyValue<TableCellFormatData, LineFormatData>(this.cell, TableCellFormatData.DiagonalUpBorderLineSet, lineFormatData);
						break;
				}
			}

			/// <summary>
			/// Both views return this same object, so line, fill and dash edits all resolve to the
			/// same border side.
			/// </summary>
			IFillFormatPropertyContainer ILineFormatPropertyContainer.AsFillFormatPropertyContainer()
			{
				return this;
			}

			IHasDash ILineFormatPropertyContainer.AsIHasDash()
			{
				return this;
			}

			LineFormatData IFormatPropertyAccessor<LineFormatData>.GetFormatPropertyValue()
			{
				return this.GetLineFormatData();
			}

			void IFormatPropertyAccessor<LineFormatData>.SetFormatPropertyValue(LineFormatData value)
			{
				this.SetLineFormatData(value);
			}

			/// <summary>
			/// Yields the cell's own line first, even when it is null, and then one resolved line
			/// per table part style that the style returns for the cell. The cell value is yielded
			/// before the table lookup, so a cell with no table produces exactly one item. The same
			/// ApplyTo object is passed to GetTablePartStyles and then to each resolution, where
			/// its first-row and first-column flags shift the indices.
			/// </summary>
			IEnumerable<LineFormatData> IFormatPropertyContainer<LineFormatData>.GetFormatPropertyValueAffectedByValue()
			{
				yield return this.GetLineFormatData();

				var table = this.cell.Table;
				if (table == null)
					yield break;

				var style = table.Format.Style;
				if (style != null) {
					var result = new TableStyle.ApplyTo();
					foreach (var tablePartStyle in style.GetTablePartStyles(table.Format.StyleOptions, this.cell, result))
						yield return this.GetLineFormatData(tablePartStyle, result);
				}
			}

			/// <summary>
			/// The border line itself is reported as non-composite, while the dash list and every
			/// fill view below report composite.
			/// </summary>
			bool IFormatPropertyContainer<LineFormatData>.IsComposite()
			{
				return false;
			}

			AffectsFormatPropertyContainerMethod<LineFormatData> IFormatPropertyContainer<LineFormatData>.GetAffectsFormatPropertyContainerMethod()
			{
				return null;
			}

			/// <summary>
			/// Struct values are applied to the LineFormatData of this side, with this object
			/// passed as the container to the helper.
			/// </summary>
			void IFormatPropertyContainer<LineFormatData>.SetStructFormatPropertyValue<TValue>(
				Action<LineFormatData, TValue> setMethod, TValue value)
			{
				FormatPropertyContainerHelper.SetFormatPropertyValue<LineFormatData, TValue>(this, setMethod, value);
			}

			/// <summary>
			/// The dash type is set through LineFormatData.DashTypeSet, so it is stored inside this
			/// side's line rather than on the cell directly.
			/// </summary>
			void IHasDash.SetDashType(LineFormatDataDashType? value)
			{
				FormatPropertyContainerHelper.SetFormatPropertyValue<LineFormatData, LineFormatDataDashType?>(this, LineFormatData.DashTypeSet, value);
			}

			/// <summary>
			/// Returns null when this side has no line yet, rather than an empty dash list.
			/// </summary>
			ReadOnlyValueList<LineDashInfo> IFormatPropertyAccessor<ReadOnlyValueList<LineDashInfo>>.GetFormatPropertyValue()
			{
				var lineFormatData = this.GetLineFormatData();
				return (lineFormatData == null) ? null : lineFormatData.Dashes;
			}

			void IFormatPropertyAccessor<ReadOnlyValueList<LineDashInfo>>.SetFormatPropertyValue(
				ReadOnlyValueList<LineDashInfo> value)
			{
				FormatPropertyContainerHelper.SetFormatPropertyValue<LineFormatData, ReadOnlyValueList<LineDashInfo>>(this, LineFormatData.DashesSet, value);
			}

			bool IFormatPropertyContainer<ReadOnlyValueList<LineDashInfo>>.IsComposite()
			{
				return true;
			}

			AffectsFormatPropertyContainerMethod<ReadOnlyValueList<LineDashInfo>>
				IFormatPropertyContainer<ReadOnlyValueList<LineDashInfo>>.
				GetAffectsFormatPropertyContainerMethod()
			{
				return null;
			}

			void IFormatPropertyContainer<ReadOnlyValueList<LineDashInfo>>.SetStructFormatPropertyValue<TValue>(
				Action<ReadOnlyValueList<LineDashInfo>, TValue> setMethod, TValue value)
			{
				FormatPropertyContainerHelper.SetFormatPropertyValue<ReadOnlyValueList<LineDashInfo>, TValue>(this, setMethod,
					value);
			}

			/// <summary>
			/// All four fill views are this same object. The typed accessors below filter the
			/// stored fill by its kind.
			/// </summary>
			IFormatPropertyContainer<SolidFillFormatData> IFillFormatPropertyContainer.AsSolidFillFormatPropertyContainer()
			{
				return this;
			}

			IFormatPropertyContainer<PatternFillFormatData> IFillFormatPropertyContainer.AsPatternFillFormatPropertyContainer()
			{
				return this;
			}

			IFormatPropertyContainer<GroupFillFormatData> IFillFormatPropertyContainer.AsGroupFillFormatPropertyContainer()
			{
				return this;
			}

			IFormatPropertyContainer<PictureFillFormatData> IFillFormatPropertyContainer.AsPictureFillFormatPropertyContainer()
			{
				return this;
			}

			/// <summary>
			/// Returns the fill of this side's line, or null when no line exists.
			/// </summary>
			internal FillFormatData GetFillFormatData()
			{
				var lineFormatData = this.GetLineFormatData();
				return (lineFormatData == null) ? null : lineFormatData.Fill;
			}

			/// <summary>
			/// Stores the value as the Fill of this side's line through LineFormatData.FillSet.
			/// Every typed fill setter below routes here, whatever its fill kind.
			/// </summary>
			internal void SetFillFormatData(FillFormatData value)
			{
				FormatPropertyContainerHelper.SetFormatPropertyValue<LineFormatData, FillFormatData>(this, LineFormatData.FillSet, value);
			}

			FillFormatData IFormatPropertyAccessor<FillFormatData>.GetFormatPropertyValue()
			{
				return this.GetFillFormatData();
			}

			void IFormatPropertyAccessor<FillFormatData>.SetFormatPropertyValue(FillFormatData value)
			{
				this.SetFillFormatData(value);
			}

			/// <summary>
			/// The as cast returns null when the stored fill is a different kind. For example, a
			/// pattern fill read through this solid view gives null.
			/// </summary>
			SolidFillFormatData IFormatPropertyAccessor<SolidFillFormatData>.GetFormatPropertyValue()
			{
				return (this.GetFillFormatData() as SolidFillFormatData);
			}

			void IFormatPropertyAccessor<SolidFillFormatData>.SetFormatPropertyValue(SolidFillFormatData value)
			{
				this.SetFillFormatData(value);
			}

			PatternFillFormatData IFormatPropertyAccessor<PatternFillFormatData>.GetFormatPropertyValue()
			{
				return (this.GetFillFormatData() as PatternFillFormatData);
			}

			void IFormatPropertyAccessor<PatternFillFormatData>.SetFormatPropertyValue(PatternFillFormatData value)
			{
				this.SetFillFormatData(value);
			}

			GroupFillFormatData IFormatPropertyAccessor<GroupFillFormatData>.GetFormatPropertyValue()
			{
				return (this.GetFillFormatData() as GroupFillFormatData);
			}

			void IFormatPropertyAccessor<GroupFillFormatData>.SetFormatPropertyValue(GroupFillFormatData value)
			{
				this.SetFillFormatData(value);
			}

			PictureFillFormatData IFormatPropertyAccessor<PictureFillFormatData>.GetFormatPropertyValue()
			{
				return (this.GetFillFormatData() as PictureFillFormatData);
			}

			void IFormatPropertyAccessor<PictureFillFormatData>.SetFormatPropertyValue(PictureFillFormatData value)
			{
				this.SetFillFormatData(value);
			}

			bool IFormatPropertyContainer<FillFormatData>.IsComposite()
			{
				return true;
			}

			bool IFormatPropertyContainer<SolidFillFormatData>.IsComposite()
			{
				return true;
			}

			bool IFormatPropertyContainer<PatternFillFormatData>.IsComposite()
			{
				return true;
			}

			bool IFormatPropertyContainer<GroupFillFormatData>.IsComposite()
			{
				return true;
			}

			bool IFormatPropertyContainer<PictureFillFormatData>.IsComposite()
			{
				return true;
			}

			AffectsFormatPropertyContainerMethod<FillFormatData> IFormatPropertyContainer<FillFormatData>.
				GetAffectsFormatPropertyContainerMethod()
			{
				return null;
			}

			AffectsFormatPropertyContainerMethod<SolidFillFormatData> IFormatPropertyContainer<SolidFillFormatData>.
				GetAffectsFormatPropertyContainerMethod()
			{
				return null;
			}

			AffectsFormatPropertyContainerMethod<PatternFillFormatData> IFormatPropertyContainer<PatternFillFormatData>.
				GetAffectsFormatPropertyContainerMethod()
			{
				return null;
			}

			AffectsFormatPropertyContainerMethod<GroupFillFormatData> IFormatPropertyContainer<GroupFillFormatData>.
				GetAffectsFormatPropertyContainerMethod()
			{
				return null;
			}

			AffectsFormatPropertyContainerMethod<PictureFillFormatData> IFormatPropertyContainer<PictureFillFormatData>.
				GetAffectsFormatPropertyContainerMethod()
			{
				return null;
			}

			TReturnValue IFormatPropertyContainer<FillFormatData>.GetStructFormatPropertyValue<TReturnValue>(
				Func<FillFormatData, TReturnValue> getMethod)
			{
				return default(TReturnValue);
			}

			void IFormatPropertyContainer<FillFormatData>.SetStructFormatPropertyValue<TValue>(
				Action<FillFormatData, TValue> setMethod, TValue value)
			{
			}

			void IFormatPropertyContainer<SolidFillFormatData>.SetStructFormatPropertyValue<TValue>(
				Action<SolidFillFormatData, TValue> setMethod, TValue value)
			{
				FormatPropertyContainerHelper.SetFormatPropertyValue<SolidFillFormatData, TValue>(this, setMethod, value);
			}

			void IFormatPropertyContainer<PatternFillFormatData>.SetStructFormatPropertyValue<TValue>(
				Action<PatternFillFormatData, TValue> setMethod, TValue value)
			{
				FormatPropertyContainerHelper.SetFormatPropertyValue<PatternFillFormatData, TValue>(this, setMethod, value);
			}

			void IFormatPropertyContainer<GroupFillFormatData>.SetStructFormatPropertyValue<TValue>(
				Action<GroupFillFormatData, TValue> setMethod, TValue value)
			{
				FormatPropertyContainerHelper.SetFormatPropertyValue<GroupFillFormatData, TValue>(this, setMethod, value);
			}

			void IFormatPropertyContainer<PictureFillFormatData>.SetStructFormatPropertyValue<TValue>(
				Action<PictureFillFormatData, TValue> setMethod, TValue value)
			{
				FormatPropertyContainerHelper.SetFormatPropertyValue<PictureFillFormatData, TValue>(this, setMethod, value);
			}

			/// <summary>
			/// Colors are resolved by the owning cell, not per border. The name is converted to
			/// ColorName by its underlying value.
			/// </summary>
			ColorData IHasColor.GetColorData(ColorDataName name)
			{
				return this.cell.GetColorFormatData((ColorName) name);
			}

			ColorData IHasColor.GetTransparentColorData()
			{
				return this.cell.GetTransparentColorFormatData();
			}

			/// <summary>
			/// Resolves this side from one table part style, or returns null when none of that
			/// part's borders applies to this side at the cell's position.
			/// </summary>
			private LineFormatData GetLineFormatData(TablePartStyle tablePartStyle, TableStyle.ApplyTo applyTo)
			{
				var borders = tablePartStyle.Borders;
				// Casts each integer from 0 through 7 to a border type and returns the first
				// non-null match. When two style borders map onto this side, the lower enum value
				// wins. Band sizes of 1 are passed for both columns and rows.
				for (int i = 0; i < 8; ++i) {
					var result = this.GetLineFormatData(borders, (TableCellBorderType) i, tablePartStyle.PartStyleType,
						applyTo, 1, 1);
					if (result != null)
						return result;
				}
				return null;
			}

			/// <summary>
			/// Picks the position tests that fit the part type and hands them to the final
			/// overload. That overload decides whether the given style border lands on this side.
			/// </summary>
			private LineFormatData GetLineFormatData(TablePartBorderStyle tablePartBorderStyle,
				TableCellBorderType tableCellBorderType, TablePartStyleType partStyleType, TableStyle.ApplyTo applyTo,
				int columnBandSize, int rowBandSize)
			{
				var lineFormatData = tablePartBorderStyle.GetLineFormatData(tableCellBorderType);
				if (lineFormatData == null)
					return null;

				var table = this.cell.Table;
				// When the first-column flag is set, indices are shifted so counting starts after
				// the first column. Index 3 becomes 2, and index 0 stays 0.
				int columnIndex = this.cell.GetColumnIndex();
				if (applyTo.AppliesToFirstColumn() && columnIndex > 0)
					columnIndex--;
				// With band size 1, every remainder is 0, so in the banded cases the start and end
				// tests both hold and both inside tests fail. With size 2, index 3 gives remainder
				// 1, so only the end test and the inside-left test hold.
				int remainderColumnIndex = columnIndex % columnBandSize;

				int rowIndex = this.cell.GetRowIndex();
				// Same shift for rows when the first-row flag is set. Row 4 becomes 3, and row 0
				// stays 0.
				if (applyTo.AppliesToFirstRow() && rowIndex > 0)
					rowIndex--;
				int remainderRowIndex = rowIndex % rowBandSize;

				// Each case supplies predicates in this order: left, right, top, bottom, inside
				// top, inside bottom, inside left, inside right. They are lambdas, so only the one
				// or two a border type needs are ever evaluated.
				switch (partStyleType) {
					// Outer borders apply only on the table's edges, and inside borders apply on
					// edges shared with a neighbor. In a 4-row table, a row-0 cell gets the
					// style's Top as its top, while a row-2 cell takes InsideHorizontal for both
					// its top and bottom.
					case TablePartStyleType.WholeTable:
						return this.GetLineFormatData(lineFormatData,
							() => this.cell.GetColumnIndex() == 0,
							() => this.cell.GetColumnIndex() + 1 == table.Columns.Count,
							() => this.cell.GetRowIndex() == 0,
							() => this.cell.GetRowIndex() + 1 == table.Rows.Count,
							() => this.cell.GetRowIndex() > 0,
							() => this.cell.GetRowIndex() + 1 < table.Rows.Count,
							() => this.cell.GetColumnIndex() > 0,
							() => this.cell.GetColumnIndex() + 1 < table.Columns.Count,
							tableCellBorderType);
					// Vertical edges follow the cell's position within its column band. Horizontal
					// edges follow its position in the whole table.
					case TablePartStyleType.OddBandedColumns:
					case TablePartStyleType.EvenBandedColumns:
						return this.GetLineFormatData(lineFormatData,
							() => remainderColumnIndex == 0,
							() => remainderColumnIndex + 1 == columnBandSize,
							() => this.cell.GetRowIndex() == 0,
							() => this.cell.GetRowIndex() + 1 == table.Rows.Count,
							() => this.cell.GetRowIndex() > 0,
							() => this.cell.GetRowIndex() + 1 < table.Rows.Count,
							() => remainderColumnIndex > 0,
							() => remainderColumnIndex + 1 < columnBandSize,
							tableCellBorderType);
					// Horizontal edges follow the cell's position within its row band. Vertical
					// edges follow its position in the whole table.
					case TablePartStyleType.OddBandedRows:
					case TablePartStyleType.EvenBandedRows:
						return this.GetLineFormatData(lineFormatData,
							() => this.cell.GetColumnIndex() == 0,
							() => this.cell.GetColumnIndex() + 1 == table.Columns.Count,
							() => remainderRowIndex == 0,
							() => remainderRowIndex + 1 == rowBandSize,
							() => remainderRowIndex > 0,
							() => remainderRowIndex + 1 < rowBandSize,
							() => this.cell.GetColumnIndex() > 0,
							() => this.cell.GetColumnIndex() + 1 < table.Columns.Count,
							tableCellBorderType);
					// The row part is treated as a single row. Top and bottom always take the
					// outer border, inside horizontal never applies, and vertical edges follow the
					// column position.
					case TablePartStyleType.LastRow:
					case TablePartStyleType.FirstRow:
						return this.GetLineFormatData(lineFormatData,
							() => this.cell.GetColumnIndex() == 0,
							() => this.cell.GetColumnIndex() + 1 == table.Columns.Count,
							() => true,
							() => true,
							() => false,
							() => false,
							() => this.cell.GetColumnIndex() > 0,
							() => this.cell.GetColumnIndex() + 1 < table.Columns.Count,
							tableCellBorderType);
					// The column part is treated as a single column. Left and right always take
					// the outer border, inside vertical never applies, and horizontal edges follow
					// the row position.
					case TablePartStyleType.LastColumn:
					case TablePartStyleType.FirstColumn:
						return this.GetLineFormatData(lineFormatData,
							() => true,
							() => true,
							() => this.cell.GetRowIndex() == 0,
							() => this.cell.GetRowIndex() + 1 == table.Rows.Count,
							() => this.cell.GetRowIndex() > 0,
							() => this.cell.GetRowIndex() + 1 < table.Rows.Count,
							() => false,
							() => false,
							tableCellBorderType);
					// A corner cell part covers one cell, so all four outer borders apply and no
					// inside border does.
					case TablePartStyleType.BottomLeftCell:
					case TablePartStyleType.BottomRightCell:
					case TablePartStyleType.TopLeftCell:
					case TablePartStyleType.TopRightCell:
						return this.GetLineFormatData(lineFormatData,
							() => true,
							() => true,
							() => true,
							() => true,
							() => false,
							() => false,
							() => false,
							() => false,
							tableCellBorderType);
					// Any other part type contributes no border.
					default:
						return null;
				}
			}

			/// <summary>
			/// Maps one style border type onto this side. An outer border matches only the same
			/// side when its position test holds. Inside borders map onto the cell's own sides, and
			/// diagonals match only themselves.
			/// </summary>
			private LineFormatData GetLineFormatData(LineFormatData value,
				Func<bool> shouldUseLeftBorderFunc, Func<bool> shouldUseRightBorderFunc,
				Func<bool> shouldUseTopBorderFunc, Func<bool> shouldUseBottomBorderFunc,
				Func<bool> shouldUseInsideTopBorderFunc, Func<bool> shouldUseInsideBottomBorderFunc,
				Func<bool> shouldUseInsideLeftBorderFunc, Func<bool> shouldUseInsideRightBorderFunc,
				TableCellBorderType tableCellBorderType)
			{
				switch (tableCellBorderType) {
					case TableCellBorderType.Left:
						if (this.borderType == TableCellBorderType.Left && shouldUseLeftBorderFunc())
							return value.GetTransparentIfNotUsed();
						break;

					case TableCellBorderType.Right:
						if (this.borderType == TableCellBorderType.Right && shouldUseRightBorderFunc())
							return value.GetTransparentIfNotUsed();
						break;

					case TableCellBorderType.Top:
						if (this.borderType == TableCellBorderType.Top && shouldUseTopBorderFunc())
							return value.GetTransparentIfNotUsed();
						break;

					case TableCellBorderType.Bottom:
						if (this.borderType == TableCellBorderType.Bottom && shouldUseBottomBorderFunc())
							return value.GetTransparentIfNotUsed();
						break;

					// An inside horizontal border becomes this cell's top when there is a row
					// above within the current scope, and its bottom when there is a row below.
					case TableCellBorderType.InsideHorizontal:
						if (this.borderType == TableCellBorderType.Top && shouldUseInsideTopBorderFunc())
							return value.GetTransparentIfNotUsed();
						if (this.borderType == TableCellBorderType.Bottom && shouldUseInsideBottomBorderFunc())
							return value.GetTransparentIfNotUsed();
						break;

					// An inside vertical border becomes this cell's left when there is a column to
					// the left within the current scope, and its right when there is one to the
					// right.
					case TableCellBorderType.InsideVertical:
						if (this.borderType == TableCellBorderType.Left && shouldUseInsideLeftBorderFunc())
							return value.GetTransparentIfNotUsed();
						if (this.borderType == TableCellBorderType.Right && shouldUseInsideRightBorderFunc())
							return value.GetTransparentIfNotUsed();
						break;

					// Diagonals need no position test. They apply only when this side is the same
					// diagonal and give null otherwise, ending the match for this border type.
					case TableCellBorderType.DiagonalDown:
						return (this.borderType == TableCellBorderType.DiagonalDown) ? value.GetTransparentIfNotUsed() : null;

					case TableCellBorderType.DiagonalUp:
						return (this.borderType == TableCellBorderType.DiagonalUp) ? value.GetTransparentIfNotUsed() : null;
				}
				// Reached when the style border belongs to another side or its position test
				// fails, so the calling loop moves on to the next border type.
				return null;
			}
		}
	}
}
