/// <summary>
/// Reports whether any element of a style's document references that exact style instance, walking
/// the document as a visitor. IsStyleUsed starts at style.Document. Each Visit method either
/// compares the format style that fits the style's type or descends into child collections.
/// Paragraph and list styles are checked on paragraphs, table styles on tables, and character
/// styles on fields, runs and special characters. VisitAll stops the walk once a match is found.
/// </summary>
internal sealed class StyleUsageFinder : ElementVisitor {
    private readonly GemBox.Document.Style style;

    /// <summary>
    /// Set on the first match and never cleared, so after a true result later calls on the same
    /// instance return true without walking.
    /// </summary>
    private bool isUsed;

    public StyleUsageFinder(GemBox.Document.Style style) {
        this.style = style;
    }

    public bool IsStyleUsed() {
        style.Document.Accept(this);
        return isUsed;
    }

    public void Visit(GemBox.Document.DocumentModel document) {
        VisitAll(document.Sections);
    }

    public void Visit(GemBox.Document.Section section) {
        VisitAll(section.HeadersFooters);
        VisitAll(section.Blocks);
    }

    public void Visit(GemBox.Document.HeaderFooter headerFooter) {
        VisitAll(headerFooter.Blocks);
    }

    public void Visit(GemBox.Document.Paragraph paragraph) {
        // Compares references through object casts, so an equal but distinct style doesn't count.
        // After a match the paragraph's inlines are skipped.
        if (style.StyleType == GemBox.Document.StyleType.Paragraph && (object)paragraph.ParagraphFormat.Style == (object)style) {
            isUsed = true;
            return;
        }

        if (style.StyleType == GemBox.Document.StyleType.List && (object)paragraph.ListFormat.Style == (object)style) {
            isUsed = true;
            return;
        }

        VisitAll(paragraph.Inlines);
    }

    public void Visit(GemBox.Document.Tables.Table table) {
        if (style.StyleType == GemBox.Document.StyleType.Table && (object)table.TableFormat.Style == (object)style) {
            isUsed = true;
            return;
        }

        VisitAll(table.Rows);
    }

    public void Visit(GemBox.Document.Tables.TableRow row) {
        VisitAll(row.Cells);
    }

    public void Visit(GemBox.Document.Tables.TableCell cell) {
        VisitAll(cell.Blocks);
    }

    public void Visit(GemBox.Document.BookmarkStart bookmarkStart) {
    }

    public void Visit(GemBox.Document.BookmarkEnd bookmarkEnd) {
    }

    public void Visit(GemBox.Document.Field field) {
        if (style.StyleType == GemBox.Document.StyleType.Character && (object)field.CharacterFormat.Style == (object)style) {
            isUsed = true;
            return;
        }

        VisitAll(field.ResultElements);
        VisitAll(field.InstructionElements);
    }

    public void Visit(GemBox.Document.Hyperlink hyperlink) {
        VisitAll(hyperlink.DisplayInlines);
    }

    /// <summary>
    /// Drawings, groups, shapes, OLE objects, pictures, notes, charts and comments aren't searched.
    /// A style used only inside them reports as unused.
    /// </summary>
    public void Visit(GemBox.Document.Drawing.PreservedDrawingElement element) {
    }

    public void Visit(GemBox.Document.Drawing.Group group) {
    }

    public void Visit(GemBox.Document.Drawing.Shape shape) {
    }

    public void Visit(GemBox.Document.OleObject oleObject) {
    }

    public void Visit(GemBox.Document.TextBox textBox) {
        VisitAll(textBox.Blocks);
    }

    public void Visit(GemBox.Document.Picture picture) {
    }

    /// <summary>
    /// Runs have no children to visit, so a mismatch simply ends here.
    /// </summary>
    public void Visit(GemBox.Document.Run run) {
        if (style.StyleType == GemBox.Document.StyleType.Character && (object)run.CharacterFormat.Style == (object)style) {
            isUsed = true;
        }
    }

    public void Visit(GemBox.Document.SpecialCharacter character) {
        if (style.StyleType == GemBox.Document.StyleType.Character && (object)character.CharacterFormat.Style == (object)style) {
            isUsed = true;
        }
    }

    public void Visit(GemBox.Document.PreservedInline inline) {
    }

    public void Visit(GemBox.Document.TableOfEntries tableOfEntries) {
        VisitAll(tableOfEntries.Entries);
    }

    public void Visit(GemBox.Document.Note note) {
    }

    public void Visit(GemBox.Document.CustomMarkups.BlockContentControl control) {
        VisitAll(control.Blocks);
    }

    public void Visit(GemBox.Document.CustomMarkups.InlineContentControl control) {
        VisitAll(control.Inlines);
    }

    public void Visit(GemBox.Document.Chart chart) {
    }

    public void Visit(GemBox.Document.CommentStart commentStart) {
    }

    public void Visit(GemBox.Document.CommentEnd commentEnd) {
    }

    public void Visit(GemBox.Document.Comment comment) {
    }

    public void Visit(GemBox.Document.Tracking.MoveRangeSeparator separator) {
    }

    public void Visit(GemBox.Document.AlignmentTab tab) {
    }

    public void Visit(GemBox.Document.EditableRangeStart rangeStart) {
    }

    public void Visit(GemBox.Document.EditableRangeEnd rangeEnd) {
    }

    /// <summary>
    /// isUsed is checked before each element, so siblings after a match are skipped at every level.
    /// </summary>
    private void VisitAll(GemBox.Document.ElementCollection elements) {
        foreach (GemBox.Document.Element element in elements) {
            if (isUsed) {
                return;
            }

            element.Accept(this);
        }
    }
}
