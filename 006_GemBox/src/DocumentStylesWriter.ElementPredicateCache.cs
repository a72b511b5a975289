internal static partial class DocumentStylesWriter
{
    /// <summary>
    /// Holds delegates that call sites create on first use with the pattern field ?? (field = …),
    /// so each delegate is built once and reused. All of them bind to the single Instance.
    /// </summary>
    [global::System.Serializable]
    private sealed class ElementPredicateCache
    {
        /// <summary>
        /// Each of these fields stays null until the first call that needs it, then keeps the same
        /// delegate for the rest of the process.
        /// </summary>
        public static global::System.Func<global::GemBox.Document.Element, global::System.Boolean> ParagraphElementFilter;
        public static global::System.Func<global::GemBox.Document.Inline, global::System.Boolean> SpecialCharacterInlineFilter;
        public static global::System.Func<global::GemBox.Document.SpecialCharacter, global::System.Boolean> PageOrColumnBreakFilter;
        public static global::System.Func<global::GemBox.Document.Inline, global::System.Boolean> RunInlineFilter;
        public static global::System.Func<global::GemBox.Document.Inline, global::System.Boolean> TextBoxInlineFilter;
        public static global::System.Func<global::GemBox.Document.Block, global::System.Boolean> ParagraphBlockFilter;
        public static global::System.Func<global::GemBox.Document.Inline, global::System.Boolean> TextBoxRunInlineFilter;
        public static global::System.Func<global::GemBox.Document.Inline, global::System.Boolean> FieldResultRunFilter;
        public static global::System.Func<global::GemBox.Document.Element, global::System.Boolean> RunElementFilter;
        public static global::System.Func<global::GemBox.Document.Element, global::System.Boolean> TableElementFilter;
        public static global::System.Func<global::GemBox.Document.Element, global::System.Boolean> TableRowElementFilter;
        public static global::System.Func<global::GemBox.Document.Tables.TableRow, global::System.Collections.Generic.IEnumerable<global::GemBox.Document.Tables.TableCell>> RowCellsSelector;
        public static global::System.Func<global::GemBox.Document.Element, global::System.Boolean> FieldElementFilter;
        /// <summary>
        /// Used only by GetSectionElements, which fills it on its first call.
        /// </summary>
        public static global::System.Func<global::GemBox.Document.HeaderFooter, global::System.Collections.Generic.IEnumerable<global::GemBox.Document.Element>> HeaderFooterElementsSelector;
        public static global::System.Func<global::GemBox.Document.Section, global::System.Collections.Generic.IEnumerable<global::GemBox.Document.Element>> SectionElementsSelector;
        /// <summary>
        /// The one object whose methods the cached delegates above point at.
        /// </summary>
        public static readonly DocumentStylesWriter.ElementPredicateCache Instance = new DocumentStylesWriter.ElementPredicateCache();

        /// <summary>
        /// The last default style callback. It writes the document's paragraph defaults through
        /// ParagraphWriter.baxw with null, false and default arguments, then the character defaults
        /// through CharacterFormatWriter.axdb.
        /// </summary>
        internal void ApplyDocumentSettings(global::MarkupWriter writer, global::ExportContext context)
        {
            global::ParagraphWriter.baxw(writer, context, context.ypv(), null, false, null, default(global::System.Nullable<global::System.Int32>), null);
            global::CharacterFormatWriter.axdb(writer, context);
        }

        /// <summary>
        /// These filters test ElementType only. The foreach loops that use them cast to the
        /// concrete type and rely on that match.
        /// </summary>
        internal global::System.Boolean IsParagraphElement(global::GemBox.Document.Element element)
        {
            return element.ElementType == global::GemBox.Document.ElementType.Paragraph;
        }

        internal global::System.Boolean IsSpecialCharacterInline(global::GemBox.Document.Inline inline)
        {
            return inline.ElementType == global::GemBox.Document.ElementType.SpecialCharacter;
        }

        /// <summary>
        /// Matches the same two break types as the paragraph split loop in WriteAutomaticStyles.
        /// </summary>
        internal global::System.Boolean IsPageOrColumnBreak(global::GemBox.Document.SpecialCharacter specialCharacter)
        {
            return specialCharacter.CharacterType == global::GemBox.Document.SpecialCharacterType.ColumnBreak || specialCharacter.CharacterType == global::GemBox.Document.SpecialCharacterType.PageBreak;
        }

        internal global::System.Boolean IsRunInline(global::GemBox.Document.Inline inline)
        {
            return inline.ElementType == global::GemBox.Document.ElementType.Run;
        }

        internal global::System.Boolean IsTextBoxInline(global::GemBox.Document.Inline inline)
        {
            return inline.ElementType == global::GemBox.Document.ElementType.TextBox;
        }

        internal global::System.Boolean IsParagraphBlock(global::GemBox.Document.Block block)
        {
            return block.ElementType == global::GemBox.Document.ElementType.Paragraph;
        }

        /// <summary>
        /// Same test as IsRunInline, but it fills a different cache field, the one for text box
        /// runs.
        /// </summary>
        internal global::System.Boolean IsRunInlineAlt(global::GemBox.Document.Inline inline)
        {
            return inline.ElementType == global::GemBox.Document.ElementType.Run;
        }

        /// <summary>
        /// Same test again, kept for the field result filter.
        /// </summary>
        internal global::System.Boolean IsRunInlineSecond(global::GemBox.Document.Inline inline)
        {
            return inline.ElementType == global::GemBox.Document.ElementType.Run;
        }

        internal global::System.Boolean IsRunElement(global::GemBox.Document.Element element)
        {
            return element.ElementType == global::GemBox.Document.ElementType.Run;
        }

        internal global::System.Boolean IsTableElement(global::GemBox.Document.Element element)
        {
            return element.ElementType == global::GemBox.Document.ElementType.Table;
        }

        internal global::System.Boolean IsTableRowElement(global::GemBox.Document.Element element)
        {
            return element.ElementType == global::GemBox.Document.ElementType.TableRow;
        }

        /// <summary>
        /// Used with SelectMany to flatten a table's rows into one sequence of cells for the column
        /// lookup.
        /// </summary>
        internal global::System.Collections.Generic.IEnumerable<global::GemBox.Document.Tables.TableCell> GetRowCells(global::GemBox.Document.Tables.TableRow row)
        {
            return row.Cells;
        }

        internal global::System.Boolean IsFieldElement(global::GemBox.Document.Element element)
        {
            return element.ElementType == global::GemBox.Document.ElementType.Field;
        }

        /// <summary>
        /// Flattens all headers and footers of a section into one sequence, using the cached
        /// HeaderFooterElementsSelector.
        /// </summary>
        internal global::System.Collections.Generic.IEnumerable<global::GemBox.Document.Element> GetSectionElements(global::GemBox.Document.Section section)
        {
            return global::System.Linq.Enumerable.SelectMany(section.HeadersFooters, DocumentStylesWriter.ElementPredicateCache.HeaderFooterElementsSelector ?? (DocumentStylesWriter.ElementPredicateCache.HeaderFooterElementsSelector = new global::System.Func<global::GemBox.Document.HeaderFooter, global::System.Collections.Generic.IEnumerable<global::GemBox.Document.Element>>(DocumentStylesWriter.ElementPredicateCache.Instance.GetHeaderFooterElements)));
        }

        /// <summary>
        /// Returns the elements from ElementHelpers.cnvj for one header or footer, with the
        /// arguments true and null.
        /// </summary>
        internal global::System.Collections.Generic.IEnumerable<global::GemBox.Document.Element> GetHeaderFooterElements(global::GemBox.Document.HeaderFooter headerFooter)
        {
            return global::ElementHelpers.cnvj(headerFooter, true, null);
        }
    }
}
