/*
 * Fills the comments of one worksheet from a comments XML element. The static Write constructs an
 * instance and calls Run, and Process walks the element's children. An authors child appends each
 * author name to a list in document order; a comment-list child handles each comment inside it.
 * For each comment, a cell reference attribute selects both the cell and its anchor shape, an
 * integer attribute indexes the author list, and the text child becomes plain or rich text. The
 * authors element must precede the comment list, because author indexes are resolved while each
 * comment is read.
 */
using System;
using System.Collections.Generic;
using GemBox.Spreadsheet;

internal sealed class CommentWriter : DocumentProcessor {
	readonly ExcelWorksheet worksheet;
	readonly VmlDrawingReader.AnchorMap noteCollection;
	/// <summary>
	/// Author names in document order; a comment's author attribute is a zero-based index into this
	/// list.
	/// </summary>
	readonly List<string> authors = [];

	CommentWriter(
		string location,
		PackageLoadContext replayDocument,
		ExcelWorksheet targetWs,
		VmlDrawingReader.AnchorMap notes)
		: base(location, replayDocument) {
		this.worksheet = targetWs;
		this.noteCollection = notes;
	}

	public static void Write(
		string location,
		PackageLoadContext replayDocument,
		ExcelWorksheet targetWs,
		VmlDrawingReader.AnchorMap notes) => new CommentWriter(location, replayDocument, targetWs, notes).Run();

	/// <summary>
	/// Always enabled, supplies no context, and has nothing left to do after processing.
	/// </summary>
	protected override bool IsEnabled() => true;

	protected override UniqueItemSet GetContext() => null;

	protected override void Process(XElementHandle rank) {
		ProcessMainNode(rank);
	}

	protected override void Finish() {
	}

	void ProcessMainNode(XElementHandle node) {
		NodeEnumerator enumerator = node.TakeNodes().GetEnumerator();
		// The enumerator is disposed in finally, so it is released even if a handler below throws;
		// the other loops follow the same pattern.
		try {
			for (; enumerator.MoveNext(); ) {
				XElementHandle xlnode = enumerator.Current;
				string localName = xlnode.GetLocalName();
				if (localName == StringTable.GetLabel(-535090004)) {
					this.ProcessAuthorsNode(xlnode);
				} else if (localName == StringTable.GetLabel(-535089958)) {
					this.ProcessCommentListNode(xlnode);
				}
			}
		} finally {
			enumerator.Dispose();
		}
	}

	void ProcessAuthorsNode(XElementHandle rank) {
		NodeEnumerator enumerator = rank.TakeNodes().GetEnumerator();
		try {
			for (; enumerator.MoveNext(); ) {
				XElementHandle node = enumerator.Current;
				if (node.GetLocalName() == StringTable.GetLabel(-535819635)) {
					this.authors.Add(node.TakeValue());
				}
			}
		} finally {
			enumerator.Dispose();
		}
	}

	void ProcessCommentListNode(XElementHandle rank) {
		NodeEnumerator enumerator = rank.TakeNodes().GetEnumerator();
		try {
			for (; enumerator.MoveNext(); ) {
				XElementHandle xlnode = enumerator.Current;
				if (xlnode.GetLocalName() == StringTable.GetLabel(-535375877)) {
					this.ProcessCommentNode(xlnode);
				}
			}
		} finally {
			enumerator.Dispose();
		}
	}

	void ProcessCommentNode(XElementHandle node) {
		// The same cell reference text addresses the worksheet cell and is the key for the anchor
		// lookup below.
		string text = node[StringTable.GetLabel(-535688132)];
		int index = node.ReadAttribute(StringTable.GetLabel(-535089972));
		ExcelComment excelComment = this.worksheet.Cells[text].Comment;
		// An index outside the list throws ArgumentOutOfRangeException, which happens for any
		// comment read before the authors element.
		excelComment.Author = this.authors[index].ToString();
		NodeEnumerator enumerator = node.TakeNodes().GetEnumerator();
		try {
			while (enumerator.MoveNext()) {
				XElementHandle xlnode = enumerator.Current;
				if (xlnode.GetLocalName() == StringTable.GetLabel(-535607795)) {
					excelComment.SetText(this.ProcessRutTextNode(xlnode));
				}
			}
		} finally {
			enumerator.Dispose();
		}
		// Without a matching anchor, the comment keeps whatever position and visibility it already
		// had.
		VmlDrawingReader.AnchoredShape shape = this.noteCollection.FindAnchor(text);
		if (shape != null) {
			excelComment.TopLeftCell = excelComment.BottomRightCell = null;
			excelComment.IsVisible = shape.GetMoveWithCells();
			excelComment.TopLeftCell = shape.GetPosition().From;
			excelComment.BottomRightCell = shape.GetPosition().To;
		}
	}

	object ProcessRutTextNode(XElementHandle rank) {
		// flag records that a plain-text child was seen and flag2 that a run was. A second plain
		// text, or plain text mixed with runs in either order, throws InvalidOperationException.
		// Runs accumulate in order in one TextRuns. The result is that TextRuns if any run was
		// read, otherwise the unescaped string, or null when neither appeared.
		bool flag = false;
		bool flag2 = false;
		string text = null;
		TextRuns xlrichString = null;
		NodeEnumerator enumerator = rank.TakeNodes().GetEnumerator();
		try {
			while (enumerator.MoveNext()) {
				XElementHandle xlnode = enumerator.Current;
				string localName = xlnode.GetLocalName();
				if (localName == StringTable.GetLabel(-535599838)) {
					if (flag | flag2) {
						throw new InvalidOperationException(StringTable.GetLabel(-535089925));
					}
					text = UnicodeEscaper.UnescapeUnicode(xlnode.TakeValue());
					flag = true;
				} else if (localName == StringTable.GetLabel(-535606900)) {
					if (flag) {
						throw new InvalidOperationException(StringTable.GetLabel(-535089925));
					}
					if (xlrichString == null) {
						xlrichString = new TextRuns(this.worksheet.Parent);
					}
					xlrichString.Append(WorkbookStyleReader.ReadFontNode(this.worksheet.Parent, xlnode));
					flag2 = true;
				}
			}
		} finally {
			enumerator.Dispose();
		}
		object result = xlrichString;
		if (xlrichString == null) {
			result = text;
		}
		return result;
	}
}
