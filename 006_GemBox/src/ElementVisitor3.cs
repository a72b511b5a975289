/// <summary>
/// Walks a document tree depth-first and uses the walk to keep the document's comment collection in
/// step with comment start and end markers. It descends through sections, headers and footers,
/// blocks, table rows and cells, field instruction and result parts, hyperlinks, groups, text
/// boxes, content controls and table-of-entries entries, and leaf elements have empty handlers. The
/// element given to the constructor chooses the action. If it has a parent, each marker reached is
/// linked to its comment and the comment is added to the collection when missing. If it has no
/// parent, the markers are unlinked and a comment left with neither start nor end is removed.
/// </summary>
internal sealed class ElementVisitor3 : ElementVisitor
{
   /// <summary>
   /// Its Parent decides whether markers are linked or unlinked, and its Document supplies the
   /// comment collection that is updated.
   /// </summary>
   private readonly GemBox.Document.Element element;

   public ElementVisitor3(GemBox.Document.Element element)
   {
      this.element = element;
   }

   /// <summary>
   /// Hands this visitor to each section in turn; the walk continues through whatever overload that
   /// call reaches.
   /// </summary>
   public void __n284780ed306f8c02d88f2796(GemBox.Document.DocumentModel document)
   {
      foreach (var section in document.Sections)
      {
         section.__nba09897637857f7b289e688a(this);
      }
   }

   /// <summary>
   /// Headers and footers are handed the visitor before the body blocks, so their markers are
   /// processed first.
   /// </summary>
   public void __n284780ed306f8c02d88f2796(GemBox.Document.Section section)
   {
      foreach (var headerFooter in section.HeadersFooters)
      {
         headerFooter.__nba09897637857f7b289e688a(this);
      }
      foreach (var block in section.Blocks)
      {
         block.__nba09897637857f7b289e688a(this);
      }
   }

   public void __n284780ed306f8c02d88f2796(GemBox.Document.HeaderFooter headerFooter)
   {
      foreach (var block in headerFooter.Blocks)
      {
         block.__nba09897637857f7b289e688a(this);
      }
   }

   public void __n284780ed306f8c02d88f2796(GemBox.Document.Paragraph paragraph)
   {
      foreach (var inline in paragraph.Inlines)
      {
         inline.__nba09897637857f7b289e688a(this);
      }
   }

   /// <summary>
   /// Tables are walked row by row and then cell by cell, and each cell's blocks are handled like
   /// body blocks, so markers inside nested tables are reached too.
   /// </summary>
   public void __n284780ed306f8c02d88f2796(GemBox.Document.Tables.Table table)
   {
      foreach (var row in table.Rows)
      {
         row.__nba09897637857f7b289e688a(this);
      }
   }

   public void __n284780ed306f8c02d88f2796(GemBox.Document.Tables.TableRow row)
   {
      foreach (var cell in row.Cells)
      {
         cell.__nba09897637857f7b289e688a(this);
      }
   }

   public void __n284780ed306f8c02d88f2796(GemBox.Document.Tables.TableCell cell)
   {
      foreach (var block in cell.Blocks)
      {
         block.__nba09897637857f7b289e688a(this);
      }
   }

   public void __n284780ed306f8c02d88f2796(GemBox.Document.BookmarkStart bookmarkStart)
   {
   }

   public void __n284780ed306f8c02d88f2796(GemBox.Document.BookmarkEnd bookmarkEnd)
   {
   }

   /// <summary>
   /// Both the instruction and the result elements are walked, so a marker in either part of a
   /// field is processed.
   /// </summary>
   public void __n284780ed306f8c02d88f2796(GemBox.Document.Field field)
   {
      foreach (var inst in field.InstructionElements)
      {
         inst.__nba09897637857f7b289e688a(this);
      }
      foreach (var result in field.ResultElements)
      {
         result.__nba09897637857f7b289e688a(this);
      }
   }

   public void __n284780ed306f8c02d88f2796(GemBox.Document.Hyperlink hyperlink)
   {
      foreach (var inline in hyperlink.DisplayInlines)
      {
         inline.__nba09897637857f7b289e688a(this);
      }
   }

   /// <summary>
   /// Drawings, shapes, OLE objects, pictures and notes get no descent here, so markers inside
   /// their content are left unchanged by this walk.
   /// </summary>
   public void __n284780ed306f8c02d88f2796(GemBox.Document.Drawing.PreservedDrawingElement drawing)
   {
   }

   public void __n284780ed306f8c02d88f2796(GemBox.Document.Drawing.Shape shape)
   {
   }

   public void __n284780ed306f8c02d88f2796(GemBox.Document.OleObject oleObject)
   {
   }

   /// <summary>
   /// Only groups have their children walked among the drawing types; the children come from ckig.
   /// </summary>
   public void __n284780ed306f8c02d88f2796(GemBox.Document.Drawing.Group group)
   {
      foreach (var drawing in group.ckig())
      {
         drawing.__nba09897637857f7b289e688a(this);
      }
   }

   public void __n284780ed306f8c02d88f2796(GemBox.Document.TextBox textBox)
   {
      foreach (var block in textBox.Blocks)
      {
         block.__nba09897637857f7b289e688a(this);
      }
   }

   public void __n284780ed306f8c02d88f2796(GemBox.Document.Picture picture)
   {
   }

   public void __n284780ed306f8c02d88f2796(GemBox.Document.Run run)
   {
   }

   public void __n284780ed306f8c02d88f2796(GemBox.Document.SpecialCharacter specialCharacter)
   {
   }

   public void __n284780ed306f8c02d88f2796(GemBox.Document.PreservedInline preservedInline)
   {
   }

   /// <summary>
   /// Each entry of a table of entries is visited like any other element.
   /// </summary>
   public void __n284780ed306f8c02d88f2796(GemBox.Document.TableOfEntries tableOfEntries)
   {
      foreach (var entry in tableOfEntries.Entries)
      {
         entry.__nba09897637857f7b289e688a(this);
      }
   }

   public void __n284780ed306f8c02d88f2796(GemBox.Document.Note note)
   {
   }

   public void __n284780ed306f8c02d88f2796(GemBox.Document.CustomMarkups.BlockContentControl control)
   {
      foreach (var block in control.Blocks)
      {
         block.__nba09897637857f7b289e688a(this);
      }
   }

   public void __n284780ed306f8c02d88f2796(GemBox.Document.CustomMarkups.InlineContentControl control)
   {
      foreach (var inline in control.Inlines)
      {
         inline.__nba09897637857f7b289e688a(this);
      }
   }

   public void __n284780ed306f8c02d88f2796(GemBox.Document.Chart chart)
   {
   }

   /// <summary>
   /// When the element has a parent, cjpc is called with this marker only while the comment's Start
   /// is null, so an existing start is kept and a second start marker does not replace it. The
   /// comment is added to the document's comments only if it is not already there, which avoids
   /// duplicates.
   /// </summary>
   public void __n284780ed306f8c02d88f2796(GemBox.Document.CommentStart commentStart)
   {
      if (element.Parent != null)
      {
         if (commentStart.Comment.Start == null)
         {
            commentStart.Comment.cjpc(commentStart);
         }
         if (!element.Document.Comments.Contains(commentStart.Comment))
         {
            element.Document.Comments.cjpq(commentStart.Comment);
         }
      }
      else if (element.Document.Comments.Contains(commentStart.Comment))
      {
         // When the element has no parent and the comment is listed, cjpc is called with null. The
         // comment is removed only if its End is also null, so a comment still held by an end
         // marker stays in the collection.
         commentStart.Comment.cjpc(null);
         if (commentStart.Comment.End == null)
         {
            element.Document.Comments.Remove(commentStart.Comment);
         }
      }
   }

   /// <summary>
   /// Mirrors the start-marker handler using End and cjpd. With no parent, a comment leaves the
   /// collection only once both End and Start are null.
   /// </summary>
   public void __n284780ed306f8c02d88f2796(GemBox.Document.CommentEnd commentEnd)
   {
      if (element.Parent != null)
      {
         if (commentEnd.Comment.End == null)
         {
            commentEnd.Comment.cjpd(commentEnd);
         }
         if (!element.Document.Comments.Contains(commentEnd.Comment))
         {
            element.Document.Comments.cjpq(commentEnd.Comment);
         }
      }
      else if (element.Document.Comments.Contains(commentEnd.Comment))
      {
         commentEnd.Comment.cjpd(null);
         if (commentEnd.Comment.Start == null)
         {
            element.Document.Comments.Remove(commentEnd.Comment);
         }
      }
   }

   public void __n284780ed306f8c02d88f2796(GemBox.Document.Comment comment)
   {
   }

   public void __n284780ed306f8c02d88f2796(GemBox.Document.Tracking.MoveRangeSeparator separator)
   {
   }

   public void __n284780ed306f8c02d88f2796(GemBox.Document.AlignmentTab alignmentTab)
   {
   }

   public void __n284780ed306f8c02d88f2796(GemBox.Document.EditableRangeStart rangeStart)
   {
   }

   public void __n284780ed306f8c02d88f2796(GemBox.Document.EditableRangeEnd rangeEnd)
   {
   }
}
