/// <summary>The type of alignment for each tab stop.</summary>
internal enum TabAlignment2
{
	/// <summary>Aligns the paragraph so that the left edge of the text line is aligned to the tab's position.</summary>
	Left,
	/// <summary>Aligns the paragraph so that the center of the text line is aligned to the tab's position.</summary>
	Center,
	/// <summary>Aligns the paragraph so that the right edge of the text line is aligned to the tab's position.</summary>
	Right,
	/// <summary>Aligns the paragraph so that the decimal point is aligned to the tab's position - the decimal separator as determined by the set regional settings.</summary>
	Decimal
}
