/// <summary>
/// Values are powers of two, so marks can be OR-ed, for example Underline | Overline = 5.
/// </summary>
internal enum FillMode4
{
	/// <summary>Text in the string should not be enhanced. That is, text should be displayed exactly as it is; no underline or strikeout.</summary>
	None = 0,
	/// <summary>Specifies that a line should be drawn below each non-space character.</summary>
	Underline = 1,
	/// <summary>Specifies that a line should be drawn through the middle of each non-space character.</summary>
	Strikeout = 2,
	/// <summary>Specifies that a line should be drawn above each non-space character.</summary>
	Overline = 4
}
