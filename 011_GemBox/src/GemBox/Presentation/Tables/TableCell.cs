/*
 * Exposes one border line of a table cell as an editable line format: a CellBorderView pairs a
 * TableCell with a border type and reads or writes the matching line in the cell's own format
 * data. Fill and dash requests are answered by the view itself, so every fill kind resolves to the
 * Fill of that same line and each write goes through FormatCacheHelper. Ancestor lookup yields the
 * cell's own line first and then, when the cell's table has a style, one line per part style. Each
 * part-style line is picked by matching the style's border entries against the cell's position
 * through a rule object, and a clone is returned.
 */
namespace GemBox.Presentation.Tables
{
    using System;
    using System.Collections.Generic;

    using GemBox.DrawingML;

    /// <summary>
    /// Represents a single cell in a table.
    /// </summary>
    public sealed partial class TableCell : TableElement, ITableCellStyle, FillFormatHandle<TableCellFormatData>, IFormatSource<TableCellFormatData>, IFillFormatCollection,
        FillFormatHandle<FillFormat2>, IFormatSource<FillFormat2>, ICellBorderSource, FillFormatHandle<SolidFillFormatData>, IFormatSource<SolidFillFormatData>,
        FillFormatHandle<PatternFillFormatData>, IFormatSource<PatternFillFormatData>, FillFormatHandle<GradientFillFormatData>, IFormatSource<GradientFillFormatData>,
        FillFormatHandle<PictureFillFormatData>, IFormatSource<PictureFillFormatData>, FontFile, IFontResolver, ContentNode2, FillFormatHandle<TextBoxFormatData>, IFormatSource<TextBoxFormatData>,
        FillFormatHandle<FreezableList2<TextParagraphFormatData>>, IFormatSource<FreezableList2<TextParagraphFormatData>>
    {
        /// <summary>
        /// Holds no line data of its own; every read and write goes to the owning cell's
        /// tableCellFormatData, so two views for the same cell and border type see the same values.
        /// </summary>
        internal sealed class CellBorderView : ILineFormat, FillFormatHandle<LineFormatData>, IFormatSource<LineFormatData>, IFillFormatCollection, FillFormatHandle<FillFormat2>, IFormatSource<FillFormat2>,
            ICellBorderSource, FillFormatHandle<SolidFillFormatData>, IFormatSource<SolidFillFormatData>, FillFormatHandle<PatternFillFormatData>, IFormatSource<PatternFillFormatData>,
            FillFormatHandle<GradientFillFormatData>, IFormatSource<GradientFillFormatData>, FillFormatHandle<PictureFillFormatData>, IFormatSource<PictureFillFormatData>
        {
            /// <summary>
            /// Both arguments are stored as given and not checked here; lineType decides which line
            /// every other member reaches.
            /// </summary>
            internal CellBorderView(TableCell tableCell, TableCellBorderType lineType)
            {
                this.tableCell = tableCell;
                this.lineType = lineType;
            }

            /// <summary>
            /// Returns null when the cell has no format data yet, and also for border types without
            /// a case here, such as InsideHorizontal and InsideVertical, so callers must treat null
            /// as not set locally.
            /// </summary>
            private LineFormatData FormatData_()
            {
                switch (this.lineType)
                {
                    case TableCellBorderType.Top:
                        return this.tableCell.tableCellFormatData?.TopBorderLine;
                    case TableCellBorderType.Bottom:
                        return this.tableCell.tableCellFormatData?.BottomBorderLine;
                    case TableCellBorderType.Left:
                        return this.tableCell.tableCellFormatData?.LeftBorderLine;
                    case TableCellBorderType.Right:
                        return this.tableCell.tableCellFormatData?.RightBorderLine;
                    case TableCellBorderType.DiagonalDown:
                        return this.tableCell.tableCellFormatData?.DiagonalDownBorderLine;
                    case TableCellBorderType.DiagonalUp:
                        return this.tableCell.tableCellFormatData?.DiagonalUpBorderLine;
                    default:
                        return null;
                }
            }

            /// <summary>
            /// Writes through FormatCacheHelper with the setter for the chosen side; a border type
            /// without a case is ignored, so the value is dropped.
            /// </summary>
            private void FormatData_(LineFormatData value)
            {
                switch (this.lineType)
                {
                    case TableCellBorderType.Top:
                        FormatCacheHelper.Set<TableCellFormatData, LineFormatData>(this.tableCell, TableCellFormatData.TopBorderLineSet, value);
                        break;
                    case TableCellBorderType.Bottom:
                        FormatCacheHelper.Set<TableCellFormatData, LineFormatData>(this.tableCell, TableCellFormatData.BottomBorderLineSet, value);
                        break;
                    case TableCellBorderType.Left:
                        FormatCacheHelper.Set<TableCellFormatData, LineFormatData>(this.tableCell, TableCellFormatData.LeftBorderLineSet, value);
                        break;
                    case TableCellBorderType.Right:
                        FormatCacheHelper.Set<TableCellFormatData, LineFormatData>(this.tableCell, TableCellFormatData.RightBorderLineSet, value);
                        break;
                    case TableCellBorderType.DiagonalDown:
                        FormatCacheHelper.Set<TableCellFormatData, LineFormatData>(this.tableCell, TableCellFormatData.DiagonalDownBorderLineSet, value);
                        break;
                    case TableCellBorderType.DiagonalUp:
                        FormatCacheHelper.Set<TableCellFormatData, LineFormatData>(this.tableCell, TableCellFormatData.DiagonalUpBorderLineSet, value);
                        break;
                }
            }

            /// <summary>
            /// Returns the view itself, so fill lookups through GetSolidFill and the others land on
            /// this class's IFormatSource implementations for the same line.
            /// </summary>
            IFillFormatCollection ILineFormat.GetFill()
            {
                return this;
            }

            /// <summary>
            /// Returns the view itself, so dash type and dash stops are read and written on the
            /// same selected line.
            /// </summary>
            IDashAccessors ILineFormat.GetDashFormat()
            {
                return this;
            }

            /// <summary>
            /// Reading and writing the whole line both go through FormatData_, so they follow the
            /// same side selection and its null or ignored cases.
            /// </summary>
            LineFormatData IFormatSource<LineFormatData>.GetProperty()
            {
                return this.FormatData_();
            }

            void IFormatSource<LineFormatData>.SetProperty(LineFormatData value)
            {
                this.FormatData_(value);
            }

            /// <summary>
            /// Order matters to the caller: the cell's own line comes first and is yielded even
            /// when null. A cell with no table, or a table without a style, yields only that entry.
            /// Otherwise one entry follows per part style, in the order GetPartStyles returns them,
            /// each possibly null when that part has no line for this side and position.
            /// </summary>
            IEnumerable<LineFormatData> FillFormatHandle<LineFormatData>.GetAncestors()
            {
                yield return this.FormatData_();

                // Read only when enumeration reaches this point, not when GetAncestors is called,
                // since the method is an iterator.
                var table = this.tableCell.Table;
                if (table == null)
                {
                    yield break;
                }

                var style = table.Format.Style;
                if (style == null)
                {
                    yield break;
                }

                // One context is shared by GetPartStyles and every resolve call below;
                // ResolvePartBorderStyle_ reads its header-row and first-column flags from it.
                var context = new TableStyle.TableStyleContext();
                foreach (var partStyle in style.GetPartStyles(table.Format.StyleOptions, this.tableCell, context))
                {
                    yield return this.ResolvePartStyle_(partStyle, context);
                }
            }

            /// <summary>
            /// The line data handle reports no ambient properties, whereas the dash and fill
            /// handles below report true; every GetAmbientObject in this class returns null.
            /// </summary>
            bool FillFormatHandle<LineFormatData>.HasAmbientProperties()
            {
                return false;
            }

            IBindingFilter<LineFormatData> FillFormatHandle<LineFormatData>.GetAmbientObject()
            {
                return null;
            }

            void FillFormatHandle<LineFormatData>.Reset(LineFormatData value)
            {
                FormatCacheHelper.Set<LineFormatData>(this, value);
            }

            void FillFormatHandle<LineFormatData>.Reset<TValue>(Action<LineFormatData, TValue> setter, TValue value)
            {
                FormatCacheHelper.Set<LineFormatData, TValue>(this, setter, value);
            }

            void IDashAccessors.SetDashType(DashStyle3? value)
            {
                FormatCacheHelper.Set<LineFormatData, DashStyle3?>(this, LineFormatData.DashTypeSet, value);
            }

            /// <summary>
            /// Null when the side has no local line, not only when the line has no dash stops.
            /// </summary>
            IBoundList<DashStop> IFormatSource<IBoundList<DashStop>>.GetProperty()
            {
                return this.FormatData_()?.Dashes;
            }

            void IFormatSource<IBoundList<DashStop>>.SetProperty(IBoundList<DashStop> value)
            {
                FormatCacheHelper.Set<LineFormatData, IBoundList<DashStop>>(this, LineFormatData.DashesSet, value);
            }

            bool FillFormatHandle<IBoundList<DashStop>>.HasAmbientProperties()
            {
                return true;
            }

            IBindingFilter<IBoundList<DashStop>> FillFormatHandle<IBoundList<DashStop>>.GetAmbientObject()
            {
                return null;
            }

            void FillFormatHandle<IBoundList<DashStop>>.Reset(IBoundList<DashStop> value)
            {
                FormatCacheHelper.Set<IBoundList<DashStop>>(this, value);
            }

            void FillFormatHandle<IBoundList<DashStop>>.Reset<TValue>(Action<IBoundList<DashStop>, TValue> setter, TValue value)
            {
                FormatCacheHelper.Set<IBoundList<DashStop>, TValue>(this, setter, value);
            }

            /// <summary>
            /// All four fill kinds map back to this view, so they share the single Fill slot of the
            /// selected line.
            /// </summary>
            FillFormatHandle<SolidFillFormatData> IFillFormatCollection.GetSolidFill() => this;
            FillFormatHandle<PatternFillFormatData> IFillFormatCollection.GetPatternFill() => this;
            FillFormatHandle<GradientFillFormatData> IFillFormatCollection.GetGradientFill() => this;
            FillFormatHandle<PictureFillFormatData> IFillFormatCollection.GetPictureFill() => this;

            /// <summary>
            /// Null when there is no local line or the line has no fill.
            /// </summary>
            internal FillFormat2 CurrentFill()
            {
                return this.FormatData_()?.Fill;
            }

            /// <summary>
            /// Single write path for every fill kind below, so storing a solid fill replaces a
            /// gradient, pattern or picture fill already held by the line.
            /// </summary>
            internal void ApplyFill(FillFormat2 value)
            {
                FormatCacheHelper.Set<LineFormatData, FillFormat2>(this, LineFormatData.FillSet, value);
            }

            FillFormat2 IFormatSource<FillFormat2>.GetProperty()
            {
                return this.CurrentFill();
            }

            void IFormatSource<FillFormat2>.SetProperty(FillFormat2 value)
            {
                this.ApplyFill(value);
            }

            /// <summary>
            /// The as cast gives null when the line holds a fill of another kind, so a line with a
            /// picture fill reads as having no solid fill; the pattern, gradient and picture
            /// getters below behave the same way.
            /// </summary>
            SolidFillFormatData IFormatSource<SolidFillFormatData>.GetProperty()
            {
                return this.CurrentFill() as SolidFillFormatData;
            }

            void IFormatSource<SolidFillFormatData>.SetProperty(SolidFillFormatData value)
            {
                this.ApplyFill(value);
            }

            PatternFillFormatData IFormatSource<PatternFillFormatData>.GetProperty()
            {
                return this.CurrentFill() as PatternFillFormatData;
            }

            void IFormatSource<PatternFillFormatData>.SetProperty(PatternFillFormatData value)
            {
                this.ApplyFill(value);
            }

            GradientFillFormatData IFormatSource<GradientFillFormatData>.GetProperty()
            {
                return this.CurrentFill() as GradientFillFormatData;
            }

            void IFormatSource<GradientFillFormatData>.SetProperty(GradientFillFormatData value)
            {
                this.ApplyFill(value);
            }

            PictureFillFormatData IFormatSource<PictureFillFormatData>.GetProperty()
            {
                return this.CurrentFill() as PictureFillFormatData;
            }

            void IFormatSource<PictureFillFormatData>.SetProperty(PictureFillFormatData value)
            {
                this.ApplyFill(value);
            }

            bool FillFormatHandle<FillFormat2>.HasAmbientProperties() => true;
            bool FillFormatHandle<SolidFillFormatData>.HasAmbientProperties() => true;
            bool FillFormatHandle<PatternFillFormatData>.HasAmbientProperties() => true;
            bool FillFormatHandle<GradientFillFormatData>.HasAmbientProperties() => true;
            bool FillFormatHandle<PictureFillFormatData>.HasAmbientProperties() => true;

            IBindingFilter<FillFormat2> FillFormatHandle<FillFormat2>.GetAmbientObject() => null;
            IBindingFilter<SolidFillFormatData> FillFormatHandle<SolidFillFormatData>.GetAmbientObject() => null;
            IBindingFilter<PatternFillFormatData> FillFormatHandle<PatternFillFormatData>.GetAmbientObject() => null;
            IBindingFilter<GradientFillFormatData> FillFormatHandle<GradientFillFormatData>.GetAmbientObject() => null;
            IBindingFilter<PictureFillFormatData> FillFormatHandle<PictureFillFormatData>.GetAmbientObject() => null;

            void FillFormatHandle<FillFormat2>.Reset(FillFormat2 value)
            {
                FormatCacheHelper.Set<FillFormat2>(this, value);
            }

            void FillFormatHandle<SolidFillFormatData>.Reset(SolidFillFormatData value)
            {
                FormatCacheHelper.Set<SolidFillFormatData>(this, value);
            }

            void FillFormatHandle<PatternFillFormatData>.Reset(PatternFillFormatData value)
            {
                FormatCacheHelper.Set<PatternFillFormatData>(this, value);
            }

            void FillFormatHandle<GradientFillFormatData>.Reset(GradientFillFormatData value)
            {
                FormatCacheHelper.Set<GradientFillFormatData>(this, value);
            }

            void FillFormatHandle<PictureFillFormatData>.Reset(PictureFillFormatData value)
            {
                FormatCacheHelper.Set<PictureFillFormatData>(this, value);
            }

            TValue FillFormatHandle<FillFormat2>.Evaluate<TValue>(Func<FillFormat2, TValue> getter)
            {
                return default(TValue);
            }

            void FillFormatHandle<FillFormat2>.Reset<TValue>(Action<FillFormat2, TValue> setter, TValue value)
            {
            }

            void FillFormatHandle<SolidFillFormatData>.Reset<TValue>(Action<SolidFillFormatData, TValue> setter, TValue value)
            {
                FormatCacheHelper.Set<SolidFillFormatData, TValue>(this, setter, value);
            }

            void FillFormatHandle<PatternFillFormatData>.Reset<TValue>(Action<PatternFillFormatData, TValue> setter, TValue value)
            {
                FormatCacheHelper.Set<PatternFillFormatData, TValue>(this, setter, value);
            }

            void FillFormatHandle<GradientFillFormatData>.Reset<TValue>(Action<GradientFillFormatData, TValue> setter, TValue value)
            {
                FormatCacheHelper.Set<GradientFillFormatData, TValue>(this, setter, value);
            }

            void FillFormatHandle<PictureFillFormatData>.Reset<TValue>(Action<PictureFillFormatData, TValue> setter, TValue value)
            {
                FormatCacheHelper.Set<PictureFillFormatData, TValue>(this, setter, value);
            }

            /// <summary>
            /// Casts the scheme value to ColorName and lets the owning cell's GetThemeColor resolve
            /// it.
            /// </summary>
            ColorBase ICellBorderSource.ResolveColorName(ColorSchemeValue colorName)
            {
                return this.tableCell.GetThemeColor((ColorName)colorName);
            }

            /// <summary>
            /// Uses the static default from TableCell, so the result does not depend on this cell.
            /// </summary>
            ColorBase ICellBorderSource.GetDefaultColor()
            {
                return TableCell.GetDefaultThemeColor();
            }

            /// <summary>
            /// Tries the border types with numeric values 0 through 7 in that order and returns the
            /// first that gives a line for this view, so the enum's numeric order sets precedence
            /// and later matches are ignored. Band sizes passed are both 1. Returns null when no
            /// type matches.
            /// </summary>
            private LineFormatData ResolvePartStyle_(TablePartStyle partStyle, TableStyle.TableStyleContext seed)
            {
                var borderStyle = partStyle.Borders;

                for (int i = 0; i < 8; i++)
                {
                    var result = this.ResolvePartBorderStyle_(borderStyle, (TableCellBorderType)i, partStyle.PartStyleType, seed, 1, 1);

                    if (result != null)
                    {
                        return result;
                    }
                }

                return null;
            }

            private LineFormatData ResolvePartBorderStyle_(TablePartBorderStyle borderStyle, TableCellBorderType borderType, TablePartStyleType partType, TableStyle.TableStyleContext seed, int k, int l)
            {
                // The style's line for this border type; without one there is nothing to match, so
                // the position work below is skipped.
                var resultFormatData = borderStyle.GetLine(borderType);

                if (resultFormatData == null)
                {
                    return null;
                }

                var table = this.tableCell.Table;

                // With a header row, every row after the first is shifted down by one so banding
                // counts start at the first body row; the column index is shifted the same way
                // when there is a first column.
                int cellRowIndex = this.tableCell.GetRowIndex();
                if (seed.hasHeaderRow() && cellRowIndex > 0)
                {
                    cellRowIndex = cellRowIndex - 1;
                }

                // kResult is the row's position inside a band of k rows. Example: row 3 with a
                // header row becomes 2, and 2 % 1 is 0; with k of 2 it would also be 0, while row
                // 4 gives 3 % 2 = 1. A k of 0 throws DivideByZeroException. ResolvePartStyle_
                // passes 1, so there the result is always 0.
                int kResult = (cellRowIndex) % (k);

                int cellColumnIndex = this.tableCell.GetColumnIndex();
                if (seed.hasFirstColumn() && cellColumnIndex > 0)
                {
                    cellColumnIndex = cellColumnIndex - 1;
                }

                // Column counterpart of kResult using l; from ResolvePartStyle_ lResult is always
                // 0.
                int lResult = (cellColumnIndex) % (l);

                // Each part type builds the rule that answers the edge questions for its region;
                // even and odd variants share one rule, and the banded ones also get the band
                // position and size.
                switch (partType)
                {
                    case TablePartStyleType.WholeTable:
                        return this.ResolvePartBorderStyle_(resultFormatData, new WholeTableRule(table, this.tableCell), borderType);

                    case TablePartStyleType.EvenBandedColumns:
                    case TablePartStyleType.OddBandedColumns:
                        return this.ResolvePartBorderStyle_(resultFormatData, new BandedColumnsRule(table, this.tableCell, seed, lResult, l), borderType);

                    case TablePartStyleType.EvenBandedRows:
                    case TablePartStyleType.OddBandedRows:
                        return this.ResolvePartBorderStyle_(resultFormatData, new BandedRowsRule(table, this.tableCell, seed, kResult, k), borderType);

                    case TablePartStyleType.FirstRow:
                    case TablePartStyleType.LastRow:
                        return this.ResolvePartBorderStyle_(resultFormatData, new RowEdgeRule(table, this.tableCell, seed), borderType);

                    case TablePartStyleType.FirstColumn:
                    case TablePartStyleType.LastColumn:
                        return this.ResolvePartBorderStyle_(resultFormatData, new ColumnEdgeRule(table, this.tableCell, seed), borderType);

                    case TablePartStyleType.TopLeftCell:
                    case TablePartStyleType.TopRightCell:
                    case TablePartStyleType.BottomLeftCell:
                    case TablePartStyleType.BottomRightCell:
                        // Corner parts use a default rule value built without the table or the
                        // cell.
                        return this.ResolvePartBorderStyle_(resultFormatData, default(CornerCellRule), borderType);
                }

                // Part types without a case give no line.
                return null;
            }

            /// <summary>
            /// Maps the style's border type onto this view's side: an outer border applies only
            /// when the view shows that side and the rule puts the cell on that edge, while an
            /// inside border applies to a side that is not on the matching edge. Each hit returns a
            /// clone, so changes made by the caller do not reach the style's own line.
            /// </summary>
            private LineFormatData ResolvePartBorderStyle_<T>(LineFormatData resultFormatData, T spotType, TableCellBorderType borderType)
                where T : IBorderRule
            {
                switch (borderType)
                {
                    case TableCellBorderType.Left:
                        // A Left entry never reaches a Right, Top or Bottom view, and the same
                        // holds for the other outer sides below.
                        if (this.lineType == TableCellBorderType.Left && spotType.OnLeftEdge())
                        {
                            return (LineFormatData)resultFormatData.Clone();
                        }

                        break;
                    case TableCellBorderType.Right:
                        if (this.lineType == TableCellBorderType.Right && spotType.OnRightEdge())
                        {
                            return (LineFormatData)resultFormatData.Clone();
                        }
                        break;
                    case TableCellBorderType.Top:
                        if (this.lineType == TableCellBorderType.Top && spotType.OnTopEdge())
                        {
                            return (LineFormatData)resultFormatData.Clone();
                        }

                        break;
                    case TableCellBorderType.Bottom:
                        if (this.lineType == TableCellBorderType.Bottom && spotType.OnBottomEdge())
                        {
                            return (LineFormatData)resultFormatData.Clone();
                        }

                        break;
                    case TableCellBorderType.InsideHorizontal:
                        // Example: an InsideHorizontal line reaches a Top view for any cell not on
                        // the top edge and a Bottom view for any cell not on the bottom edge, so a
                        // middle row gets it on both sides; on the top edge only the Top entry can
                        // apply.
                        if (this.lineType == TableCellBorderType.Top && spotType.NotOnTopEdge())
                        {
                            return (LineFormatData)resultFormatData.Clone();
                        }

                        if (this.lineType == TableCellBorderType.Bottom && spotType.NotOnBottomEdge())
                        {
                            return (LineFormatData)resultFormatData.Clone();
                        }
                        break;
                    case TableCellBorderType.InsideVertical:
                        // Same split for vertical inside lines: Left views off the left edge,
                        // Right views off the right edge.
                        if (this.lineType == TableCellBorderType.Left && spotType.NotOnLeftEdge())
                        {
                            return (LineFormatData)resultFormatData.Clone();
                        }

                        if (this.lineType == TableCellBorderType.Right && spotType.NotOnRightEdge())
                        {
                            return (LineFormatData)resultFormatData.Clone();
                        }

                        break;
                    // Diagonal lines are returned whatever the cell's position, but only to the
                    // view of the matching diagonal.
                    case TableCellBorderType.DiagonalDown:
                        if (this.lineType == TableCellBorderType.DiagonalDown)
                        {
                            return (LineFormatData)resultFormatData.Clone();
                        }

                        break;
                    case TableCellBorderType.DiagonalUp:
                        if (this.lineType == TableCellBorderType.DiagonalUp)
                        {
                            return (LineFormatData)resultFormatData.Clone();
                        }

                        break;
                }

                return null;
            }

            /// <summary>
            /// Owning cell; its tableCellFormatData is where this view's reads and writes land, and
            /// its Table supplies the style for ancestors.
            /// </summary>
            private TableCell tableCell;
            /// <summary>
            /// Side this view shows, fixed at construction; it chooses the line in FormatData_ and
            /// the match in ResolvePartBorderStyle_&lt;T&gt;.
            /// </summary>
            private TableCellBorderType lineType;
        }
    }
}
