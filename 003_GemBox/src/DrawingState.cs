/*
 * Holds a drawing's mutable state: content, name, lock flag, margin and position. Content is
 * either a string or TextRuns. The copy constructor clones TextRuns against the target worksheet's
 * Parent and rebuilds the position's from and to cells as new column and row objects on that
 * worksheet. Those cells keep the source's indexes and offsets.
 */
using GemBox.Spreadsheet;

internal sealed class DrawingState
{
	private bool locked;
	private ExcelDrawingPosition position;
	private ImageSize? margin;
	private object content = string.Empty;
	private string name = StringTable.GetLabel(-535546717);

	internal DrawingState()
	{
	}

	internal DrawingState(ExcelWorksheet worksheet, DrawingState source)
	{
		TextRuns runs = source.content as TextRuns;
		// A string is immutable, so it can be shared; only TextRuns gets its own copy.
		content = runs != null ? runs.Clone(worksheet.Parent) : source.content;
		name = source.name;
		locked = source.locked;
		margin = source.margin;

		if (source.position != null)
		{
			AnchorCell from = new AnchorCell(new ExcelColumn(worksheet, source.position.From.Column.Index), new ExcelRow(worksheet, source.position.From.Row.Index), source.position.From.ColumnOffset, source.position.From.RowOffset);
			AnchorCell to = new AnchorCell(new ExcelColumn(worksheet, source.position.To.Column.Index), new ExcelRow(worksheet, source.position.To.Row.Index), source.position.To.ColumnOffset, source.position.To.RowOffset);
			position = new ExcelDrawingPosition(worksheet, from, to);
		}
	}

	public string GetText()
	{
		// SetSource accepts any object, but here anything other than TextRuns is cast to string.
		// Content of another type throws InvalidCastException, while null returns null.
		TextRuns runs = content as TextRuns;
		if (runs == null)
			return (string)content;

		return runs.GetText();
	}

	public void SetText(string value)
	{
		content = value;
	}

	internal object GetSource()
	{
		return content;
	}

	internal void SetSource(object value)
	{
		content = value;
	}

	public string GetName()
	{
		return name;
	}

	public void SetName(string value)
	{
		name = value;
	}

	public bool IsLocked()
	{
		return locked;
	}

	public void SetLocked(bool value)
	{
		locked = value;
	}

	public ExcelDrawingPosition Position
	{
		get { return position; }
		set { position = value; }
	}

	public ImageSize? GetMargin()
	{
		return margin;
	}

	public void SetMargin(ImageSize? value)
	{
		margin = value;
	}
}
