/*
 * Holds a column's width, with -1 meaning unset so that GetWidth falls back to the worksheet's
 * DefaultColumnWidth.
 */
namespace GemBox.Spreadsheet;

internal sealed class ExcelColumnData : ExcelColumnRowBaseData
{
	#region Fields

	private int width = -1;

	#endregion

	#region Constructors

	internal ExcelColumnData()
	{
	}

	internal ExcelColumnData(ExcelWorksheet parent, ExcelColumnData source) : base(parent, source)
	{
		this.width = source.width;
	}

	#endregion

	#region Properties

	internal bool IsWidthDefault => this.width == -1;
		
	#endregion

	#region Methods

	public int GetWidth(ExcelWorksheet parent)
	{
		if (this.width != -1)
			return this.width;

		return parent.DefaultColumnWidth;
	}
		
	/// <summary>
	/// Passing -1 returns the column to the default width, which makes IsWidthDefault true.
	/// </summary>
	public void SetWidth(int value)
	{
		this.width = value;
	}
		
	#endregion
}
