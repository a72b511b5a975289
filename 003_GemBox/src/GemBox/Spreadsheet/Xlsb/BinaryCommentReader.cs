/*
 * Reads the comments part of an XLSB workbook into the comments of one worksheet. ReadRecords
 * dispatches on block-begin records. Each helper consumes the same records object until its end
 * record, then returns to the caller's loop. The author block has to precede the comments, because
 * each comment names its author by index into authorList. A comment's visibility and anchor come
 * from the VML shape collection passed in, looked up by cell position.
 */
using System.Collections.Generic;
using GemBox.Spreadsheet.OpenXml.Drawing;
using VmlShape = GemBox.Spreadsheet.OpenXml.Drawing.VmlDrawingReader.VmlShape;
using VmlShapeCollection = GemBox.Spreadsheet.OpenXml.Drawing.VmlDrawingReader.VmlShapeCollection;
using GemBox.Spreadsheet.OpenXml;
using GemBox.Spreadsheet.OpenXml.Preservation;
using GemBox.Spreadsheet.Xlsb.Records;

namespace GemBox.Spreadsheet.Xlsb
{
	internal class BinaryCommentReader : BinaryPartReader
	{
		private readonly ExcelWorksheet worksheet;
		private readonly VmlShapeCollection commentShapes;
		/// <summary>
		/// Filled in record order, so a list position equals the author index stored in comment
		/// records.
		/// </summary>
		private readonly List<string> authorList = new List<string>();

		public static void Read(string commentPartPath, ReadContext packageContext, ExcelWorksheet worksheet, VmlShapeCollection commentShapes)
		{
			new BinaryCommentReader(commentPartPath, packageContext, worksheet, commentShapes).ReadPart();
		}

		private BinaryCommentReader(string partPath, ReadContext packageContext, ExcelWorksheet worksheet, VmlShapeCollection commentShapes)
			: base(partPath, packageContext)
		{
			this.worksheet = worksheet;
			this.commentShapes = commentShapes;
		}

		protected override bool IsSupported
		{
			get { return true; }
		}

		protected override PreservedPartBase PreservedPartCore
		{
			get { return null; }
		}

		protected override void AttachPreservedPart()
		{

		}

		protected override void ReadRecords(RecordEnumerator records)
		{
			foreach (var record in records)
			{
				switch (record)
				{
					case BrtBeginCommentAuthors _:
						ReadAuthors(records);
						break;
					case BrtBeginCommentList _:
						ReadCommentList(records);
						break;
				}
			}
		}

		private void ReadAuthors(RecordEnumerator records)
		{
			foreach (var record in records)
			{
				switch (record)
				{
					case BrtCommentAuthor brtCommentAuthor:
						authorList.Add(brtCommentAuthor.Author);
						break;
					case BrtEndCommentAuthors _:
						return;
				}
			}
		}

		private void ReadCommentList(RecordEnumerator records)
		{
			foreach (var record in records)
			{
				switch (record)
				{
					case BrtBeginComment brtBeginComment:
						ReadComment(records, brtBeginComment);
						break;
					case BrtEndCommentList _:
						return;
					case BrtACBegin _:
						// Skips every record up to the matching end record.
						records.IgnoreUntil(BrtACEnd.RecordType);
						break;
				}
			}
		}

		private void ReadComment(RecordEnumerator records, BrtBeginComment brtBeginComment)
		{
			// The comment is reached through the cell at the top-left corner of the record's cell
			// range.
			var comment = worksheet.Cells[brtBeginComment.Cell.RowFirst, brtBeginComment.Cell.ColumnFirst].Comment;
			comment.Author = authorList[brtBeginComment.AuthorIndex];

			// A break inside the switch only leaves the switch, so this flag is what ends the loop
			// after BrtEndComment.
			var isRecordEnd = false;
			foreach (var record in records)
			{
				switch (record)
				{
					case BrtCommentText brtCommentText:
						comment.TextInternal = ReadCommentText(brtCommentText);
						break;
					case BrtEndComment _:
						isRecordEnd = true;
						break;
				}
				if (isRecordEnd)
					break;
			}

			// The shape is looked up by the cell's packed position. When one exists, it supplies
			// visibility and the anchor's top-left and bottom-right cells.
			var vmlShape = commentShapes[CellRange.RowColumnToPosition(brtBeginComment.Cell.RowFirst, brtBeginComment.Cell.ColumnFirst)];
			if (vmlShape != null)
			{
				comment.IsVisible = vmlShape.IsVisible;
				comment.TopLeftCell = vmlShape.Position.From;
				comment.BottomRightCell = vmlShape.Position.To;
			}
		}

		private object ReadCommentText(BrtCommentText brtCommentText)
		{
			return BinarySharedStringsReader.ReadRichTextString(brtCommentText.RichStr, PackageContext, worksheet.Parent);
		}
	}
}
