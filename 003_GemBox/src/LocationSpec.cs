/// <summary>
/// Mutable area description in one of three shapes, chosen by the constructor: content-backed, a
/// rectangle, or a row-based form. ToString checks isContent first, then isRange, and otherwise
/// falls back to the row form. The third constructor leaves isRange at its default of false, which
/// is what selects that fallback.
/// </summary>
internal sealed class LocationSpec
{
	public AreaContent content;

	public bool isContent;

	public bool isRange;

	public int index;

	public int left;

	public int top;

	public int width;

	public int height;

	public int row;

	public int firstRow;

	public int span;

	public LocationSpec(int index, AreaContent content)
	{
		isContent = true;
		isRange = false;
		this.index = index;
		this.content = content;
	}

	public LocationSpec(int index, int left, int top, int width, int height)
	{
		isContent = false;
		this.index = index;
		this.left = left;
		this.top = top;
		this.width = width;
		this.height = height;
		isRange = true;
	}

	public LocationSpec(int index, int row, int firstRow, int span)
	{
		isContent = false;
		this.index = index;
		this.row = row;
		this.firstRow = firstRow;
		this.span = span;
	}

	public override string ToString()
	{
		if (isContent)
		{
			return "AREA " + content;
		}
		if (isRange)
		{
			return "AREA pos: " + index + "; row: " + left + "-" + top + "; col: " + width + "-" + height;
		}
		return "AREA3d pos: " + index + "; ext: " + row + "; row: " + firstRow + "; col: " + span;
	}
}
