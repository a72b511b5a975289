/*
 * Holds one conditional format of a table style: five format data objects plus a FormatType fixed
 * at construction. TableStyle decides which of these formats apply to a row or cell. Here,
 * TryGetValue reads only this object's own data, with no base style or positional logic. Document
 * is derived from the table data. Setting it registers the format with the same document trackers
 * that TableStyle uses. MatchesFormat gives TableStyle.ContentEquals a content comparison.
 */
using System;

namespace GemBox.Document.Tables
{
    /// <summary>
    /// Represents table style format.
    /// </summary>
    public sealed class TableStyleFormat : Format,
        FormatOwner<TableFormatData>, IFormatStorage<TableFormatData>, IFormatResolver<TableFormatData>,
        FormatOwner<RowFormatData>, IFormatStorage<RowFormatData>, IFormatResolver<RowFormatData>,
        FormatOwner<CellFormatData>, IFormatStorage<CellFormatData>, IFormatResolver<CellFormatData>,
        FormatOwner<ParagraphFormatData>, IFormatStorage<ParagraphFormatData>, IFormatResolver<ParagraphFormatData>,
        FormatOwner<CharacterFormatData>, IFormatStorage<CharacterFormatData>, IFormatResolver<CharacterFormatData>
    {
        /// <summary>
        /// The current document is read from this object's DocumentOrNull through DocumentCore.
        /// </summary>
        TableFormatData tableFormat;
        RowFormatData tableRowFormat;
        CellFormatData tableCellFormat;
        ParagraphFormatData paragraphFormat;
        CharacterFormatData characterFormat;
        /// <summary>
        /// Assigned only in the constructor through SetFormatType. There is no public setter.
        /// </summary>
        TableStyleFormatType formatType;

        /// <summary>
        /// Starts with empty data and no document. TableStyle's Document setter attaches the
        /// document later.
        /// </summary>
        public TableStyleFormat(TableStyleFormatType formatType)
        {
            tableFormat = new TableFormatData();
            tableRowFormat = new RowFormatData();
            tableCellFormat = new CellFormatData();
            paragraphFormat = new ParagraphFormatData();
            characterFormat = new CharacterFormatData();

            SetFormatType(formatType);
        }

        #region FormatType

        public TableStyleFormatType FormatType => formatType;

        void SetFormatType(TableStyleFormatType formatType)
        {
            this.formatType = formatType;
        }

        #endregion

        #region Format

        /// <summary>
        /// Each get returns a new wrapper bound to this format. Null resets the data through
        /// SetData(null). Any other value is copied in by CopyTo.
        /// </summary>
        public TableFormat TableFormat
        {
            get { return new TableFormat(this); }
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
        /// Same pattern as TableFormat, for row data.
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
        /// Same pattern as TableFormat, for cell data.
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

        #region Document

        /// <summary>
        /// Assigned by TableStyle's Document setter for each format in its collection. Null throws,
        /// so a format cannot be detached this way.
        /// </summary>
        public DocumentModel Document
        {
            get { return DocumentCore; }
            internal set
            {
                if (value == null)
                    throw new InvalidOperationException();

                // These are the same table-style trackers TableStyle registers with, so a style
                // and its conditional formats are tracked together per data kind.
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
            }
        }

        /// <summary>
        /// SetData(null) substitutes the document's table-style default, or fresh empty data when
        /// detached, so no field is left null. GetTracker is null while detached.
        /// </summary>
        TableFormatData IFormatStorage<TableFormatData>.GetData() => tableFormat;
        void IFormatStorage<TableFormatData>.SetData(TableFormatData data) => tableFormat = data ?? (Document == null ? new TableFormatData() : Document.DefaultValues.TableStyleTableFormat);
        FormatTracker<TableFormatData> IFormatStorage<TableFormatData>.GetTracker() => Document == null ? null : Document.DefaultValues.TableStyleTableFormatTracker;
        /// <summary>
        /// Reads only this format's stored data. A miss returns false, and TableStyle then moves on
        /// to the next applicable format.
        /// </summary>
        bool IFormatResolver<TableFormatData>.TryGetValue<U>(Func<TableFormatData, U> getValue, out U value) => ((IFormatStorage<TableFormatData>)this).GetData().TryGetValue(getValue, out value);

        RowFormatData IFormatStorage<RowFormatData>.GetData() => tableRowFormat;
        void IFormatStorage<RowFormatData>.SetData(RowFormatData data) => tableRowFormat = data ?? (Document == null ? new RowFormatData() : Document.DefaultValues.TableStyleRowFormat);
        FormatTracker<RowFormatData> IFormatStorage<RowFormatData>.GetTracker() => Document == null ? null : Document.DefaultValues.TableStyleRowFormatTracker;
        bool IFormatResolver<RowFormatData>.TryGetValue<U>(Func<RowFormatData, U> getValue, out U value) => ((IFormatStorage<RowFormatData>)this).GetData().TryGetValue(getValue, out value);

        CellFormatData IFormatStorage<CellFormatData>.GetData() => tableCellFormat;
        void IFormatStorage<CellFormatData>.SetData(CellFormatData data) => tableCellFormat = data ?? (Document == null ? new CellFormatData() : Document.DefaultValues.TableStyleCellFormat);
        FormatTracker<CellFormatData> IFormatStorage<CellFormatData>.GetTracker() => Document == null ? null : Document.DefaultValues.TableStyleCellFormatTracker;
        bool IFormatResolver<CellFormatData>.TryGetValue<U>(Func<CellFormatData, U> getValue, out U value) => ((IFormatStorage<CellFormatData>)this).GetData().TryGetValue(getValue, out value);

        ParagraphFormatData IFormatStorage<ParagraphFormatData>.GetData() => paragraphFormat;
        void IFormatStorage<ParagraphFormatData>.SetData(ParagraphFormatData data) => paragraphFormat = data ?? (Document == null ? new ParagraphFormatData() : Document.DefaultValues.TableStyleParagraphFormat);
        FormatTracker<ParagraphFormatData> IFormatStorage<ParagraphFormatData>.GetTracker() => Document == null ? null : Document.DefaultValues.TableStyleParagraphFormatTracker;
        bool IFormatResolver<ParagraphFormatData>.TryGetValue<U>(Func<ParagraphFormatData, U> getValue, out U value) => ((IFormatStorage<ParagraphFormatData>)this).GetData().TryGetValue(getValue, out value);

        CharacterFormatData IFormatStorage<CharacterFormatData>.GetData() => characterFormat;
        void IFormatStorage<CharacterFormatData>.SetData(CharacterFormatData data) => characterFormat = data ?? (Document == null ? new CharacterFormatData() : Document.DefaultValues.TableStyleCharacterFormat);
        FormatTracker<CharacterFormatData> IFormatStorage<CharacterFormatData>.GetTracker() => Document == null ? null : Document.DefaultValues.TableStyleCharacterFormatTracker;
        bool IFormatResolver<CharacterFormatData>.TryGetValue<U>(Func<CharacterFormatData, U> getValue, out U value) => ((IFormatStorage<CharacterFormatData>)this).GetData().TryGetValue(getValue, out value);

        #region Basic methods

        /// <summary>
        /// This replaces all five data objects with new empty ones and keeps FormatType. The new
        /// objects are given the current document, since Document is read from the table data.
        /// </summary>
        public override void ClearFormatting()
        {
            // Captured first because Document reads from tableFormat, which is replaced on the
            // next line. Read afterwards, it would be null.
            var document = Document;
            tableFormat = new TableFormatData();
            tableRowFormat = new RowFormatData();
            tableCellFormat = new CellFormatData();
            paragraphFormat = new ParagraphFormatData();
            characterFormat = new CharacterFormatData();
            if (document != null)
            {
                tableFormat.DocumentOrNull = document;
                tableRowFormat.DocumentOrNull = document;
                tableCellFormat.DocumentOrNull = document;
                paragraphFormat.DocumentOrNull = document;
                characterFormat.DocumentOrNull = document;
            }
        }

        /// <summary>
        /// A null check guards the read, and the value is null until the Document setter runs.
        /// </summary>
        protected override DocumentModel DocumentCore => tableFormat?.DocumentOrNull;

        /// <summary>
        /// Compares the five data objects with Equals but not FormatType. The caller in TableStyle
        /// only pairs formats of the same type.
        /// </summary>
        internal bool MatchesFormat(TableStyleFormat other)
        {
            return tableFormat.Equals(other.tableFormat) &&
                   tableRowFormat.Equals(other.tableRowFormat) &&
                   tableCellFormat.Equals(other.tableCellFormat) &&
                   paragraphFormat.Equals(other.paragraphFormat) &&
                   characterFormat.Equals(other.characterFormat);
        }

        #endregion

        #endregion
    }
}
