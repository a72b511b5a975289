/*
 * Creates document elements by type during an import and decides whether an imported element falls
 * inside a target range. A static table maps each supported ElementType to a factory method on the
 * shared ElementFactories instance. CreateElement calls that factory and gives each new paragraph
 * clones of the formats passed to the constructor. IsImportable looks the element up in the import
 * mapping and passes the mapped counterpart to IsWithinRange, which compares ancestor chains
 * against the range end. Every constructor argument is optional, and a missing range or mapping
 * makes every element non-importable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.Document;

internal sealed partial class ElementImporter {
    /// <summary>
    /// Only the End of this range is read, and only by IsImportable.
    /// </summary>
    private readonly GemBox.Document.ContentRange range;
    private readonly GemBox.Document.ParagraphFormat paragraphFormat;
    private readonly GemBox.Document.CharacterFormat characterFormat;
    private readonly GemBox.Document.ImportMapping importMapping;
    public ElementImporter(GemBox.Document.ImportMapping importMapping = null, GemBox.Document.ContentRange range = null, GemBox.Document.ParagraphFormat paragraphFormat = null, GemBox.Document.CharacterFormat characterFormat = null) {
        this.range = range;
        this.paragraphFormat = paragraphFormat;
        this.characterFormat = characterFormat;
        this.importMapping = importMapping;
    }
    /// <summary>
    /// Built once per type. Only these seven ElementTypes are supported; CreateElement with any
    /// other type throws KeyNotFoundException from the dictionary indexer.
    /// </summary>
    static ElementImporter() {
        elementFactories = new Dictionary<GemBox.Document.ElementType, Func<GemBox.Document.DocumentModel, GemBox.Document.Element>>(){{ GemBox.Document.ElementType.Section, new Func<GemBox.Document.DocumentModel, GemBox.Document.Element>(ElementImporter.ElementFactories.Instance.NewSection) }, { GemBox.Document.ElementType.Paragraph, new Func<GemBox.Document.DocumentModel, GemBox.Document.Element>(ElementImporter.ElementFactories.Instance.NewParagraph) }, { GemBox.Document.ElementType.Run, new Func<GemBox.Document.DocumentModel, GemBox.Document.Element>(ElementImporter.ElementFactories.Instance.NewRun) }, { GemBox.Document.ElementType.Table, new Func<GemBox.Document.DocumentModel, GemBox.Document.Element>(ElementImporter.ElementFactories.Instance.NewTable) }, { GemBox.Document.ElementType.TableRow, new Func<GemBox.Document.DocumentModel, GemBox.Document.Element>(ElementImporter.ElementFactories.Instance.NewTableRow) }, { GemBox.Document.ElementType.TableCell, new Func<GemBox.Document.DocumentModel, GemBox.Document.Element>(ElementImporter.ElementFactories.Instance.NewTableCell) }, { GemBox.Document.ElementType.TextBox, new Func<GemBox.Document.DocumentModel, GemBox.Document.Element>(ElementImporter.ElementFactories.Instance.NewTextBox) }};
    }
    public GemBox.Document.ImportMapping GetImportMapping() {
        return importMapping;
    }
    /// <summary>
    /// The formats are cloned for each paragraph, so created paragraphs never share the stored
    /// format objects with each other or with this importer.
    /// </summary>
    public GemBox.Document.Element CreateElement(GemBox.Document.ElementType type, GemBox.Document.DocumentModel document) {
        GemBox.Document.Element element = elementFactories[type](document);
        GemBox.Document.Paragraph paragraph = element as GemBox.Document.Paragraph;
        if (paragraph != null) {
            if (paragraphFormat != null) {
                paragraph.ParagraphFormat = paragraphFormat.Clone();
            }
            if (characterFormat != null) {
                paragraph.CharacterFormatForParagraphMark = characterFormat.Clone();
            }
        }
        return element;
    }
    /// <summary>
    /// Returns false when there is no range or mapping, or when the element was never mapped.
    /// Otherwise the test runs on the mapped element, not on the one passed in.
    /// </summary>
    public bool IsImportable(GemBox.Document.Element element) {
        GemBox.Document.Element mapped;
        if (range == null || GetImportMapping() == null || !GetImportMapping().GetMappedElements().TryGetValue(element, out mapped)) {
            return false;
        }
        return IsWithinRange(mapped, range.End);
    }
    /// <summary>
    /// Builds root-first ancestor lists for the element and for the position's parent, then
    /// requires the element's list to be a prefix of the position's list.
    /// </summary>
    public static bool IsWithinRange(GemBox.Document.Element element, GemBox.Document.ContentPosition position) {
        List<GemBox.Document.Element> elementPath = element.GetParentElements().Reverse().ToList();
        List<GemBox.Document.Element> positionPath = position.Parent.GetParentElements().Reverse().ToList();
        // An element nested deeper than the position cannot lie inside it.
        if (elementPath.Count > positionPath.Count) {
            return false;
        }
        for (int index = 0; index < elementPath.Count; index++) {
            if (elementPath[index] != positionPath[index]) {
                return false;
            }
        }
        // When the position sits directly in this element, it counts only if the position is at
        // the element's end.
        if (element == position.Parent) {
            return position.IsAtEnd();
        }
        // When the position lies deeper, the ancestor on the position's path at the element's
        // depth must share the element's runtime type. For example, with an element path of length
        // 2 and a position path of length 4, positionPath[2] must have the element's type.
        if (elementPath.Count != positionPath.Count && positionPath[elementPath.Count].GetType() != element.GetType()) {
            return false;
        }
        return true;
    }
    [Serializable]
    private sealed class ElementFactories {
        /// <summary>
        /// A shared, stateless instance whose methods back the delegates in the static factory
        /// table.
        /// </summary>
        public static readonly ElementImporter.ElementFactories Instance = new ElementImporter.ElementFactories();
        public ElementFactories() {
        }
        internal GemBox.Document.Element NewSection(GemBox.Document.DocumentModel document) {
            return new GemBox.Document.Section(document);
        }
        internal GemBox.Document.Element NewParagraph(GemBox.Document.DocumentModel document) {
            return new GemBox.Document.Paragraph(document);
        }
        internal GemBox.Document.Element NewRun(GemBox.Document.DocumentModel document) {
            return new GemBox.Document.Run(document);
        }
        internal GemBox.Document.Element NewTable(GemBox.Document.DocumentModel document) {
            return new GemBox.Document.Tables.Table(document);
        }
        internal GemBox.Document.Element NewTableRow(GemBox.Document.DocumentModel document) {
            return new GemBox.Document.Tables.TableRow(document);
        }
        internal GemBox.Document.Element NewTableCell(GemBox.Document.DocumentModel document) {
            return new GemBox.Document.Tables.TableCell(document);
        }
        /// <summary>
        /// Text boxes are always created inline with a fixed 50 by 50 point layout.
        /// </summary>
        internal GemBox.Document.Element NewTextBox(GemBox.Document.DocumentModel document) {
            return new GemBox.Document.TextBox(document, GemBox.Document.Layout.Inline(50d, 50d, GemBox.Document.LengthUnit.Point));
        }
    }
}
