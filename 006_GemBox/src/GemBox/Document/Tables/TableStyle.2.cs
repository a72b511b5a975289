/*
 * Resolves a formatting value for a table, row or cell from a table style that holds five kinds of
 * format data (table, row, cell, paragraph, character) and a collection of conditional formats.
 * Each TryResolve walks the enabled conditional formats whose Check passes for the element, in the
 * order GetEnabledFormats yields them, and returns the first value found. It then falls back to
 * the style's own data and, through TryGetDirectValue, to the base style's TryResolve. A
 * BandingState object is shared across one walk. FirstRow, LastRow, FirstColumn and LastColumn
 * checks set flags in it that shift indices and exclude edge rows and columns from banding checks
 * made after them, so the order of formats changes results. Setting Document attaches every data
 * object and each conditional format to the document and registers the style with the document's
 * trackers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace GemBox.Document.Tables
{
    /// <summary>
    /// Represents table style.
    /// </summary>
    public sealed class TableStyle : Style,
        FormatOwner<TableFormatData>, IFormatStorage<TableFormatData>, IFormatResolver<TableFormatData>, IStyleResolver<TableFormatData>,
        FormatOwner<RowFormatData>, IFormatStorage<RowFormatData>, IFormatResolver<RowFormatData>, IStyleResolver<RowFormatData>,
        FormatOwner<CellFormatData>, IFormatStorage<CellFormatData>, IFormatResolver<CellFormatData>, IStyleResolver<CellFormatData>,
        FormatOwner<ParagraphFormatData>, IFormatStorage<ParagraphFormatData>, IFormatResolver<ParagraphFormatData>, IStyleResolver<ParagraphFormatData>,
        FormatOwner<CharacterFormatData>, IFormatStorage<CharacterFormatData>, IFormatResolver<CharacterFormatData>, IStyleResolver<CharacterFormatData>
    {
        /// <summary>
        /// Fallback consulted by TryGetDirectValue when this style's own data has no value. It is
        /// assigned only through BaseStyleCore, so CheckBaseStyle always runs first.
        /// </summary>
        TableStyle baseStyle;
        /// <summary>
        /// Besides table-level values, this object supplies Document (see the Document getter) and
        /// the RowBandSize and ColumnBandSize used by every banding check.
        /// </summary>
        TableFormatData tableFormat;
        RowFormatData tableRowFormat;
        CellFormatData tableCellFormat;
        ParagraphFormatData paragraphFormat;
        CharacterFormatData characterFormat;
        /// <summary>
        /// Conditional formats keyed by TableStyleFormatType. They are consulted before this
        /// style's own data during resolution.
        /// </summary>
        TableStyleFormatCollection conditionalFormats;

        /// <summary>
        /// Every data object starts empty and without a document. The document is attached later
        /// through the protected Document setter.
        /// </summary>
        public TableStyle(string name) : base(name)
        {
            tableFormat = new TableFormatData();
            tableRowFormat = new RowFormatData();
            tableCellFormat = new CellFormatData();
            paragraphFormat = new ParagraphFormatData();
            characterFormat = new CharacterFormatData();
            conditionalFormats = new TableStyleFormatCollection();
        }

        public override StyleType StyleType => StyleType.Table;

        public TableStyleFormatCollection ConditionalFormats => conditionalFormats;

        #region Format

        /// <summary>
        /// Each get returns a new wrapper bound to this style, so edits through it reach the stored
        /// data. Assigning null resets the data through SetData(null). Any other value has its data
        /// copied into tableFormat by CopyTo.
        /// </summary>
        public TableFormat TableFormat
        {
            get { return new TableFormat(this);}
            set
            {
                if (value == null)
                {
                    ((IFormatStorage<TableFormatData>)this).SetData(null);
                    return;
                }
                value.CopyTo(this, ref tableFormat);
            }
        }

        /// <summary>
        /// Same pattern as TableFormat, for the row data held in tableRowFormat.
        /// </summary>
        public TableRowFormat RowFormat
        {
            get { return new TableRowFormat(this); }
            set
            {
                if (value == null)
                {
                    ((IFormatStorage<RowFormatData>)this).SetData(null);
                    return;
                }
                value.CopyTo(this, ref tableRowFormat);
            }
        }

        /// <summary>
        /// Same pattern as TableFormat, for the cell data held in tableCellFormat.
        /// </summary>
        public TableCellFormat CellFormat
        {
            get { return new TableCellFormat(this); }
            set
            {
                if (value == null)
                {
                    ((IFormatStorage<CellFormatData>)this).SetData(null);
                    return;
                }
                value.CopyTo(this, ref tableCellFormat);
            }
        }

        /// <summary>
        /// Same pattern as TableFormat, for paragraph data.
        /// </summary>
        public ParagraphFormat ParagraphFormat
        {
            get { return new ParagraphFormat(this); }
            set
            {
                if (value == null)
                {
                    ((IFormatStorage<ParagraphFormatData>)this).SetData(null);
                    return;
                }
                value.CopyTo(this, ref paragraphFormat);
            }
        }

        /// <summary>
        /// Same pattern as TableFormat, for character data.
        /// </summary>
        public CharacterFormat CharacterFormat
        {
            get { return new CharacterFormat(this); }
            set
            {
                if (value == null)
                {
                    ((IFormatStorage<CharacterFormatData>)this).SetData(null);
                    return;
                }
                value.CopyTo(this, ref characterFormat);
            }
        }

        #endregion

        #region BaseStyle

        /// <summary>
        /// The setter goes through BaseStyleCore, so the same checks apply whether the base is set
        /// here or through the Style base class.
        /// </summary>
        public TableStyle BaseStyle
        {
            get { return baseStyle; }
            set { BaseStyleCore = value; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected override Style BaseStyleCore
        {
            get { return baseStyle; }
            set
            {
                // The cast below accepts null, which clears the fallback chain. A non-null style
                // that is not a TableStyle would throw InvalidCastException if CheckBaseStyle let
                // it through.
                CheckBaseStyle(value);

                baseStyle = (TableStyle)value;
            }
        }

        #endregion

        #region Document

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public override DocumentModel Document
        {
            // The style keeps no document field of its own. Whatever document the current
            // tableFormat object carries is reported, so replacing tableFormat through SetData or
            // CopyTo can change this value.
            get { return tableFormat?.DocumentOrNull; }
            protected set
            {
                // A style cannot be detached through this setter. A null document throws.
                if (value == null)
                    throw new InvalidOperationException();

                // Each data object gets the document, and the style is added to the tracker that
                // matches that data kind. These are the same trackers that GetTracker returns once
                // Document is non-null.
                tableFormat.DocumentOrNull = value;
                value.DefaultValues.TableStyleTableFormatTracker.Add(this);
                tableRowFormat.DocumentOrNull = value;
                value.DefaultValues.TableStyleRowFormatTracker.Add(this);
                tableCellFormat.DocumentOrNull = value;
                value.DefaultValues.TableStyleCellFormatTracker.Add(this);
                paragraphFormat.DocumentOrNull = value;
                value.DefaultValues.TableStyleParagraphFormatTracker.Add(this);
                characterFormat.DocumentOrNull = value;
                value.DefaultValues.TableStyleCharacterFormatTracker.Add(this);

                // Only the conditional formats present in the collection at this moment are
                // attached here.
                foreach (var conditionalFormat in conditionalFormats)
                    conditionalFormat.Document = value;
            }
        }

        /// <summary>
        /// For each of the five data kinds the explicit members share one pattern. GetData returns
        /// the field. SetData(null) puts the document's table-style default in its place, or fresh
        /// empty data when the style is detached, so the field is never left null. GetTracker is
        /// null while detached. TryGetValue defers to TryGetStyleValue.
        /// </summary>
        TableFormatData IFormatStorage<TableFormatData>.GetData() => tableFormat;
        void IFormatStorage<TableFormatData>.SetData(TableFormatData data) => tableFormat = data ?? (Document == null ? new TableFormatData() : Document.DefaultValues.TableStyleTableFormat);
        FormatTracker<TableFormatData> IFormatStorage<TableFormatData>.GetTracker() => Document == null ? null : Document.DefaultValues.TableStyleTableFormatTracker;
        bool IFormatResolver<TableFormatData>.TryGetValue<U>(Func<TableFormatData, U> getValue, out U value) => this.TryGetStyleValue<TableFormatData, U>(getValue, out value);

        RowFormatData IFormatStorage<RowFormatData>.GetData() => tableRowFormat;
        void IFormatStorage<RowFormatData>.SetData(RowFormatData data) => tableRowFormat = data ?? (Document == null ? new RowFormatData() : Document.DefaultValues.TableStyleRowFormat);
        FormatTracker<RowFormatData> IFormatStorage<RowFormatData>.GetTracker() => Document == null ? null : Document.DefaultValues.TableStyleRowFormatTracker;
        bool IFormatResolver<RowFormatData>.TryGetValue<U>(Func<RowFormatData, U> getValue, out U value) => this.TryGetStyleValue<RowFormatData, U>(getValue, out value);

        CellFormatData IFormatStorage<CellFormatData>.GetData() => tableCellFormat;
        void IFormatStorage<CellFormatData>.SetData(CellFormatData data) => tableCellFormat = data ?? (Document == null ? new CellFormatData() : Document.DefaultValues.TableStyleCellFormat);
        FormatTracker<CellFormatData> IFormatStorage<CellFormatData>.GetTracker() => Document == null ? null : Document.DefaultValues.TableStyleCellFormatTracker;
        bool IFormatResolver<CellFormatData>.TryGetValue<U>(Func<CellFormatData, U> getValue, out U value) => this.TryGetStyleValue<CellFormatData, U>(getValue, out value);

        ParagraphFormatData IFormatStorage<ParagraphFormatData>.GetData() => paragraphFormat;
        void IFormatStorage<ParagraphFormatData>.SetData(ParagraphFormatData data) => paragraphFormat = data ?? (Document == null ? new ParagraphFormatData() : Document.DefaultValues.TableStyleParagraphFormat);
        FormatTracker<ParagraphFormatData> IFormatStorage<ParagraphFormatData>.GetTracker() => Document == null ? null : Document.DefaultValues.TableStyleParagraphFormatTracker;
        bool IFormatResolver<ParagraphFormatData>.TryGetValue<U>(Func<ParagraphFormatData, U> getValue, out U value) => this.TryGetStyleValue<ParagraphFormatData, U>(getValue, out value);

        CharacterFormatData IFormatStorage<CharacterFormatData>.GetData() => characterFormat;
        void IFormatStorage<CharacterFormatData>.SetData(CharacterFormatData data) => characterFormat = data ?? (Document == null ? new CharacterFormatData() : Document.DefaultValues.TableStyleCharacterFormat);
        FormatTracker<CharacterFormatData> IFormatStorage<CharacterFormatData>.GetTracker() => Document == null ? null : Document.DefaultValues.TableStyleCharacterFormatTracker;
        bool IFormatResolver<CharacterFormatData>.TryGetValue<U>(Func<CharacterFormatData, U> getValue, out U value) => this.TryGetStyleValue<CharacterFormatData, U>(getValue, out value);

        /// <summary>
        /// A new style with the same name, whose remaining state is filled by CopyPropertiesTo from
        /// the Style base class.
        /// </summary>
        internal override Style CreateCopy()
        {
            var copy = new TableStyle(Name);
            CopyPropertiesTo(copy);
            return copy;
        }

        /// <summary>
        /// Styles compare equal only if the base comparison passes, all five data objects are
        /// equal, and both hold the same set of conditional formats with matching content.
        /// </summary>
        internal override bool ContentEquals(Style other)
        {
            if (!base.ContentEquals(other))
                return false;

            var otherStyle = (TableStyle)other;

            if (!tableFormat.Equals(otherStyle.tableFormat) ||
                !tableRowFormat.Equals(otherStyle.tableRowFormat) ||
                !tableCellFormat.Equals(otherStyle.tableCellFormat) ||
                !paragraphFormat.Equals(otherStyle.paragraphFormat) ||
                !characterFormat.Equals(otherStyle.characterFormat))
                return false;

            // Walks the integer values 0 through 12 as format types. A type present in one style
            // and absent in the other makes the styles differ. A type present in both must pass
            // MatchesFormat.
            for (int i = 0; i < 13; i++)
            {
                var formatType = (TableStyleFormatType)i;
                bool hasFormat = ConditionalFormats.Contains(formatType);
                bool otherHasFormat = otherStyle.ConditionalFormats.Contains(formatType);

                if (hasFormat != otherHasFormat ||
                    hasFormat && otherHasFormat && !ConditionalFormats[formatType].MatchesFormat(otherStyle.ConditionalFormats[formatType]))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Table-level values do not depend on row or column position, so only the WholeTable
        /// conditional format is consulted. After that come own data and the base chain.
        /// </summary>
        bool IStyleResolver<TableFormatData>.TryResolve<U>(TableStyleOptions options, Element element, Func<TableFormatData, U> getValue, out U value)
        {
            if (ConditionalFormats.Contains(TableStyleFormatType.WholeTable)
                && ((IFormatResolver<TableFormatData>)ConditionalFormats[TableStyleFormatType.WholeTable]).TryGetValue(getValue, out value))
                return true;

            return TryGetDirectValue(options, element, getValue, out value, false);
        }

        /// <summary>
        /// The element must be a TableRow, or the cast throws. The first applicable conditional
        /// format that holds the value wins.
        /// </summary>
        bool IStyleResolver<RowFormatData>.TryResolve<U>(TableStyleOptions options, Element element, Func<RowFormatData, U> getValue, out U value)
        {
            TableRow row = (TableRow)element;

            foreach (var conditionalFormat in GetRowFormats(options, row))
            {
                if (((IFormatResolver<RowFormatData>)conditionalFormat).TryGetValue(getValue, out value))
                    return true;
            }

            return TryGetDirectValue(options, element, getValue, out value, false);
        }

        bool IStyleResolver<CellFormatData>.TryResolve<U>(TableStyleOptions options, Element element, Func<CellFormatData, U> getValue, out U value)
        {
            // Border lookups get position-aware handling. The getter's closure target is cast to
            // CellBorderClosure to learn which side is requested, so any getter returning
            // SingleBorder? must come from that closure type, or the cast throws.
            bool singleBorderType = typeof(U) == typeof(SingleBorder?);
            var borderType = singleBorderType ? ((TableCellFormat.CellBorderClosure)getValue.Target).BorderType : default(SingleBorderType);

            TableCell cell = (TableCell)element;

            // The cell's parent is a row, and the row's parent is the table that supplies
            // ColumnCount.
            var parentTable = cell.Parent.Parent;
            // One BandingState is shared by the GetCellFormats enumeration and the border Check
            // below. Because the iterator runs its own Check (which may set flags) before yielding
            // a format, the border check for that format sees the same flags.
            var banding = new BandingState();

            foreach (var conditionalFormat in GetCellFormats(options, cell, banding))
            {
                // For borders, a format only contributes if the requested side lies on the outer
                // edge of that format's region. Example: with RowBandSize 2, a banded-row format
                // supplies a Top border only to the first row of each band.
                if (!singleBorderType || Check(borderType, conditionalFormat.FormatType, cell, tableFormat.RowBandSize, tableFormat.ColumnBandSize, banding))
                {
                    if (((IFormatResolver<CellFormatData>)conditionalFormat).TryGetValue(getValue, out value))
                        return true;
                }

                // A Right border of a banded-row cell that is not at the table's right edge is
                // read from the entry at index 5 of that format's Borders. It is read only when
                // the Borders collection is non-empty. Otherwise null is cast to U.
                if (singleBorderType && borderType == SingleBorderType.Right)
                {
                    if ((conditionalFormat.FormatType == TableStyleFormatType.OddBandedRows
                        || conditionalFormat.FormatType == TableStyleFormatType.EvenBandedRows))
                    {
                        // Example: 4 columns, cell at ColumnIndex 1 with ColumnSpan 2 gives 3 < 4,
                        // so the cell does not reach the right edge.
                        if (cell.ColumnIndex + cell.ColumnSpan < parentTable.ColumnCount)
                        {
                            if (((IFormatResolver<CellFormatData>)conditionalFormat).TryGetValue(x => { if (x.Borders.Count != 0) return (U)(object)x.Borders[5]; return (U)(object)null; }, out value))
                                return true;
                        }
                    }
                }
            }

            // For Top, Left, Bottom and Right border lookups, this style's own cell data is
            // skipped and resolution goes straight to the base style. Diagonal borders and all
            // non-border values still read own data first.
            return TryGetDirectValue(options, element, getValue, out value, singleBorderType
                && borderType != SingleBorderType.DiagonalDown && borderType != SingleBorderType.DiagonalUp);
        }

        /// <summary>
        /// The element must be a TableCell. Conditional formats are chosen by cell position with a
        /// fresh BandingState.
        /// </summary>
        bool IStyleResolver<ParagraphFormatData>.TryResolve<U>(TableStyleOptions options, Element element, Func<ParagraphFormatData, U> getValue, out U value)
        {
            TableCell cell = (TableCell)element;

            foreach (var conditionalFormat in GetCellFormats(options, cell))
            {
                if (((IFormatResolver<ParagraphFormatData>)conditionalFormat).TryGetValue(getValue, out value))
                    return true;
            }

            return TryGetDirectValue(options, element, getValue, out value, false);
        }

        /// <summary>
        /// Same resolution order as paragraph values: applicable conditional formats, then own
        /// data, then the base style.
        /// </summary>
        bool IStyleResolver<CharacterFormatData>.TryResolve<U>(TableStyleOptions options, Element element, Func<CharacterFormatData, U> getValue, out U value)
        {
            TableCell cell = (TableCell)element;

            foreach (var conditionalFormat in GetCellFormats(options, cell))
            {
                if (((IFormatResolver<CharacterFormatData>)conditionalFormat).TryGetValue(getValue, out value))
                    return true;
            }

            return TryGetDirectValue(options, element, getValue, out value, false);
        }

        #region Basic methods

        /// <summary>
        /// When skipDirectValue is false, this style's own data of kind T is tried first. A miss
        /// then calls the base style's full TryResolve with the same options and element, so the
        /// base's conditional formats are considered too. With no base style the result is false
        /// and value is default. The casts go through object because T is a type parameter.
        /// </summary>
        bool TryGetDirectValue<T, U>(TableStyleOptions options, Element element, Func<T, U> getValue, out U value, bool skipDirectValue) where T : FormatBase<T>
        {
            if (!skipDirectValue && ((FormatOwner<T>)(object)this).GetData().TryGetValue(getValue, out value))
                return true;

            if (BaseStyle == null)
            {
                value = default(U);
                return false;
            }
            else
                return ((IStyleResolver<T>)(object)BaseStyle).TryResolve(options, element, getValue, out value);
        }

        #endregion

        #region Resolve helpers

        /// <summary>
        /// Each call starts a new BandingState, so flags from one enumeration never leak into
        /// another.
        /// </summary>
        internal IEnumerable<TableStyleFormat> GetRowFormats(TableStyleOptions options, TableRow row)
        {
            return GetRowFormats(options, row, new BandingState());
        }

        internal IEnumerable<TableStyleFormat> GetCellFormats(TableStyleOptions options, TableCell cell)
        {
            return GetCellFormats(options, cell, new BandingState());
        }

        /// <summary>
        /// This is a lazy iterator. Flags set by Check while testing earlier formats affect the
        /// checks of later ones in the same enumeration.
        /// </summary>
        IEnumerable<TableStyleFormat> GetRowFormats(TableStyleOptions options, TableRow row, BandingState banding)
        {
            foreach (var conditionalFormat in ConditionalFormats.GetEnabledFormats(options))
            {
                if (Check(conditionalFormat.FormatType, row, tableFormat.RowBandSize, banding))
                    yield return conditionalFormat;
            }
        }

        IEnumerable<TableStyleFormat> GetCellFormats(TableStyleOptions options, TableCell cell, BandingState banding)
        {
            foreach (var conditionalFormat in ConditionalFormats.GetEnabledFormats(options))
            {
                if (Check(conditionalFormat.FormatType, cell, tableFormat.RowBandSize, tableFormat.ColumnBandSize, banding))
                    yield return conditionalFormat;
            }
        }

        /// <summary>
        /// Decides whether a conditional format applies to a whole row. Column-based and corner
        /// formats never apply at row level.
        /// </summary>
        static bool Check(TableStyleFormatType formatType, TableRow row, int rowBandSize, BandingState banding)
        {
            var table = row.Parent;
            int rowIndex = row.Index;

            // Once a first-row format has been seen, rows below the header shift up by one, so
            // banding starts after it. Row 0 keeps index 0.
            if (banding.RemoveFirstRow && rowIndex > 0)
                rowIndex--;

            // A RowBandSize of zero gives group -1 instead of dividing. Example with a header row and
            // RowBandSize 2: rows 1 and 2 shift to 0 and 1, giving group 0, which is the odd band.
            // Rows 3 and 4 shift to 2 and 3, giving group 1, which is the even band.
            int rowBandGroupIndex = rowBandSize > 0 ? rowIndex / rowBandSize : -1;

            switch (formatType)
            {
                case TableStyleFormatType.WholeTable:
                    return true;
                case TableStyleFormatType.OddBandedColumns:
                case TableStyleFormatType.EvenBandedColumns:
                    return false;
                case TableStyleFormatType.OddBandedRows:
                    // The original row.Index is used here. With the flags set, the header row and
                    // the last row are left out of both row bands.
                    if (row.Index == 0 && banding.RemoveFirstRow) return false;
                    if (row.Index == table.RowCount - 1 && banding.RemoveLastRow) return false;
                    return rowBandGroupIndex % 2 == 0;
                case TableStyleFormatType.EvenBandedRows:
                    if (row.Index == 0 && banding.RemoveFirstRow) return false;
                    if (row.Index == table.RowCount - 1 && banding.RemoveLastRow) return false;
                    return rowBandGroupIndex % 2 != 0;
                case TableStyleFormatType.FirstRow:
                    // The flag is set whether or not this row is the first row. It affects every
                    // later check in the same enumeration.
                    banding.RemoveFirstRow = true;
                    return row.Index == 0;
                case TableStyleFormatType.LastRow:
                    banding.RemoveLastRow = true;
                    return row.Index == table.RowCount - 1;
                case TableStyleFormatType.FirstColumn:
                case TableStyleFormatType.LastColumn:
                case TableStyleFormatType.TopLeftCell:
                case TableStyleFormatType.TopRightCell:
                case TableStyleFormatType.BottomLeftCell:
                case TableStyleFormatType.BottomRightCell:
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Decides whether a conditional format applies to a cell, using both row and column
        /// position. The index shifts mirror the row version. Example: ColumnBandSize 1 with a
        /// first-column format seen: columns 1, 2, 3 shift to 0, 1, 2, giving groups 0, 1, 2, that
        /// is odd, even, odd.
        /// </summary>
        static bool Check(TableStyleFormatType formatType, TableCell cell, int rowBandSize, int columnBandSize, BandingState banding)
        {
            var table = cell.Parent.Parent;
            int rowIndex = cell.RowIndex;
            int columnIndex = cell.ColumnIndex;

            if (banding.RemoveFirstRow && rowIndex > 0)
                rowIndex--;
            if (banding.RemoveFirstColumn && columnIndex > 0)
                columnIndex--;

            int columnBandGroupIndex = columnIndex / columnBandSize;
            int rowBandGroupIndex = rowBandSize > 0 ? rowIndex / rowBandSize : -1;

            switch (formatType)
            {
                case TableStyleFormatType.WholeTable:
                    return true;
                case TableStyleFormatType.OddBandedColumns:
                    if (cell.ColumnIndex == 0 && banding.RemoveFirstColumn) return false;
                    // Uses ColumnIndex + ColumnSpan, so a merged cell whose span reaches the right
                    // edge counts as being in the last column.
                    if (cell.ColumnIndex + cell.ColumnSpan == table.ColumnCount && banding.RemoveLastColumn) return false;
                    return columnBandGroupIndex % 2 == 0;
                case TableStyleFormatType.EvenBandedColumns:
                    if (cell.ColumnIndex == 0 && banding.RemoveFirstColumn) return false;
                    if (cell.ColumnIndex + cell.ColumnSpan == table.ColumnCount && banding.RemoveLastColumn) return false;
                    return columnBandGroupIndex % 2 != 0;
                case TableStyleFormatType.OddBandedRows:
                    if (cell.RowIndex == 0 && banding.RemoveFirstRow) return false;
                    if (cell.RowIndex == table.RowCount - 1 && banding.RemoveLastRow) return false;
                    return rowBandGroupIndex % 2 == 0;
                case TableStyleFormatType.EvenBandedRows:
                    if (cell.RowIndex == 0 && banding.RemoveFirstRow) return false;
                    if (cell.RowIndex == table.RowCount - 1 && banding.RemoveLastRow) return false;
                    return rowBandGroupIndex % 2 != 0;
                case TableStyleFormatType.FirstRow:
                    banding.RemoveFirstRow = true;
                    return cell.RowIndex == 0;
                case TableStyleFormatType.LastRow:
                    banding.RemoveLastRow = true;
                    return cell.RowIndex == table.RowCount - 1;
                case TableStyleFormatType.FirstColumn:
                    // As with the row flags, this takes effect for formats checked after this one,
                    // whatever the result for this cell.
                    banding.RemoveFirstColumn = true;
                    return cell.ColumnIndex == 0;
                case TableStyleFormatType.LastColumn:
                    banding.RemoveLastColumn = true;
                    return cell.ColumnIndex + cell.ColumnSpan == table.ColumnCount;
                case TableStyleFormatType.TopLeftCell:
                    // Corner formats set no flags and use the unshifted indices.
                    return cell.RowIndex == 0 && cell.ColumnIndex == 0;
                case TableStyleFormatType.TopRightCell:
                    return cell.RowIndex == 0 && cell.ColumnIndex + cell.ColumnSpan == table.ColumnCount;
                case TableStyleFormatType.BottomLeftCell:
                    return cell.RowIndex == table.RowCount - 1 && cell.ColumnIndex == 0;
                case TableStyleFormatType.BottomRightCell:
                    return cell.RowIndex == table.RowCount - 1 && cell.ColumnIndex + cell.ColumnSpan == table.ColumnCount;
                default:
                    return false;
            }
        }

        /// <summary>
        /// For a format that already applies to the cell, decides whether its border on the
        /// requested side should be used. It works from the cell's position inside the band (the
        /// remainder) rather than the band number. Example: RowBandSize 2 with a header seen: row 3
        /// shifts to 2, and 2 % 2 = 0 gives Top. Row 4 shifts to 3, and 3 % 2 = 1 = size - 1 gives
        /// Bottom.
        /// </summary>
        static bool Check(SingleBorderType borderType, TableStyleFormatType formatType, TableCell cell, int rowBandSize, int columnBandSize, BandingState banding)
        {
            var table = cell.Parent.Parent;
            int rowIndex = cell.RowIndex;
            int columnIndex = cell.ColumnIndex;

            if (banding.RemoveFirstRow && rowIndex > 0)
                rowIndex--;
            if (banding.RemoveFirstColumn && columnIndex > 0)
                columnIndex--;

            int columnBandGroupIndex = columnIndex % columnBandSize;
            int rowBandGroupIndex = rowIndex % rowBandSize;

            switch (formatType)
            {
                case TableStyleFormatType.WholeTable:
                    // WholeTable borders are never taken in the conditional loop.
                    return false;
                case TableStyleFormatType.OddBandedColumns:
                case TableStyleFormatType.EvenBandedColumns:
                    switch (borderType)
                    {
                        case SingleBorderType.Top:
                            return cell.RowIndex == 0;
                        case SingleBorderType.Left:
                            return columnBandGroupIndex == 0;
                        case SingleBorderType.Bottom:
                            // RowIndex + RowSpan lets a vertically merged cell that reaches the
                            // last row take the Bottom border.
                            return cell.RowIndex + cell.RowSpan == table.RowCount;
                        case SingleBorderType.Right:
                            return columnBandGroupIndex == columnBandSize - 1;
                        case SingleBorderType.DiagonalDown:
                        case SingleBorderType.DiagonalUp:
                            return true;
                        default:
                            return false;
                    }
                case TableStyleFormatType.OddBandedRows:
                case TableStyleFormatType.EvenBandedRows:
                    switch (borderType)
                    {
                        case SingleBorderType.Top:
                            return rowBandGroupIndex == 0;
                        case SingleBorderType.Left:
                            return cell.ColumnIndex == 0;
                        case SingleBorderType.Bottom:
                            return rowBandGroupIndex == rowBandSize - 1;
                        case SingleBorderType.Right:
                            return cell.ColumnIndex + cell.ColumnSpan == table.ColumnCount;
                        case SingleBorderType.DiagonalDown:
                        case SingleBorderType.DiagonalUp:
                            return true;
                        default:
                            return false;
                    }
                // Header and total rows keep both horizontal edges on every cell, but Left and
                // Right only at the table's outer edges.
                case TableStyleFormatType.FirstRow:
                case TableStyleFormatType.LastRow:
                    switch (borderType)
                    {
                        case SingleBorderType.Top:
                        case SingleBorderType.Bottom:
                        case SingleBorderType.DiagonalDown:
                        case SingleBorderType.DiagonalUp:
                            return true;
                        case SingleBorderType.Left:
                            return cell.ColumnIndex == 0;
                        case SingleBorderType.Right:
                            return cell.ColumnIndex + cell.ColumnSpan == table.ColumnCount;
                        default:
                            return false;
                    }
                // First and last columns keep both vertical edges, but Top and Bottom only at the
                // table's first and last rows.
                case TableStyleFormatType.FirstColumn:
                case TableStyleFormatType.LastColumn:
                    switch (borderType)
                    {
                        case SingleBorderType.Left:
                        case SingleBorderType.Right:
                        case SingleBorderType.DiagonalDown:
                        case SingleBorderType.DiagonalUp:
                            return true;
                        case SingleBorderType.Top:
                            return cell.RowIndex == 0;
                        case SingleBorderType.Bottom:
                            return cell.RowIndex + cell.RowSpan == table.RowCount;
                        default:
                            return false;
                    }
                case TableStyleFormatType.TopLeftCell:
                case TableStyleFormatType.TopRightCell:
                case TableStyleFormatType.BottomLeftCell:
                case TableStyleFormatType.BottomRightCell:
                    // A corner format already matched a single cell, so all of its sides apply.
                    return true;
                default:
                    return false;
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Mutable flags shared by reference between an enumeration and its caller. One instance is
        /// meant for one walk over the conditional formats.
        /// </summary>
        private sealed class BandingState
        {
            public bool RemoveFirstRow { get; set; }

            public bool RemoveLastRow { get; set; }

            public bool RemoveFirstColumn { get; set; }

            public bool RemoveLastColumn { get; set; }
        }
    }
}
