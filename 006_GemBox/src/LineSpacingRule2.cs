/// <summary>
/// Line spacing rules with explicit values; Auto is zero, so it is the default.
/// </summary>
internal enum LineSpacingRule2
{
	Auto = 0,
	AtLeast = 1,
	Exact = 2
}
