/*
 * Exposes one side of a table cell's border (top, bottom, left, right or a diagonal) as a
 * line-format host, so generic line, dash and fill editing code can read and write it. Reads and
 * writes go to the matching border line in the cell's own format data. Effective-value lookup
 * yields that direct value first, then one possibly null candidate for each table-style part that
 * applies to the cell. For each part, the part's border kinds are tried in enum order and mapped
 * onto this side by the cell's position; for example, an inside-horizontal border becomes the top
 * line of a cell below the part's first row. Colors resolve through the owning cell.
 */
using System;
using System.Collections.Generic;
using GemBox.DrawingML;

using GemBox.Collections;
using GemBox.CustomProps;
using GemBox.Framework;

namespace GemBox.Presentation.Tables
{
    using GemBox.DrawingML.Engine;
    using GemBox.Presentation;
    using GemBox.Presentation.Engine;
    using GemBox.Presentation.Engine.Serialization;

    #region TableCell

    /// <summary>
    /// Represents a cell in a table.
    /// </summary>
    public sealed partial class TableCell : TableElement, IDocumentElement, IDataProvider<TableCellFormatData>, IDataHost<TableCellFormatData>, IFillDataHost, IDataProvider<FillData>, IDataHost<FillData>, IColorResolver, IDataProvider<SolidFillFormatData>, IDataHost<SolidFillFormatData>, IDataProvider<PatternFillFormatData>, IDataHost<PatternFillFormatData>, IDataProvider<GradientFillFormatData>, IDataHost<GradientFillFormatData>, IDataProvider<PictureFillFormatData>, IDataHost<PictureFillFormatData>, ITextBoxHost, IParagraphHost, ITextHost, IDataProvider<TextBoxFormatData>, IDataHost<TextBoxFormatData>, IDataProvider<FormatDataList<TextParagraphFormatData>>, IDataHost<FormatDataList<TextParagraphFormatData>>
    {
        #region TableCellBorderLine

        /// <summary>
        /// Represents an effective border line of a table cell.
        /// </summary>
        internal sealed class TableCellBorderLine : ILineFormatDataHost, IDataProvider<LineFormatData>, IDataHost<LineFormatData>, IFillDataHost, IDataProvider<FillData>, IDataHost<FillData>, IColorResolver, IDataProvider<SolidFillFormatData>, IDataHost<SolidFillFormatData>, IDataProvider<PatternFillFormatData>, IDataHost<PatternFillFormatData>, IDataProvider<GradientFillFormatData>, IDataHost<GradientFillFormatData>, IDataProvider<PictureFillFormatData>, IDataHost<PictureFillFormatData>
        {
            /// <summary>
            /// Cell whose format data stores the border and whose table, row and column index and
            /// colors drive style resolution.
            /// </summary>
            private readonly TableCell cell;
            /// <summary>
            /// Side this line stands for. Only Top, Bottom, Left, Right, DiagonalDown and
            /// DiagonalUp map to stored cell data; other kinds read as null and ignore writes.
            /// </summary>
            private readonly TableCellBorderType type;

            /// <summary>
            /// Initializes a new instance of the <see cref="TableCellBorderLine"/> class.
            /// </summary>
            /// <param name="cell">The cell.</param>
            /// <param name="type">The border type.</param>
            internal TableCellBorderLine(TableCell cell, TableCellBorderType type)
            {
                this.cell = cell;
                this.type = type;
            }

            #region Properties

            /// <summary>
            /// Reads the matching line from the cell's format data and yields null when the cell
            /// has no format data. Writes go through DataHelper.SetProperty on the cell, using the
            /// TableCellFormatData setter for the same side.
            /// </summary>
            private LineFormatData BorderLine
            {
                get
                {
                    switch (this.type)
                    {
                        case TableCellBorderType.Top: return this.cell.FormatData?.TopBorderLine;
                        case TableCellBorderType.Bottom: return this.cell.FormatData?.BottomBorderLine;
                        case TableCellBorderType.Left: return this.cell.FormatData?.LeftBorderLine;
                        case TableCellBorderType.Right: return this.cell.FormatData?.RightBorderLine;
                        case TableCellBorderType.DiagonalDown: return this.cell.FormatData?.DiagonalDownBorderLine;
                        case TableCellBorderType.DiagonalUp: return this.cell.FormatData?.DiagonalUpBorderLine;
                        // InsideHorizontal, InsideVertical and any other kind have no per-cell
                        // slot, so they read as null.
                        default: return null;
                    }
                }
                set
                {
                    // Kinds without a case fall out of the switch, so a write to them leaves the
                    // cell unchanged.
                    switch (this.type)
                    {
                        case TableCellBorderType.Top: DataHelper.SetProperty<TableCellFormatData, LineFormatData>(this.cell, TableCellFormatData.TopBorderLineSet, value); break;
                        case TableCellBorderType.Bottom: DataHelper.SetProperty<TableCellFormatData, LineFormatData>(this.cell, TableCellFormatData.BottomBorderLineSet, value); break;
                        case TableCellBorderType.Left: DataHelper.SetProperty<TableCellFormatData, LineFormatData>(this.cell, TableCellFormatData.LeftBorderLineSet, value); break;
                        case TableCellBorderType.Right: DataHelper.SetProperty<TableCellFormatData, LineFormatData>(this.cell, TableCellFormatData.RightBorderLineSet, value); break;
                        case TableCellBorderType.DiagonalDown: DataHelper.SetProperty<TableCellFormatData, LineFormatData>(this.cell, TableCellFormatData.DiagonalDownBorderLineSet, value); break;
                        case TableCellBorderType.DiagonalUp: DataHelper.SetProperty<TableCellFormatData, LineFormatData>(this.cell, TableCellFormatData.DiagonalUpBorderLineSet, value); break;
                    }
                }
            }

            #endregion

            #region Methods

            /// <summary>
            /// Fill and dash access are both served by this same object, so every such edit lands
            /// on this side's LineFormatData.
            /// </summary>
            IFillDataHost ILineFormatDataHost.GetFillHost()
            {
                return this;
            }

            IDashDataHost ILineFormatDataHost.GetDashHost()
            {
                return this;
            }

            LineFormatData IDataHost<LineFormatData>.GetData()
            {
                return this.BorderLine;
            }

            void IDataHost<LineFormatData>.SetData(LineFormatData value)
            {
                this.BorderLine = value;
            }

            /// <summary>
            /// Yields the cell's direct border line first, even when it is null, and then one value
            /// per applicable table-style part, in the order GetEffectivePartStyles produces them.
            /// As an iterator, it reads the table and style only when enumerated, not when called.
            /// </summary>
            IEnumerable<LineFormatData> IDataProvider<LineFormatData>.GetEffectiveData()
            {
                var borderLine = this.BorderLine;
                yield return borderLine;

                // A cell without a table, or a table without a style, contributes only the direct
                // value.
                var table = this.cell.Table;
                var style = table?.Format.Style;

                if (style != null)
                {
                    // One context is created per enumeration and passed both to the part-style
                    // enumeration and to every line lookup, so the banding shifts it reports are
                    // what the row and column index adjustments below use.
                    var enableOptions = new TableStyle.TableStyleContext();

                    foreach (var partStyle in style.GetEffectivePartStyles(table.Format.StyleOptions, this.cell, enableOptions))
                    {
                        // Null when the part defines no border that lands on this side of this
                        // cell; that null is still yielded.
                        var partBorderLine = this.GetEffectiveLineFormat(partStyle, enableOptions);

                        yield return partBorderLine;
                    }
                }
            }

            /// <summary>
            /// Line data reports itself as non-optional, while the dash and fill providers below
            /// all report optional.
            /// </summary>
            bool IDataProvider<LineFormatData>.IsOptional()
            {
                return false;
            }

            IDataDefaults<LineFormatData> IDataProvider<LineFormatData>.GetDefaults()
            {
                return null;
            }

            void IDataProvider<LineFormatData>.ApplyData(LineFormatData value)
            {
                DataHelper.ApplyData<LineFormatData>(this, value);
            }

            void IDataProvider<LineFormatData>.SetProperty<TValue>(Action<LineFormatData, TValue> setter, TValue value)
            {
                DataHelper.SetProperty<LineFormatData, TValue>(this, setter, value);
            }

            void IDashDataHost.SetDashType(DashType? value)
            {
                DataHelper.SetProperty<LineFormatData, DashType?>(this, LineFormatData.DashTypeSet, value);
            }

            /// <summary>
            /// Null when the cell has no line for this side. The setter below goes through
            /// DataHelper on this host with LineFormatData.DashesSet.
            /// </summary>
            DataCollection<DashStopData> IDataHost<DataCollection<DashStopData>>.GetData()
            {
                return this.BorderLine?.Dashes;
            }

            void IDataHost<DataCollection<DashStopData>>.SetData(DataCollection<DashStopData> value)
            {
                DataHelper.SetProperty<LineFormatData, DataCollection<DashStopData>>(this, LineFormatData.DashesSet, value);
            }

            bool IDataProvider<DataCollection<DashStopData>>.IsOptional()
            {
                return true;
            }

            IDataDefaults<DataCollection<DashStopData>> IDataProvider<DataCollection<DashStopData>>.GetDefaults()
            {
                return null;
            }

            void IDataProvider<DataCollection<DashStopData>>.ApplyData(DataCollection<DashStopData> value)
            {
                DataHelper.ApplyData<DataCollection<DashStopData>>(this, value);
            }

            void IDataProvider<DataCollection<DashStopData>>.SetProperty<TValue>(Action<DataCollection<DashStopData>, TValue> setter, TValue value)
            {
                DataHelper.SetProperty<DataCollection<DashStopData>, TValue>(this, setter, value);
            }

            IDataProvider<SolidFillFormatData> IFillDataHost.GetSolidFillHost()
            {
                return this;
            }

            IDataProvider<PatternFillFormatData> IFillDataHost.GetPatternFillHost()
            {
                return this;
            }

            IDataProvider<GradientFillFormatData> IFillDataHost.GetGradientFillHost()
            {
                return this;
            }

            IDataProvider<PictureFillFormatData> IFillDataHost.GetPictureFillHost()
            {
                return this;
            }

            /// <summary>
            /// Reads only the cell's stored line for this side; style-derived lines are not
            /// consulted.
            /// </summary>
            internal FillData GetFill()
            {
                var borderLine = this.BorderLine;
                return borderLine?.Fill;
            }

            /// <summary>
            /// Each typed fill setter below funnels here through LineFormatData.FillSet, so all
            /// fill kinds share the line's one Fill value.
            /// </summary>
            internal void SetFill(FillData value)
            {
                DataHelper.SetProperty<LineFormatData, FillData>(this, LineFormatData.FillSet, value);
            }

            FillData IDataHost<FillData>.GetData()
            {
                return this.GetFill();
            }

            void IDataHost<FillData>.SetData(FillData value)
            {
                this.SetFill(value);
            }

            /// <summary>
            /// Typed reads use an 'as' cast, so they return null when the stored fill is another
            /// kind; for example, a line holding a pattern fill reads as null through the
            /// solid-fill host.
            /// </summary>
            SolidFillFormatData IDataHost<SolidFillFormatData>.GetData()
            {
                return this.GetFill() as SolidFillFormatData;
            }

            void IDataHost<SolidFillFormatData>.SetData(SolidFillFormatData value)
            {
                this.SetFill(value);
            }

            PatternFillFormatData IDataHost<PatternFillFormatData>.GetData()
            {
                return this.GetFill() as PatternFillFormatData;
            }

            void IDataHost<PatternFillFormatData>.SetData(PatternFillFormatData value)
            {
                this.SetFill(value);
            }

            GradientFillFormatData IDataHost<GradientFillFormatData>.GetData()
            {
                return this.GetFill() as GradientFillFormatData;
            }

            void IDataHost<GradientFillFormatData>.SetData(GradientFillFormatData value)
            {
                this.SetFill(value);
            }

            PictureFillFormatData IDataHost<PictureFillFormatData>.GetData()
            {
                return this.GetFill() as PictureFillFormatData;
            }

            void IDataHost<PictureFillFormatData>.SetData(PictureFillFormatData value)
            {
                this.SetFill(value);
            }

            bool IDataProvider<FillData>.IsOptional()
            {
                return true;
            }

            bool IDataProvider<SolidFillFormatData>.IsOptional()
            {
                return true;
            }

            bool IDataProvider<PatternFillFormatData>.IsOptional()
            {
                return true;
            }

            bool IDataProvider<GradientFillFormatData>.IsOptional()
            {
                return true;
            }

            bool IDataProvider<PictureFillFormatData>.IsOptional()
            {
                return true;
            }

            IDataDefaults<FillData> IDataProvider<FillData>.GetDefaults()
            {
                return null;
            }

            IDataDefaults<SolidFillFormatData> IDataProvider<SolidFillFormatData>.GetDefaults()
            {
                return null;
            }

            IDataDefaults<PatternFillFormatData> IDataProvider<PatternFillFormatData>.GetDefaults()
            {
                return null;
            }

            IDataDefaults<GradientFillFormatData> IDataProvider<GradientFillFormatData>.GetDefaults()
            {
                return null;
            }

            IDataDefaults<PictureFillFormatData> IDataProvider<PictureFillFormatData>.GetDefaults()
            {
                return null;
            }

            void IDataProvider<FillData>.ApplyData(FillData value)
            {
                DataHelper.ApplyData<FillData>(this, value);
            }

            void IDataProvider<SolidFillFormatData>.ApplyData(SolidFillFormatData value)
            {
                DataHelper.ApplyData<SolidFillFormatData>(this, value);
            }

            void IDataProvider<PatternFillFormatData>.ApplyData(PatternFillFormatData value)
            {
                DataHelper.ApplyData<PatternFillFormatData>(this, value);
            }

            void IDataProvider<GradientFillFormatData>.ApplyData(GradientFillFormatData value)
            {
                DataHelper.ApplyData<GradientFillFormatData>(this, value);
            }

            void IDataProvider<PictureFillFormatData>.ApplyData(PictureFillFormatData value)
            {
                DataHelper.ApplyData<PictureFillFormatData>(this, value);
            }

            TValue IDataProvider<FillData>.GetProperty<TValue>(Func<FillData, TValue> getter)
            {
                return default(TValue);
            }

            void IDataProvider<FillData>.SetProperty<TValue>(Action<FillData, TValue> setter, TValue value)
            {
            }

            void IDataProvider<SolidFillFormatData>.SetProperty<TValue>(Action<SolidFillFormatData, TValue> setter, TValue value)
            {
                DataHelper.SetProperty<SolidFillFormatData, TValue>(this, setter, value);
            }

            void IDataProvider<PatternFillFormatData>.SetProperty<TValue>(Action<PatternFillFormatData, TValue> setter, TValue value)
            {
                DataHelper.SetProperty<PatternFillFormatData, TValue>(this, setter, value);
            }

            void IDataProvider<GradientFillFormatData>.SetProperty<TValue>(Action<GradientFillFormatData, TValue> setter, TValue value)
            {
                DataHelper.SetProperty<GradientFillFormatData, TValue>(this, setter, value);
            }

            void IDataProvider<PictureFillFormatData>.SetProperty<TValue>(Action<PictureFillFormatData, TValue> setter, TValue value)
            {
                DataHelper.SetProperty<PictureFillFormatData, TValue>(this, setter, value);
            }

            /// <summary>
            /// Color keys are cast to ColorName and resolved by the owning cell's GetColor.
            /// </summary>
            ResolvedColor IColorResolver.ResolveColor(ColorKey key)
            {
                return this.cell.GetColor((ColorName)key);
            }

            /// <summary>
            /// The style color comes from TableCell.GetDefaultColor, not from the table style part.
            /// </summary>
            ResolvedColor IColorResolver.GetStyleColor()
            {
                return TableCell.GetDefaultColor();
            }

            /// <summary>
            /// Tries every TableCellBorderType value, in the enum's declared order, against the
            /// part's borders and returns the first line that lands on this side. Later kinds are
            /// not examined once one matches.
            /// </summary>
            private LineFormatData GetEffectiveLineFormat(TablePartStyle partStyle, TableStyle.TableStyleContext enableOptions)
            {
                var borders = partStyle.Borders;

                foreach (TableCellBorderType borderType in Enum.GetValues(typeof(TableCellBorderType)))
                {
                    // startColumns and startRows are named arguments, so their order here differs
                    // from the parameter order without swapping them. With 1 for both, rowMod and
                    // columnMod are always 0 (for example 5 % 1 = 0).
                    var borderLineFormat = this.GetEffectiveLineFormat(borders, borderType, partStyle.PartStyleType, enableOptions, startColumns: 1, startRows: 1);

                    if (borderLineFormat != null)
                        return borderLineFormat;
                }

                // Null when no border kind of this part applies to this side of this cell.
                return null;
            }

            /// <summary>
            /// Looks up the part's line for one border kind and, when present, builds a position
            /// object for the part type. That object answers whether the cell is at the first or
            /// last row or column of the part, and the generic overload uses it to filter the line.
            /// </summary>
            private LineFormatData GetEffectiveLineFormat(TablePartBorderStyle borders, TableCellBorderType type, TablePartStyleType partType, TableStyle.TableStyleContext enableOptions, int startRows, int startColumns)
            {
                var lineFormat = borders.GetFormat(type);
                if (lineFormat == null)
                    return null;

                var table = this.cell.Table;

                // The row index comes from the cell's Y index. When the context reports shifted
                // row banding, every row after the first moves back by one: index 3 becomes 2,
                // while index 0 stays 0, so the result is never negative.
                var rowIndex = this.cell.GetYIndex();
                if (enableOptions.IsRowBandingShifted() && rowIndex > 0)
                    rowIndex--;

                // Offset within a band of startRows rows; with startRows 2, a shifted row index of
                // 3 gives 3 % 2 = 1. startRows must be positive, because % 0 throws
                // DivideByZeroException.
                var rowMod = rowIndex % startRows;

                // Columns follow the same shift-and-modulo rule as rows, driven by column banding
                // instead.
                var columnIndex = this.cell.GetXIndex();
                if (enableOptions.IsColumnBandingShifted() && columnIndex > 0)
                    columnIndex--;

                var columnMod = columnIndex % startColumns;

                // First and last rows share one position kind, as do first and last columns, odd
                // and even banded columns, and odd and even banded rows. Only the banded kinds
                // receive the band offset and band size.
                switch (partType)
                {
                    case TablePartStyleType.WholeTable:
                        return this.GetEffectiveLineFormat(lineFormat, new WholeTableBorderPosition(table, this.cell), type);
                    case TablePartStyleType.FirstRow:
                    case TablePartStyleType.LastRow:
                        return this.GetEffectiveLineFormat(lineFormat, new HeaderRowBorderPosition(table, this.cell, enableOptions), type);
                    case TablePartStyleType.FirstColumn:
                    case TablePartStyleType.LastColumn:
                        return this.GetEffectiveLineFormat(lineFormat, new EdgeColumnBorderPosition(table, this.cell, enableOptions), type);
                    case TablePartStyleType.OddBandedColumns:
                    case TablePartStyleType.EvenBandedColumns:
                        return this.GetEffectiveLineFormat(lineFormat, new BandedColumnBorderPosition(table, this.cell, enableOptions, columnMod, startColumns), type);
                    case TablePartStyleType.OddBandedRows:
                    case TablePartStyleType.EvenBandedRows:
                        return this.GetEffectiveLineFormat(lineFormat, new BandedRowBorderPosition(table, this.cell, enableOptions, rowMod, startRows), type);
                    case TablePartStyleType.TopLeftCell:
                    case TablePartStyleType.TopRightCell:
                    case TablePartStyleType.BottomLeftCell:
                    case TablePartStyleType.BottomRightCell:
                        // All four corner-cell parts get a default position, built without the
                        // table or the cell.
                        return this.GetEffectiveLineFormat(lineFormat, default(CornerCellBorderPosition), type);
                    // Part types without a case contribute no border.
                    default:
                        return null;
                }
            }

            /// <summary>
            /// Maps the part's border kind onto this line's side. An outer kind matches only the
            /// same side, and only at the part's edge. An inside kind matches top or bottom
            /// (horizontal) or left or right (vertical) when the cell is not on that edge. A
            /// diagonal kind matches only the same diagonal. For example, InsideHorizontal reaches
            /// the Top side of a cell in the part's second row but not its first. A match returns
            /// the result of Clone, not the instance the style holds.
            /// </summary>
            private LineFormatData GetEffectiveLineFormat<T>(LineFormatData lineFormat, T effective, TableCellBorderType type) where T : IEffectiveTablePart
            {
                switch (type)
                {
                    case TableCellBorderType.Left:
                        if (this.type == TableCellBorderType.Left && effective.IsFirstColumn())
                            return (LineFormatData)lineFormat.Clone();

                        break;

                    case TableCellBorderType.Right:
                        if (this.type == TableCellBorderType.Right && effective.IsLastColumn())
                            return (LineFormatData)lineFormat.Clone();

                        break;

                    case TableCellBorderType.Top:
                        if (this.type == TableCellBorderType.Top && effective.IsFirstRow())
                            return (LineFormatData)lineFormat.Clone();

                        break;

                    case TableCellBorderType.Bottom:
                        if (this.type == TableCellBorderType.Bottom && effective.IsLastRow())
                            return (LineFormatData)lineFormat.Clone();

                        break;

                    case TableCellBorderType.InsideHorizontal:
                        if (this.type == TableCellBorderType.Top && effective.IsNotFirstRow())
                            return (LineFormatData)lineFormat.Clone();

                        if (this.type == TableCellBorderType.Bottom && effective.IsNotLastRow())
                            return (LineFormatData)lineFormat.Clone();

                        break;

                    case TableCellBorderType.InsideVertical:
                        if (this.type == TableCellBorderType.Left && effective.IsNotFirstColumn())
                            return (LineFormatData)lineFormat.Clone();

                        if (this.type == TableCellBorderType.Right && effective.IsNotLastColumn())
                            return (LineFormatData)lineFormat.Clone();

                        break;

                    // Diagonal kinds apply only to the matching diagonal side.
                    case TableCellBorderType.DiagonalDown:
                    case TableCellBorderType.DiagonalUp:
                        if (this.type == type)
                            return (LineFormatData)lineFormat.Clone();

                        break;
                }

                // No match: this border kind does not fall on this side for this cell's position.
                return null;
            }

            #endregion
        }

        #endregion
    }

    #endregion
}
