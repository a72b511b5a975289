/*
 * Gathers every tracked change in a document into one sequence that can be accepted or rejected in
 * bulk. Enumeration is lazy: it walks the document's elements of the listed types and yields each
 * non-null revision they carry. It then walks the styles and wraps each non-null style-level
 * format revision in a new revision object tied to its style. AcceptAll and RejectAll copy the
 * sequence to a list before acting on any revision.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GemBox.Document.Tables;
using ITable = GemBox.Document.Tables.Table;

namespace GemBox.Document.Tracking
{
    public class RevisionCollection : IEnumerable<Revision>
    {
        /// <summary>
        /// Source of both the element walk and the style list; set once by the constructor.
        /// </summary>
        private DocumentModel _document;

        #region Constructors

        internal RevisionCollection(DocumentModel document)
        {
            _document = document;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Element types whose revisions are gathered. Section, Paragraph, Table, TableRow,
        /// TableCell, Run and SpecialCharacter have their own branches in GetEnumerator. Every
        /// other listed type falls to the final branch and is cast to Inline, so a type added here
        /// must derive from Inline or get its own branch, or the cast throws.
        /// </summary>
        private static ElementType[] GetParentElementTypes() => new[] {
                ElementType.Section,
                ElementType.Paragraph,
                ElementType.Table,
                ElementType.TableRow,
                ElementType.TableCell,
                ElementType.BookmarkStart,
                ElementType.BookmarkEnd,
                ElementType.Field,
                ElementType.Hyperlink,
                ElementType.Shape,
                ElementType.Group,
                ElementType.PreservedDrawingElement,
                ElementType.Picture,
                ElementType.Run,
                ElementType.SpecialCharacter,
                ElementType.PreservedInline,
                ElementType.Note,
                ElementType.InlineContentControl,
                ElementType.Chart,
                ElementType.CommentStart,
                ElementType.CommentEnd,
                ElementType.AlignmentTab,
            };

        public void AcceptAll()
        {
            // The list is built before any Accept call, so the lazy walk is not running while
            // revisions change the document, and only the revisions present at the start are
            // processed.
            foreach (var revision in this.ToList())
                revision.Accept();
        }

        public void RejectAll()
        {
            // Uses the same snapshot as AcceptAll, for the same reason.
            foreach (var revision in this.ToList())
                revision.Reject();
        }

        public IEnumerator<Revision> GetEnumerator()
        {
            // Element revisions come in the order EnumerateElements yields the elements, and all
            // of them come before any style revision.
            foreach (var parentElement in _document.EnumerateElements(true, true, GetParentElementTypes()))
            {
                if (parentElement is Section section)
                {
                    if (section.SectionPropertiesRevision != null)
                        yield return section.SectionPropertiesRevision;
                }
                else if (parentElement is Paragraph paragraph)
                {
                    // A paragraph can yield up to three revisions, in this order: its own, its
                    // paragraph format's, then its paragraph mark's character format's.
                    if (paragraph.Revision != null)
                        yield return paragraph.Revision;

                    if (paragraph.ParagraphFormatRevision != null)
                        yield return paragraph.ParagraphFormatRevision;

                    if (paragraph.CharacterFormatForParagraphMarkRevision != null)
                        yield return paragraph.CharacterFormatForParagraphMarkRevision;
                }
                else if (parentElement is ITable table)
                {
                    // Tables have no revision of their own here, only format and column revisions.
                    if (table.TableFormatRevision != null)
                        yield return table.TableFormatRevision;

                    if (table.ColumnsRevision != null)
                        yield return table.ColumnsRevision;
                }
                else if (parentElement is TableRow tableRow)
                {
                    if (tableRow.Revision != null)
                        yield return tableRow.Revision;

                    if (tableRow.RowFormatRevision != null)
                        yield return tableRow.RowFormatRevision;
                }
                else if (parentElement is TableCell tableCell)
                {
                    if (tableCell.Revision != null)
                        yield return tableCell.Revision;

                    if (tableCell.CellFormatRevision != null)
                        yield return tableCell.CellFormatRevision;
                }
                else if (parentElement is Run run)
                {
                    if (run.Revision != null)
                        yield return run.Revision;

                    if (run.CharacterFormatRevision != null)
                        yield return run.CharacterFormatRevision;
                }
                else if (parentElement is SpecialCharacter specialCharacter)
                {
                    if (specialCharacter.Revision != null)
                        yield return specialCharacter.Revision;

                    if (specialCharacter.CharacterFormatRevision != null)
                        yield return specialCharacter.CharacterFormatRevision;
                }
                else
                {
                    // The remaining listed types, such as BookmarkStart, Field and Shape, expose
                    // only the single Revision that Inline carries.
                    var inline = (Inline)parentElement;
                    if (inline.Revision != null)
                        yield return inline.Revision;
                }
            }

            // Style revisions are not stored as revision objects: each enumeration creates new
            // wrappers pairing the style with its format's revision, so these objects differ from
            // one enumeration to the next.
            foreach (var style in _document.Styles)
            {
                // Character styles give only character-format revisions, and paragraph styles add
                // paragraph-format ones. Table styles check five formats in the order table, row,
                // cell, paragraph, character.
                if (style is CharacterStyle characterStyle)
                {
                    if (characterStyle.CharacterFormat.Revision != null)
                        yield return new CharacterFormatRevision(characterStyle, characterStyle.CharacterFormat.Revision);
                }
                else if (style is ParagraphStyle paragraphStyle)
                {
                    // Paragraph, table, row and cell formats expose their revision through
                    // GetRevision(), which is called once for the test and again for the value.
                    if (paragraphStyle.ParagraphFormat.GetRevision() != null)
                        yield return new ParagraphFormatRevision(paragraphStyle, paragraphStyle.ParagraphFormat.GetRevision());

                    if (paragraphStyle.CharacterFormat.Revision != null)
                        yield return new CharacterFormatRevision(paragraphStyle, paragraphStyle.CharacterFormat.Revision);
                }
                else if (style is TableStyle tableStyle)
                {
                    if (tableStyle.TableFormat.GetRevision() != null)
                        yield return new TableFormatRevision(tableStyle, tableStyle.TableFormat.GetRevision());

                    if (tableStyle.RowFormat.GetRevision() != null)
                        yield return new TableRowFormatRevision(tableStyle, tableStyle.RowFormat.GetRevision());

                    if (tableStyle.CellFormat.GetRevision() != null)
                        yield return new TableCellFormatRevision(tableStyle, tableStyle.CellFormat.GetRevision());

                    if (tableStyle.ParagraphFormat.GetRevision() != null)
                        yield return new ParagraphFormatRevision(tableStyle, tableStyle.ParagraphFormat.GetRevision());

                    if (tableStyle.CharacterFormat.Revision != null)
                        yield return new CharacterFormatRevision(tableStyle, tableStyle.CharacterFormat.Revision);
                }
            }
        }

        /// <summary>
        /// Non-generic enumeration reuses the generic iterator.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion
    }
}
