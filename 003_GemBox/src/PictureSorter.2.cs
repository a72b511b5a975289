/// <summary>
/// Holds a comparer that orders Excel pictures by the row of their anchor cell, then by column.
/// </summary>
internal sealed class PictureSorter : ResourceHolder {

	private sealed class PictureComparer {
		public PictureComparer() { }

		public int Compare(GemBox.Spreadsheet.ExcelPicture x, GemBox.Spreadsheet.ExcelPicture y) {

			var fromCell1 = x.Position.From;
			var fromCell2 = y.Position.From;

			if (fromCell1.Row.Index > fromCell2.Row.Index)
				return 1;
			if (fromCell1.Row.Index < fromCell2.Row.Index)
				return -1;
			// Rows are equal here, so the column difference decides; e.g. columns 2 and 5 give −3.
			return fromCell1.Column.Index - fromCell2.Column.Index;
		}
	}
}
