internal static partial class DocumentWriter2 {
    /// <summary>
    /// Writes inline document content as markup through MarkupWriter. WriteInlines walks a sequence
    /// of inlines, and WriteElement dispatches each one by ElementType. Hyperlinks, bookmarks,
    /// notes, comments, runs and special characters go to writers here, fields go to FieldHandler,
    /// drawings go to DrawingXmlExporter, and unlisted types are skipped. Hyperlinks and inline
    /// content controls recurse back into WriteInlines, and notes and comments pass their blocks to
    /// BlockRenderer. ExportContext keeps a comment counter and a comment-to-id map, so each
    /// comment's start must be written before its end. WriteSpacedText splits text into plain text
    /// and explicit space elements.
    /// </summary>
    private static void WriteHyperlink(MarkupWriter writer, ExportContext context, GemBox.Document.Hyperlink hyperlink) {
        // Bookmark links get a resource-string prefix in front of the bookmark name; every other
        // address is written as it is.
        string address = hyperlink.IsBookmarkLink ? string.Concat(ResourceStrings.GetString(-1865220759), hyperlink.Address) : hyperlink.Address;
        // The element stays open while the display inlines are written, so they end up as its
        // children, and it is closed afterwards.
        writer.StartElement(ResourceStrings.GetString(-1864985221)).WriteAttribute(ResourceStrings.GetString(-1864978665), address).WriteAttribute(ResourceStrings.GetString(-1864985525), ResourceStrings.GetString(-1865344167)).WriteAttribute(ResourceStrings.GetString(-1864983462), ResourceStrings.GetString(-1864985428));
        WriteInlines(writer, context, hyperlink.DisplayInlines);
        writer.EndElement();
    }
    private static void WriteBookmarkEnd(MarkupWriter writer, GemBox.Document.BookmarkEnd bookmarkEnd) {
        // The end element uses the same name attribute as WriteBookmarkStart, so the two can be
        // paired by name.
        writer.StartElement(ResourceStrings.GetString(-1864985341)).WriteAttribute(ResourceStrings.GetString(-1864973234), bookmarkEnd.Name).EndElement();
    }
    private static void WriteBookmarkStart(MarkupWriter writer, GemBox.Document.BookmarkStart bookmarkStart) {
        writer.StartElement(ResourceStrings.GetString(-1864985163)).WriteAttribute(ResourceStrings.GetString(-1864973234), bookmarkStart.Name).EndElement();
    }
    private static void WriteNote(MarkupWriter writer, ExportContext context, GemBox.Document.Note note) {
        // Two nested elements are opened here, with the note type on the inner one. The mark and
        // then the content go inside, and the elements are closed in reverse order.
        writer.StartElement(ResourceStrings.GetString(-1864985099));
        writer.StartElement(ResourceStrings.GetString(-1864985211)).WriteAttribute(ResourceStrings.GetString(-1864977368), DocumentConverters.FormatNoteType(note.NoteType));
        WriteNoteMark(writer, note);
        WriteNoteContent(writer, context, note);
        writer.EndElement();
        writer.EndElement();
    }
    private static void WriteNoteContent(MarkupWriter writer, ExportContext context, GemBox.Document.Note note) {
        writer.StartElement(ResourceStrings.GetString(-1864985491));
        BlockRenderer.WriteBlocks(writer, context, note.Blocks);
        writer.EndElement();
    }
    private static void WriteNoteMark(MarkupWriter writer, GemBox.Document.Note note) {
        // The note's custom mark is written as plain text inside its own element.
        writer.StartElement(ResourceStrings.GetString(-1864985482)).WriteText(note.CustomMark).EndElement();
    }
    private static void WriteCommentStart(MarkupWriter writer, ExportContext context, GemBox.Document.CommentStart commentStart) {
        ExportContext counter = context;
        int id;
        GemBox.Document.Comment comment;
        // The id is the count before it is incremented, so the first comment written gets 0 and
        // the second gets 1.
        int current = counter.GetCommentCount();
        counter.SetCommentCount(current + 1);
        id = current;
        comment = commentStart.Comment;
        // The id is stored against the comment so that WriteCommentEnd can emit the same id later
        // in this export.
        context.GetCommentIds()[comment] = id;
        writer.StartElement(ResourceStrings.GetString(-1864985301)).WriteAttribute(ResourceStrings.GetString(-1864985130), new System.Nullable<int>(id));
        writer.WriteElementString(ResourceStrings.GetString(-1864985148), comment.Author);
        // The date is formatted with the invariant culture, so the output does not depend on the
        // machine's regional settings.
        writer.WriteElementString(ResourceStrings.GetString(-1864985549), comment.Date.ToString(System.Globalization.CultureInfo.InvariantCulture));
        writer.WriteElementString(ResourceStrings.GetString(-1864985563), comment.Initials);
        // The comment's blocks go inside the start element, before it is closed.
        BlockRenderer.WriteBlocks(writer, context, comment.Blocks);
        writer.EndElement();
    }
    private static void WriteCommentEnd(MarkupWriter writer, ExportContext context, GemBox.Document.CommentEnd commentEnd) {
        // Depends on WriteCommentStart having already stored an id for this same comment.
        int id = context.GetCommentIds()[commentEnd.Comment];
        writer.StartElement(ResourceStrings.GetString(-1864985263)).WriteAttribute(ResourceStrings.GetString(-1864985130), new System.Nullable<int>(id)).EndElement();
    }
    private static void WriteSpacedText(MarkupWriter writer, string text) {
        // Null or empty text writes nothing at all.
        if (string.IsNullOrEmpty(text)) {
            return;
        }
        // Fast path: text that lacks the resource-string sequence and has no leading or trailing
        // space is written as one text node.
        if (!text.Contains(ResourceStrings.GetString(-1865163501)) && text[0] != ' ' && text[text.Length - 1] != ' ') {
            writer.WriteText(text);
            return;
        }
        int position;
        int leading = 0;
        int trailing, count, segmentStart;
        int i = 0;
        // Counts the leading spaces.
        while (i < text.Length) {
            if (text[i] != ' ') {
                break;
            }
            i++;
            leading++;
        }
        // Text made only of spaces becomes a single space element. For example, three spaces give
        // a count of 3.
        if (leading == text.Length) {
            WriteSpaces(writer, text.Length);
            return;
        }
        trailing = 0;
        int j = 0;
        // Counts the trailing spaces from the end. Since at least one non-space exists at this
        // point, this stops before reaching the leading run.
        while (j < text.Length) {
            if (text[text.Length - j - 1] != ' ') {
                break;
            }
            j++;
            trailing++;
        }
        if (leading != 0 || trailing != 0) {
            // Both runs are cut off here so the scan below sees only the inner text; they are
            // written separately as space elements.
            text = text.Substring(leading, text.Length - leading - trailing);
        }
        if (leading != 0) {
            WriteSpaces(writer, leading);
        }
        segmentStart = 0;
        // For each inner run of two or more spaces, the first space stays in the text and the rest
        // become one space element. For example, "a  b" gives "a ", then a count of 1, then "b",
        // and "a   b" gives "a ", a count of 2, then "b". Trailing spaces were removed, so a
        // non-space always follows a run and the inner loop always reaches WriteSpaces.
        for (position = 1; position < text.Length; position++) {
            if (text[position] == ' ' && text[position - 1] == ' ') {
                string segment = text.Substring(segmentStart, position - segmentStart);
                writer.WriteText(segment);
                for (count = 1; count + position < text.Length; count++) {
                    if (text[count + position] != ' ') {
                        WriteSpaces(writer, count);
                        // Moves position onto the run's last space, so segmentStart lands on the
                        // next non-space.
                        position += count - 1;
                        break;
                    }
                }
                segmentStart = position + 1;
            }
        }
        // Writes whatever text follows the last run.
        if (segmentStart < text.Length) {
            writer.WriteText(text.Substring(segmentStart));
        }
        if (trailing != 0) {
            WriteSpaces(writer, trailing);
        }
    }
    private static void WriteSpecialCharacter(MarkupWriter writer, GemBox.Document.SpecialCharacter character) {
        // Both kinds of line break become the same empty element and tabs become another; all
        // other special characters produce no output.
        switch (character.CharacterType) {
            default:
                return;
            case GemBox.Document.SpecialCharacterType.LineBreak:
            case GemBox.Document.SpecialCharacterType.ClearedLineBreak:
                writer.WriteEmptyElement(ResourceStrings.GetString(-1864985173));
                return;
            case GemBox.Document.SpecialCharacterType.Tab:
                writer.WriteEmptyElement(ResourceStrings.GetString(-1864985115));
                return;
        }
    }
    private static void WriteSpaces(MarkupWriter writer, int count) {
        // The space count goes into one attribute. The extra flag passed to WriteAttribute is true
        // only when the count is 2 or more.
        writer.StartElement(ResourceStrings.GetString(-1864985234)).WriteAttribute(ResourceStrings.GetString(-1864985512), count, new System.Nullable<bool>((count > 1))).EndElement();
    }
    public static void WriteElement(MarkupWriter writer, ExportContext context, GemBox.Document.Element element) {
        // Element types without a case here are skipped and produce no output.
        switch (element.ElementType) {
            default:
                return;
            case GemBox.Document.ElementType.Field:
                FieldHandler.WriteField(writer, context, (GemBox.Document.Field)element);
                return;
            case GemBox.Document.ElementType.Group:
                DrawingXmlExporter.WriteGroup(writer, context, (GemBox.Document.Drawing.Group)element);
                return;
            case GemBox.Document.ElementType.Hyperlink:
                WriteHyperlink(writer, context, (GemBox.Document.Hyperlink)element);
                return;
            case GemBox.Document.ElementType.InlineContentControl:
                WriteInlines(writer, context, ((GemBox.Document.CustomMarkups.InlineContentControl)element).Inlines);
                return;
            case GemBox.Document.ElementType.Note:
                WriteNote(writer, context, (GemBox.Document.Note)element);
                return;
            case GemBox.Document.ElementType.Picture:
                GemBox.Document.Picture picture = (GemBox.Document.Picture)element;
                // Rectangle pictures go to WriteShape, and every other shape type goes to
                // WriteShapeByType.
                if (picture.ShapeType == GemBox.Document.Drawing.ShapeType.Rectangle) {
                    DrawingXmlExporter.WriteShape(writer, context, picture);
                    return;
                }
                DrawingXmlExporter.WriteShapeByType(writer, context, picture);
                return;
            case GemBox.Document.ElementType.TextBox:
                GemBox.Document.TextBox textBox = (GemBox.Document.TextBox)element;
                // A text box is written as a bare run only when all of these hold: its preset name
                // equals a resource string, it holds exactly one block, that block is a paragraph,
                // and the paragraph holds exactly one inline that is a run. A missing preset makes
                // the comparison false. Every other text box is written as a shape.
                if (textBox.GetPreset()?.GetName() == ResourceStrings.GetString(-1864973282) && textBox.Blocks.Count == 1) {
                    GemBox.Document.Paragraph paragraph = textBox.Blocks[0] as GemBox.Document.Paragraph;
                    if (paragraph != null && paragraph.Inlines.Count == 1) {
                        GemBox.Document.Run run = paragraph.Inlines[0] as GemBox.Document.Run;
                        if (run != null) {
                            WriteRun(writer, context, run, null, null);
                            return;
                        }
                    }
                }
                DrawingXmlExporter.WriteShape(writer, context, textBox);
                return;
            case GemBox.Document.ElementType.Shape:
                DrawingXmlExporter.WriteShapeByType(writer, context, (GemBox.Document.Drawing.Shape)element);
                return;
            case GemBox.Document.ElementType.Run:
                WriteRun(writer, context, (GemBox.Document.Run)element, null, null);
                return;
            case GemBox.Document.ElementType.SpecialCharacter:
                WriteSpecialCharacter(writer, (GemBox.Document.SpecialCharacter)element);
                return;
            case GemBox.Document.ElementType.BookmarkStart:
                WriteBookmarkStart(writer, (GemBox.Document.BookmarkStart)element);
                return;
            case GemBox.Document.ElementType.BookmarkEnd:
                WriteBookmarkEnd(writer, (GemBox.Document.BookmarkEnd)element);
                return;
            case GemBox.Document.ElementType.CommentStart:
                WriteCommentStart(writer, context, (GemBox.Document.CommentStart)element);
                return;
            case GemBox.Document.ElementType.CommentEnd:
                WriteCommentEnd(writer, context, (GemBox.Document.CommentEnd)element);
                return;
        }
    }
    public static void WriteInlines(MarkupWriter writer, ExportContext context, System.Collections.Generic.IEnumerable<GemBox.Document.Inline> inlines) {
        // A null sequence writes nothing.
        if (inlines == null) {
            return;
        }
        foreach (GemBox.Document.Inline inline in inlines) {
            WriteElement(writer, context, inline);
        }
    }
}
