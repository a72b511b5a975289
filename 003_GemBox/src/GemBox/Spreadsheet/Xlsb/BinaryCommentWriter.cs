/*
 * Writes one worksheet's comments as an XLSB comments part. The part holds a begin record, an
 * author block, a begin, text and end record for each comment, and a closing end record. Authors
 * come from the package-wide CommentAuthorList. Each comment stores its author's position in that
 * same list, so a reader can resolve authors by index. Cell positions come from
 * PackageContext.CommentsRowColumn rather than from the comment itself.
 */
using System.Collections.Generic;
using GemBox.Spreadsheet.InlineStyles;
using GemBox.Spreadsheet.OpenXml;
using GemBox.Spreadsheet.OpenXml.Preservation;
using GemBox.Spreadsheet.Xlsb.Records;
using GemBox.Spreadsheet.Xlsb.Structures;

namespace GemBox.Spreadsheet.Xlsb
{
	internal class BinaryCommentWriter : BinaryPartWriter
	{
		private readonly ExcelWorksheet worksheet;

		public static string Write(WriteContext packageContext, ExcelWorksheet worksheet)
		{
			return new BinaryCommentWriter(packageContext, worksheet).WritePart();
		}

		private BinaryCommentWriter(WriteContext packageContext, ExcelWorksheet worksheet)
			: base(packageContext)
		{
			this.worksheet = worksheet;
		}

		protected override bool HasData
		{
			// Reports no data when the sheet has no comments.
			get { return worksheet.Comments.Count > 0; }
		}

		protected override PreservedPartBase PreservedPartCore
		{
			get { return null; }
		}

		protected override string DesiredPartPath
		{
			get { return "/xl/GemComments1.bin"; }
		}

		protected override string PartContentType
		{
			get { return SpreadsheetBinaryPartTypes.Comments.ContentType; }
		}

		protected override void Write(IList<Record> records)
		{
			records.Add(new BrtBeginComments());

			WriteAuthors(records);
			WriteCommentList(records);

			records.Add(new BrtEndComments());
		}

		private void WriteAuthors(IList<Record> records)
		{
			records.Add(new BrtBeginCommentAuthors());

			foreach (var author in PackageContext.CommentAuthorList)
			{
				records.Add(new BrtCommentAuthor { Author = author });
			}

			records.Add(new BrtEndCommentAuthors());
		}

		private void WriteCommentList(IList<Record> records)
		{
			records.Add(new BrtBeginCommentList());

			foreach (var comment in worksheet.Comments)
			{
				WriteComment(records, comment);
			}

			records.Add(new BrtEndCommentList());
		}

		private void WriteComment(IList<Record> records, ExcelComment comment)
		{
			int row, column;
			// The packed position is split into row and column, which then form a single-cell
			// range.
			CellRange.PositionToRowColumn(PackageContext.CommentsRowColumn[comment], out row, out column);

			records.Add(new BrtBeginComment
			{
				AuthorIndex = PackageContext.CommentAuthorList.IndexOf(comment.Author),
				Cell = new RfxRange { RowFirst = row, RowLast = row, ColumnFirst = column, ColumnLast = column }
			});

			WriteCommentText(records, comment);

			records.Add(new BrtEndComment());
		}

		private void WriteCommentText(IList<Record> records, ExcelComment comment)
		{
			// Rich text is written as it is; plain text is first wrapped in a new RichTextString
			// for the workbook.
			var richTextString = comment.TextInternal as RichTextString ?? new RichTextString(worksheet.Parent, comment.Text);
			var richStr = new RichStr();
			BinarySharedStringsWriter.WriteFormattedString(richStr, richTextString, PackageContext);

			records.Add(new BrtCommentText
			{
				RichStr = richStr,
			});
		}
	}
}
