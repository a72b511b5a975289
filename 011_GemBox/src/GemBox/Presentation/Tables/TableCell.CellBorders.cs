/*
 * Exposes one border of a table cell, selected by a TableCellBorderType, as a line, fill and dash
 * format whose data lives in the owning cell rather than in this object. Reads go through
 * GetBorderLine, which picks the matching line from the cell's formatDataX. Writes go through
 * SetBorderLine or FormatHelper's toggled setters. Fill and dash values are the Fill and Dashes of
 * that border line. For inheritance, the cell's own line comes first, then lines drawn from the
 * part styles of the table's style that apply to the cell.
 */
using System;
using System.Collections.Generic;
using GemBox.DrawingML;

namespace GemBox.Presentation.Tables
{
    public sealed partial class TableCell
    {
        #region CellBorders

        internal sealed partial class CellBorders :
            ILineFormat, IToggleableFormat<LineFormatData>, IFormat<LineFormatData>,
            IFillFormat, IToggleableFormat<FillFormatData>, IFormat<FillFormatData>,
            ISchemeColorResolver,
            IToggleableFormat<SolidFillFormatData>, IFormat<SolidFillFormatData>,
            IToggleableFormat<PatternFillFormatData>, IFormat<PatternFillFormatData>,
            IToggleableFormat<GradientFillFormatData>, IFormat<GradientFillFormatData>,
            IToggleableFormat<PictureFillFormatData>, IFormat<PictureFillFormatData>
        {
            /// <summary>
            /// The cell whose format data holds the border line; the wrapper keeps no copy of the
            /// line, so every read reflects the cell's current data.
            /// </summary>
            readonly TableCell cell;
            /// <summary>
            /// Chooses which of the cell's border lines this wrapper reads and writes, and which
            /// part-style borders can apply to it.
            /// </summary>
            readonly TableCellBorderType borderType;

            /// <summary>
            /// Only stores the cell and border type; no format data is created until something is
            /// written.
            /// </summary>
            internal CellBorders(TableCell cell, TableCellBorderType borderType)
            {
                this.cell = cell;
                this.borderType = borderType;
            }

            #region Private Methods

            /// <summary>
            /// Returns null when the cell has no formatDataX yet, or when borderType is not one of
            /// the six cell sides and diagonals, for example InsideHorizontal.
            /// </summary>
            LineFormatData GetBorderLine()
            {
                switch (borderType)
                {
                    case TableCellBorderType.Top:
                        return cell.formatDataX?.TopBorderLine;
                    case TableCellBorderType.Bottom:
                        return cell.formatDataX?.BottomBorderLine;
                    case TableCellBorderType.Left:
                        return cell.formatDataX?.LeftBorderLine;
                    case TableCellBorderType.Right:
                        return cell.formatDataX?.RightBorderLine;
                    case TableCellBorderType.DiagonalDown:
                        return cell.formatDataX?.DiagonalDownBorderLine;
                    case TableCellBorderType.DiagonalUp:
                        return cell.formatDataX?.DiagonalUpBorderLine;
                    default:
                        return null;
                }
            }

            /// <summary>
            /// Each side has its own toggled setter on TableCellFormatData; border types without a
            /// case, such as InsideVertical, are ignored without error.
            /// </summary>
            void SetBorderLine(LineFormatData line)
            {
                switch (borderType)
                {
                    case TableCellBorderType.Top:
                        FormatHelper.SetToggledPropertyValue<TableCellFormatData, LineFormatData>(cell, TableCellFormatData.TopBorderLineSet, line);
                        break;
                    case TableCellBorderType.Bottom:
                        FormatHelper.SetToggledPropertyValue<TableCellFormatData, LineFormatData>(cell, TableCellFormatData.BottomBorderLineSet, line);
                        break;
                    case TableCellBorderType.Left:
                        FormatHelper.SetToggledPropertyValue<TableCellFormatData, LineFormatData>(cell, TableCellFormatData.LeftBorderLineSet, line);
                        break;
                    case TableCellBorderType.Right:
                        FormatHelper.SetToggledPropertyValue<TableCellFormatData, LineFormatData>(cell, TableCellFormatData.RightBorderLineSet, line);
                        break;
                    case TableCellBorderType.DiagonalDown:
                        FormatHelper.SetToggledPropertyValue<TableCellFormatData, LineFormatData>(cell, TableCellFormatData.DiagonalDownBorderLineSet, line);
                        break;
                    case TableCellBorderType.DiagonalUp:
                        FormatHelper.SetToggledPropertyValue<TableCellFormatData, LineFormatData>(cell, TableCellFormatData.DiagonalUpBorderLineSet, line);
                        break;
                }
            }

            #endregion

            #region ILineFormat

            /// <summary>
            /// Fill and dash views are this same object, so their getters and setters work on the
            /// Fill and Dashes of the current border line.
            /// </summary>
            IFillFormat ILineFormat.GetFillFormat()
            {
                return this;
            }

            IDashFormat ILineFormat.GetDashFormat()
            {
                return this;
            }

            /// <summary>
            /// May return null when no border line is set for this side on the cell.
            /// </summary>
            LineFormatData IFormat<LineFormatData>.GetFormatData()
            {
                return GetBorderLine();
            }

            void IFormat<LineFormatData>.SetFormatData(LineFormatData value)
            {
                SetBorderLine(value);
            }

            /// <summary>
            /// The cell's own line is yielded first, even when it is null, so callers see direct
            /// formatting before any style value. Because this is an iterator, the table and style
            /// are looked up only when enumeration moves past that first item.
            /// </summary>
            IEnumerable<LineFormatData> IToggleableFormat<LineFormatData>.EnumerateInheritedFormatData()
            {
                yield return GetBorderLine();

                var table = cell.Table;
                // With no table or no style on it, only the cell's own line is produced.
                var tableStyle = table?.Format.Style;

                if (tableStyle != null)
                {
                    // One TableStyleData instance is shared by GetPartStyles and every
                    // GetPartBorderLine call in this loop. Lines are yielded in the order
                    // GetPartStyles returns the parts.
                    var styleData = new TableStyle.TableStyleData();
                    foreach (var part in tableStyle.GetPartStyles(table.Format.StyleOptions, cell, styleData))
                        yield return GetPartBorderLine(part, styleData);
                }
            }

            /// <summary>
            /// The border line is reached directly from the cell's format data, not through an
            /// enclosing format, hence not nested.
            /// </summary>
            bool IToggleableFormat<LineFormatData>.IsNested()
            {
                return false;
            }

            /// <summary>
            /// No holder is kept here; values are stored in the cell's format data instead.
            /// </summary>
            ToggledPropertyHolder<LineFormatData> IToggleableFormat<LineFormatData>.GetToggledPropertyHolder()
            {
                return null;
            }

            void IToggleableFormat<LineFormatData>.SetToggledPropertyValue<TValue>(Action<LineFormatData, TValue> propertySetAction, TValue propertyValue)
            {
                FormatHelper.SetToggledPropertyValue<LineFormatData, TValue>(this, propertySetAction, propertyValue);
            }

            #endregion

            #region IDashFormat

            /// <summary>
            /// The dash type is set as a property of the border LineFormatData, through this
            /// object's line-format toggling.
            /// </summary>
            void IDashFormat.SetDashType(PresetDash? value)
            {
                FormatHelper.SetToggledPropertyValue<LineFormatData, PresetDash?>(this, LineFormatData.DashTypeSet, value);
            }

            /// <summary>
            /// Null when the border line is missing or has no dash list.
            /// </summary>
            FormatDataList<DashStopFormatData> IFormat<FormatDataList<DashStopFormatData>>.GetFormatData()
            {
                return GetBorderLine()?.Dashes;
            }

            void IFormat<FormatDataList<DashStopFormatData>>.SetFormatData(FormatDataList<DashStopFormatData> value)
            {
                FormatHelper.SetToggledPropertyValue<LineFormatData, FormatDataList<DashStopFormatData>>(this, LineFormatData.DashesSet, value);
            }

            /// <summary>
            /// Dash stops live inside the border's LineFormatData, so this format counts as nested.
            /// </summary>
            bool IToggleableFormat<FormatDataList<DashStopFormatData>>.IsNested()
            {
                return true;
            }

            ToggledPropertyHolder<FormatDataList<DashStopFormatData>> IToggleableFormat<FormatDataList<DashStopFormatData>>.GetToggledPropertyHolder()
            {
                return null;
            }

            void IToggleableFormat<FormatDataList<DashStopFormatData>>.SetToggledPropertyValue<TValue>(Action<FormatDataList<DashStopFormatData>, TValue> propertySetAction, TValue propertyValue)
            {
                FormatHelper.SetToggledPropertyValue<FormatDataList<DashStopFormatData>, TValue>(this, propertySetAction, propertyValue);
            }

            #endregion

            #region IFillFormat

            /// <summary>
            /// Each typed fill view is this object. Its getter filters GetFill by type, and its
            /// setter replaces the whole fill.
            /// </summary>
            IToggleableFormat<SolidFillFormatData> IFillFormat.GetSolidFillFormat()
            {
                return this;
            }

            IToggleableFormat<PatternFillFormatData> IFillFormat.GetPatternFillFormat()
            {
                return this;
            }

            IToggleableFormat<GradientFillFormatData> IFillFormat.GetGradientFillFormat()
            {
                return this;
            }

            IToggleableFormat<PictureFillFormatData> IFillFormat.GetPictureFillFormat()
            {
                return this;
            }

            #endregion

            #region IFill

            /// <summary>
            /// The fill of the border line, or null when the side has no line.
            /// </summary>
            internal FillFormatData GetFill()
            {
                return GetBorderLine()?.Fill;
            }

            /// <summary>
            /// Stored as the Fill property of the border line. Because all typed setters call this,
            /// setting a gradient fill, for instance, replaces an existing solid fill.
            /// </summary>
            internal void SetFill(FillFormatData fill)
            {
                FormatHelper.SetToggledPropertyValue<LineFormatData, FillFormatData>(this, LineFormatData.FillSet, fill);
            }

            FillFormatData IFormat<FillFormatData>.GetFormatData()
            {
                return GetFill();
            }

            void IFormat<FillFormatData>.SetFormatData(FillFormatData value)
            {
                SetFill(value);
            }

            /// <summary>
            /// The as-cast yields null when the border's fill is another kind. If the fill is a
            /// PatternFillFormatData, this returns null.
            /// </summary>
            SolidFillFormatData IFormat<SolidFillFormatData>.GetFormatData()
            {
                return GetFill() as SolidFillFormatData;
            }

            void IFormat<SolidFillFormatData>.SetFormatData(SolidFillFormatData value)
            {
                SetFill(value);
            }

            PatternFillFormatData IFormat<PatternFillFormatData>.GetFormatData()
            {
                return GetFill() as PatternFillFormatData;
            }

            void IFormat<PatternFillFormatData>.SetFormatData(PatternFillFormatData value)
            {
                SetFill(value);
            }

            GradientFillFormatData IFormat<GradientFillFormatData>.GetFormatData()
            {
                return GetFill() as GradientFillFormatData;
            }

            void IFormat<GradientFillFormatData>.SetFormatData(GradientFillFormatData value)
            {
                SetFill(value);
            }

            PictureFillFormatData IFormat<PictureFillFormatData>.GetFormatData()
            {
                return GetFill() as PictureFillFormatData;
            }

            void IFormat<PictureFillFormatData>.SetFormatData(PictureFillFormatData value)
            {
                SetFill(value);
            }

            /// <summary>
            /// All fill data sits inside the border's LineFormatData, so every fill view is nested.
            /// </summary>
            bool IToggleableFormat<FillFormatData>.IsNested() { return true; }
            bool IToggleableFormat<SolidFillFormatData>.IsNested() { return true; }
            bool IToggleableFormat<PatternFillFormatData>.IsNested() { return true; }
            bool IToggleableFormat<GradientFillFormatData>.IsNested() { return true; }
            bool IToggleableFormat<PictureFillFormatData>.IsNested() { return true; }

            ToggledPropertyHolder<FillFormatData> IToggleableFormat<FillFormatData>.GetToggledPropertyHolder() { return null; }
            ToggledPropertyHolder<SolidFillFormatData> IToggleableFormat<SolidFillFormatData>.GetToggledPropertyHolder() { return null; }
            ToggledPropertyHolder<PatternFillFormatData> IToggleableFormat<PatternFillFormatData>.GetToggledPropertyHolder() { return null; }
            ToggledPropertyHolder<GradientFillFormatData> IToggleableFormat<GradientFillFormatData>.GetToggledPropertyHolder() { return null; }
            ToggledPropertyHolder<PictureFillFormatData> IToggleableFormat<PictureFillFormatData>.GetToggledPropertyHolder() { return null; }

            TValue IToggleableFormat<FillFormatData>.GetToggledPropertyValue<TValue>(Func<FillFormatData, TValue> propertyGetFunction)
            {
                return default(TValue);
            }

            void IToggleableFormat<FillFormatData>.SetToggledPropertyValue<TValue>(Action<FillFormatData, TValue> propertySetAction, TValue propertyValue)
            {
            }

            void IToggleableFormat<SolidFillFormatData>.SetToggledPropertyValue<TValue>(Action<SolidFillFormatData, TValue> propertySetAction, TValue propertyValue)
            {
                FormatHelper.SetToggledPropertyValue<SolidFillFormatData, TValue>(this, propertySetAction, propertyValue);
            }

            void IToggleableFormat<PatternFillFormatData>.SetToggledPropertyValue<TValue>(Action<PatternFillFormatData, TValue> propertySetAction, TValue propertyValue)
            {
                FormatHelper.SetToggledPropertyValue<PatternFillFormatData, TValue>(this, propertySetAction, propertyValue);
            }

            void IToggleableFormat<GradientFillFormatData>.SetToggledPropertyValue<TValue>(Action<GradientFillFormatData, TValue> propertySetAction, TValue propertyValue)
            {
                FormatHelper.SetToggledPropertyValue<GradientFillFormatData, TValue>(this, propertySetAction, propertyValue);
            }

            void IToggleableFormat<PictureFillFormatData>.SetToggledPropertyValue<TValue>(Action<PictureFillFormatData, TValue> propertySetAction, TValue propertyValue)
            {
                FormatHelper.SetToggledPropertyValue<PictureFillFormatData, TValue>(this, propertySetAction, propertyValue);
            }

            #endregion

            #region ISchemeColorResolver

            /// <summary>
            /// Scheme colors resolve through the owning cell, with the index cast directly to
            /// ColorName.
            /// </summary>
            SchemeColorData ISchemeColorResolver.ResolveSchemeColor(SchemeColorIndex value)
            {
                return cell.GetSchemeColor((ColorName)value);
            }

            /// <summary>
            /// Uses the same default scheme color as the cell itself.
            /// </summary>
            SchemeColorData ISchemeColorResolver.GetDefaultColor()
            {
                return TableCell.GetDefaultSchemeColor();
            }

            #endregion

            #region TablePartStyle

            /// <summary>
            /// Tries border types 0 through 7 of the part's Borders in increasing order. It returns
            /// the first non-null match, or null when none applies.
            /// </summary>
            LineFormatData GetPartBorderLine(TablePartStyle part, TableStyle.TableStyleData styleData)
            {
                var partBorders = part.Borders;

                for (var i = 0; i < 8; i++)
                {
                    var line = GetPartBorderLine(partBorders, (TableCellBorderType)i, part.PartStyleType, styleData, 1, 1);
                    if (line != null)
                        return line;
                }

                return null;
            }

            /// <summary>
            /// Decides whether one border of a part style applies to this wrapper's borderType. The
            /// predicates run only after borderType matches, because &amp;&amp; short-circuits.
            /// Each hit returns line.Clone() rather than the part's own instance.
            /// </summary>
            LineFormatData GetPartBorderLine(LineFormatData line, 
                Func<bool> hasInsideVertical, Func<bool> hasInsideVertical2,
                Func<bool> hasInsideHorizontal, Func<bool> hasInsideHorizontal2,
                Func<bool> hasFirstRow, Func<bool> hasLastRow,
                Func<bool> hasFirstColumn, Func<bool> hasLastColumn,
                TableCellBorderType partBorderType)
            {
                // Outer part borders carry over only to the same cell side, and only when the
                // matching predicate agrees.
                switch (partBorderType)
                {
                    case TableCellBorderType.Left:
                        if (borderType == TableCellBorderType.Left && hasInsideVertical())
                            return (LineFormatData)line.Clone();
                        break;

                    case TableCellBorderType.Right:
                        if (borderType == TableCellBorderType.Right && hasInsideVertical2())
                            return (LineFormatData)line.Clone();
                        break;

                    case TableCellBorderType.Top:
                        if (borderType == TableCellBorderType.Top && hasInsideHorizontal())
                            return (LineFormatData)line.Clone();
                        break;

                    case TableCellBorderType.Bottom:
                        if (borderType == TableCellBorderType.Bottom && hasInsideHorizontal2())
                            return (LineFormatData)line.Clone();
                        break;

                    // A part's InsideHorizontal border is used for this cell's Top when
                    // hasFirstRow is true, or for its Bottom when hasLastRow is true. For a Top
                    // border, hasLastRow is never consulted.
                    case TableCellBorderType.InsideHorizontal:
                        if (borderType == TableCellBorderType.Top && hasFirstRow())
                            return (LineFormatData)line.Clone();
                        if (borderType == TableCellBorderType.Bottom && hasLastRow())
                            return (LineFormatData)line.Clone();
                        break;

                    // A part's InsideVertical border is used for this cell's Left when
                    // hasFirstColumn is true, or for its Right when hasLastColumn is true.
                    case TableCellBorderType.InsideVertical:
                        if (borderType == TableCellBorderType.Left && hasFirstColumn())
                            return (LineFormatData)line.Clone();
                        if (borderType == TableCellBorderType.Right && hasLastColumn())
                            return (LineFormatData)line.Clone();
                        break;

                    // Diagonal part borders are used only for the matching diagonal cell border.
                    case TableCellBorderType.DiagonalDown:
                        if (borderType == TableCellBorderType.DiagonalDown)
                            return (LineFormatData)line.Clone();
                        break;

                    case TableCellBorderType.DiagonalUp:
                        if (borderType == TableCellBorderType.DiagonalUp)
                            return (LineFormatData)line.Clone();
                        break;
                }

                // Reached for part border types without a case, and whenever the border type or
                // predicate did not match.
                return null;
            }

            #endregion
        }

        #endregion
    }
}
