/// <summary>The way to determine how close the rows can be positioned above or below one another.</summary>
internal enum LineSpacingRule
{
	/// <summary>Line spacing can be greater, but not less than the specified value.</summary>
	AtLeast,
	/// <summary>Line spacing is automatically determined by the size(s) of the characters being used.</summary>
	Auto,
	/// <summary>Line spacing will be fixed to exactly the specified value and never automatically adjusted.</summary>
	Exactly
}
