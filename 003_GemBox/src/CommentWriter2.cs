/*
 * Loads a worksheet's cell comments from a record stream. Write builds a loader and calls
 * LoadContent, and ReadContent sends gsa records to the author reader and eln records to the
 * comment reader. Authors are stored in read order in a list that comment records index by
 * position, so an author must be read before any comment that refers to it. Each comment takes its
 * text from kvc records. When the anchor map has a shape at the comment's cell, that shape also
 * sets its visibility and corner cells.
 */
using System.Collections.Generic;
using GemBox.Spreadsheet;

internal sealed class CommentWriter2 : AssetLoader
{
	private readonly ExcelWorksheet worksheet;

	private readonly VmlDrawingReader.AnchorMap anchors;

	private readonly List<string> authors = new List<string>();

	private CommentWriter2(string path, PackageLoadContext context, ExcelWorksheet worksheet, VmlDrawingReader.AnchorMap anchors)
		: base(path, context)
	{
		this.worksheet = worksheet;
		this.anchors = anchors;
	}

	public static void Write(string path, PackageLoadContext context, ExcelWorksheet worksheet, VmlDrawingReader.AnchorMap anchors)
	{
		new CommentWriter2(path, context, worksheet, anchors).LoadContent();
	}

	protected override bool IsDeferred()
	{
		return true;
	}

	protected override UniqueItemSet GetEntries()
	{
		return null;
	}

	protected override void OnLoaded()
	{
	}

	protected override void ReadContent(ContentReader reader)
	{
		foreach (RecordBase4 record in reader)
		{
			if (record is gsa)
			{
				ReadAuthors(reader);
			}
			else if (record is eln)
			{
				ReadComments(reader);
			}
		}
	}

	private void ReadAuthors(ContentReader reader)
	{
		foreach (RecordBase4 record in reader)
		{
			if (record is ceq author)
			{
				authors.Add(author.aghf());
			}
			else if (record is SpacerRecord)
			{
				// A SpacerRecord ends the author block; other record types are skipped.
				break;
			}
		}
	}

	private void ReadComments(ContentReader reader)
	{
		foreach (RecordBase4 record in reader)
		{
			if (record is oz comment)
			{
				ReadComment(reader, comment);
			}
			else if (record is gdz)
			{
				break;
			}
			else if (record is FixedRecordType)
			{
				reader.acti(38);
			}
		}
	}

	private void ReadComment(ContentReader reader, oz record)
	{
		ExcelComment comment = worksheet.Cells[record.qgj().avwz(), record.qgj().avxd()].Comment;
		// qgh() is a zero-based index into authors. An index past the authors read so far throws
		// ArgumentOutOfRangeException.
		comment.Author = authors[record.qgh()];
		bool done = false;
		foreach (RecordBase4 item in reader)
		{
			// Each kvc record is split into text runs and passed to crdh. The loop stops at the
			// first EmptyRecord5 or when the reader runs out.
			if (item is kvc text)
			{
				comment.crdh(CreateRichText(text));
			}
			else if (item is EmptyRecord5)
			{
				done = true;
			}
			if (done)
			{
				break;
			}
		}
		// The anchor is looked up by the comment's row and column, combined into one position.
		// Without a shape, visibility and placement keep the values they already had.
		VmlDrawingReader.AnchoredShape shape = anchors.FindAnchor(CellRange.RowColumnToPosition(record.qgj().avwz(), record.qgj().avxd()));
		if (shape != null)
		{
			comment.IsVisible = shape.GetMoveWithCells();
			comment.TopLeftCell = shape.GetPosition().From;
			comment.BottomRightCell = shape.GetPosition().To;
		}
	}

	private TextRuns CreateRichText(kvc text)
	{
		return ExcelRichTextLoader.SplitIntoRuns(text.cjcb(), GetStorage(), worksheet.Parent);
	}
}
