/// <summary>Indicates the numbering format.</summary>
internal enum NumberingStyle
{
	/// <summary>No numbering.</summary>
	None,
	/// <summary>Decimal Arabic (i.e. 1, 2, 3, 4, etc.)</summary>
	DecimalArabic,
	/// <summary>Uppercase roman numbering style (i.e. I, II, III, IV, etc.)</summary>
	UppercaseRoman,
	/// <summary>Lowercase roman numbering style (i.e. i, ii, iii, iv, etc.)</summary>
	LowercaseRoman,
	/// <summary>Uppercase alphabetic numbering style (i.e. A, B, C, D, etc.)</summary>
	UppercaseLetter,
	/// <summary>Lowercase alphabetic numbering style (i.e. a, b, c, d, etc.)</summary>
	LowercaseLetter
}
