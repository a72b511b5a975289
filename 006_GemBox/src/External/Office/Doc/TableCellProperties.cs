namespace External.Office.Doc;

using Global;

/// <summary>
/// TCGrf type
/// </summary>
internal struct TableCellProperties
{
	/// <summary>
	/// Will be set to 1 if this cell is part of a horizontal merge. (MergeFirst and MergeLast
	/// act differently depending on whether they are in a vertical merge or not.) 
	/// </summary>
	public byte horzMerge;

	/// <summary>
	/// See section 2.9.331
	/// </summary>
	public TextFlow textFlow;

	/// <summary>
	/// Vertical merge flag. See section 2.9.303
	/// </summary>
	public VerticalMergeFlag vertMerge;

	/// <summary>
	/// Vertical alignment
	/// </summary>
	public VerticalAlign vertAlign;

	/// <summary>
	/// Storage of grpprl is padded so that ftsWidth begins at word boundary
	/// Width type
	/// </summary>
	public CellWidthType ftsWidth;

	/// <summary>
	/// Fit text on a cell tcFitText flag
	/// </summary>
	public bool fFitText;

	/// <summary>
	/// No wrapping for a cell or an entire table tcNoWrap flag
	/// </summary>
	public bool fNoWrap;

	/// <summary>
	/// Follow user setting in hiding endnote markers in a cell tcHideMark flag
	/// </summary>
	public bool fHideMark;

	/// <summary>
	/// Width
	/// </summary>
	public short wWidth;

	/// <summary>
	/// Table cell borders - top border
	/// </summary>
	public BorderCode brcTop;

	/// <summary>
	/// Left border
	/// </summary>
	public BorderCode brcLeft;

	/// <summary>
	/// Bottom border
	/// </summary>
	public BorderCode brcBottom;

	/// <summary>
	/// Right border
	/// </summary>
	public BorderCode brcRight;

}
