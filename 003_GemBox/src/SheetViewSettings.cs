/// <summary>
/// Mutable holder of sheet view values: a source property bag, row and column offsets and counts, a
/// start and end row, seven optional show flags and an optional level. The getters and setters read
/// and write fields directly without checks. Callers are responsible for ranges and for keeping
/// start and end rows, offsets and counts consistent. For the nullable flags and the level, null
/// means unset, which is different from an explicit true, false or number. IsEnabled returns false
/// here and is virtual, so subclasses decide whether the settings apply.
/// </summary>
internal class SheetViewSettings
{
	private PropertyBag source;
	private int rowOffset;
	private int columnOffset;
	private int rowCount;
	private int columnCount;
	private int startRow;
	private int endRow;
	private bool? showFirstFlag;
	private bool? showSecondFlag;
	private bool? showThirdFlag;
	private bool? showFourthFlag;
	private bool? showFifthFlag;
	private bool? showSixthFlag;
	private int? level;
	private bool? showSeventhFlag;

	public SheetViewSettings()
	{
	}

	public PropertyBag GetSource() => source;

	public void SetSource(PropertyBag value) => source = value;

	public int GetRowOffset() => rowOffset;

	public void SetRowOffset(int value) => rowOffset = value;

	public int GetColumnOffset() => columnOffset;

	public void SetColumnOffset(int value) => columnOffset = value;

	public int GetRowCount() => rowCount;

	public void SetRowCount(int value) => rowCount = value;

	public int GetColumnCount() => columnCount;

	public void SetColumnCount(int value) => columnCount = value;

	public int GetStartRow() => startRow;

	public void SetStartRow(int value) => startRow = value;

	public int GetEndRow() => endRow;

	public void SetEndRow(int value) => endRow = value;

	public bool? GetShowFirstFlag() => showFirstFlag;

	public void SetShowFirstFlag(bool? value) => showFirstFlag = value;

	public bool? GetShowSecondFlag() => showSecondFlag;

	public void SetShowSecondFlag(bool? value) => showSecondFlag = value;

	public bool? GetShowThirdFlag() => showThirdFlag;

	public void SetShowThirdFlag(bool? value) => showThirdFlag = value;

	public bool? GetShowFourthFlag() => showFourthFlag;

	public void SetShowFourthFlag(bool? value) => showFourthFlag = value;

	public bool? GetShowFifthFlag() => showFifthFlag;

	public void SetShowFifthFlag(bool? value) => showFifthFlag = value;

	public bool? GetShowSixthFlag() => showSixthFlag;

	public void SetShowSixthFlag(bool? value) => showSixthFlag = value;

	public int? GetLevel() => level;

	public void SetLevel(int? value) => level = value;

	public bool? GetShowSeventhFlag() => showSeventhFlag;

	public void SetShowSeventhFlag(bool? value) => showSeventhFlag = value;

	public virtual bool IsEnabled() => false;
}
