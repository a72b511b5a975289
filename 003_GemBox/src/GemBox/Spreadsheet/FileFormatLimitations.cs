// Size limits of a file format, in the shape the write options and readers use (rows and columns per sheet; picture and comment totals).
namespace GemBox.Spreadsheet
{
	internal sealed class FileFormatLimitations
	{
		public FileFormatLimitations(int rows, int columns, int totalPictureSize, int totalCellCommentHeight)
		{
			MaxRows = rows;
			MaxColumns = columns;
			TotalPictureSize = totalPictureSize;
			TotalCellCommentHeight = totalCellCommentHeight;
		}

		public int MaxRows { get; }

		public int MaxColumns { get; }

		public int TotalPictureSize { get; }

		public int TotalCellCommentHeight { get; }
	}
}
