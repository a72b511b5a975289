/*
 * Walks a document's content tree and keeps element.Document.Bookmarks in step with the bookmark
 * markers it meets. When the element given to the constructor has a parent, each start or end is
 * registered; when it has none, each is unregistered. Container visits recurse into sections,
 * headers and footers, blocks, table rows and cells, paragraph inlines, field instruction and
 * result elements, hyperlink display inlines, drawing groups, text boxes, table-of-entries entries
 * and content controls. Runs, pictures, shapes, notes, comments, charts and the other leaf visits
 * do nothing, so markers inside notes or comments are not reached.
 */
using System.Collections.Generic;
using GemBox.Document;
using GemBox.Document.Drawing;
using GemBox.Document.Tables;

internal sealed class DocumentVisitor : ElementVisitor
{
	private readonly Element element;

	public DocumentVisitor(Element element)
	{
		this.element = element;
	}

	public void Visit(DocumentModel document)
	{
		foreach (Section section in document.Sections)
		{
			section.Accept(this);
		}
	}

	public void Visit(Section section)
	{
		foreach (HeaderFooter headersFooter in section.HeadersFooters)
		{
			headersFooter.Accept(this);
		}
		foreach (Block block in section.Blocks)
		{
			block.Accept(this);
		}
	}

	public void Visit(HeaderFooter headerFooter)
	{
		foreach (Block block in headerFooter.Blocks)
		{
			block.Accept(this);
		}
	}

	public void Visit(Paragraph paragraph)
	{
		foreach (Inline inline in paragraph.Inlines)
		{
			inline.Accept(this);
		}
	}

	public void Visit(Table table)
	{
		foreach (TableRow row in table.Rows)
		{
			row.Accept(this);
		}
	}

	public void Visit(TableRow row)
	{
		foreach (TableCell cell in row.Cells)
		{
			cell.Accept(this);
		}
	}

	public void Visit(TableCell cell)
	{
		foreach (Block block in cell.Blocks)
		{
			block.Accept(this);
		}
	}

	public void Visit(BookmarkStart bookmarkStart)
	{
		// A name with no bookmark gets a new one holding this start. An existing bookmark gains
		// the start only when it has none, so the first start found for a name is kept.
		if (element.Parent != null)
		{
			Bookmark bookmark = element.Document.Bookmarks[bookmarkStart.Name];
			if (bookmark == null)
			{
				element.Document.Bookmarks.AddInternal(new Bookmark(bookmarkStart.Name)
				{
					Start = bookmarkStart
				});
			}
			else if (bookmark.Start == null)
			{
				bookmark.Start = bookmarkStart;
			}
			return;
		}
		// When detached, the start is cleared only if it is this exact marker, and the bookmark is
		// removed once its end is also null. For example, a bookmark whose end was already cleared
		// disappears here.
		Bookmark bookmark2 = element.Document.Bookmarks[bookmarkStart.Name];
		if (bookmark2 != null && bookmark2.Start == bookmarkStart)
		{
			bookmark2.Start = null;
			if (bookmark2.End == null)
			{
				element.Document.Bookmarks.Remove(bookmark2);
			}
		}
	}

	public void Visit(BookmarkEnd bookmarkEnd)
	{
		// Mirrors the start case for end markers, keeping the first end found for a name.
		if (element.Parent != null)
		{
			Bookmark bookmark = element.Document.Bookmarks[bookmarkEnd.Name];
			if (bookmark == null)
			{
				element.Document.Bookmarks.AddInternal(new Bookmark(bookmarkEnd.Name)
				{
					End = bookmarkEnd
				});
			}
			else if (bookmark.End == null)
			{
				bookmark.End = bookmarkEnd;
			}
			return;
		}
		Bookmark bookmark2 = element.Document.Bookmarks[bookmarkEnd.Name];
		// As with starts, only this exact end is cleared, and the bookmark is removed once its
		// start is null too.
		if (bookmark2 != null && bookmark2.End == bookmarkEnd)
		{
			bookmark2.End = null;
			if (bookmark2.Start == null)
			{
				element.Document.Bookmarks.Remove(bookmark2);
			}
		}
	}

	public void Visit(Field field)
	{
		foreach (Element instructionElement in field.InstructionElements)
		{
			instructionElement.Accept(this);
		}
		foreach (Element resultElement in field.ResultElements)
		{
			resultElement.Accept(this);
		}
	}

	public void Visit(Hyperlink hyperlink)
	{
		foreach (Inline displayInline in hyperlink.DisplayInlines)
		{
			displayInline.Accept(this);
		}
	}

	public void Visit(PreservedDrawingElement drawingElement)
	{
	}

	public void Visit(GemBox.Document.Drawing.Shape shape)
	{
	}

	public void Visit(GemBox.Document.OleObject oleObject)
	{
	}

	public void Visit(GemBox.Document.Drawing.Group group)
	{
		foreach (DrawingElement item in group.GetDrawingCollection())
		{
			item.Accept(this);
		}
	}

	public void Visit(TextBox textBox)
	{
		foreach (Block block in textBox.Blocks)
		{
			block.Accept(this);
		}
	}

	public void Visit(Picture picture)
	{
	}

	public void Visit(Run run)
	{
	}

	public void Visit(SpecialCharacter specialCharacter)
	{
	}

	public void Visit(PreservedInline preservedInline)
	{
	}

	public void Visit(TableOfEntries tableOfEntries)
	{
		foreach (Block entry in tableOfEntries.Entries)
		{
			entry.Accept(this);
		}
	}

	public void Visit(Note note)
	{
	}

	public void Visit(GemBox.Document.CustomMarkups.BlockContentControl contentControl)
	{
		foreach (Block block in contentControl.Blocks)
		{
			block.Accept(this);
		}
	}

	public void Visit(GemBox.Document.CustomMarkups.InlineContentControl contentControl)
	{
		foreach (Inline inline in contentControl.Inlines)
		{
			inline.Accept(this);
		}
	}

	public void Visit(Chart chart)
	{
	}

	public void Visit(CommentStart commentStart)
	{
	}

	public void Visit(CommentEnd commentEnd)
	{
	}

	public void Visit(Comment comment)
	{
	}

	public void Visit(GemBox.Document.Tracking.MoveRangeSeparator separator)
	{
	}

	public void Visit(AlignmentTab alignmentTab)
	{
	}

	public void Visit(EditableRangeStart rangeStart)
	{
	}

	public void Visit(EditableRangeEnd rangeEnd)
	{
	}
}
