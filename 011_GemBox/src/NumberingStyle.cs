/// <summary>
/// Numbering formats: none, decimal, upper or lower Roman, and upper or lower letters.
/// </summary>
internal enum NumberingStyle
{
	None = 0,
	DecimalArabic = 1,
	UppercaseRoman = 2,
	LowercaseRoman = 3,
	UppercaseLetter = 4,
	LowercaseLetter = 5,
}
