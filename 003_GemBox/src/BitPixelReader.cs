/// <summary>
/// Reads one row of its source's bit grid, one bit per call, moving left to right. Initialize must
/// run before NextBit. NextBit returns 0 outside the grid and otherwise reads bit index
/// row*width+column; for example, width 8, row 2, column 3 gives index 19.
/// </summary>
internal sealed class BitPixelReader
{
	private long _column;
	private long _row;
	private long _width;
	private long _height;
	private long _rowOffset;
	private bool _valid;
	private Formula2 _source;

	public BitPixelReader(Formula2 workbook)
	{
		_source = workbook;
		_height = workbook.ckqu();
		_width = workbook.ckqt();
	}

	public void Initialize(long column, long row)
	{
		_column = column;
		_row = row;
		_valid = true;
		if (row < 0 || row >= _height || column >= _width)
		{
			_valid = false;
		}
		_rowOffset = row * _width;
	}

	public int NextBit()
	{
		if (!_valid)
		{
			return 0;
		}
		if (_column < 0 || _column >= _width)
		{
			_column++;
			return 0;
		}
		return _source.ckqi.abcz((int)(_rowOffset + _column++)) ? 1 : 0;
	}
}
