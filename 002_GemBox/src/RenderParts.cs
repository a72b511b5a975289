/// <summary>
/// Bit flags for page parts, where All is 1|2|4|8 = 15 and AllExceptDefaultBackground is 1|2|4 = 7.
/// </summary>
internal enum RenderParts : int {
	None = 0,
	RenderHeader = 1,
	RenderFooter = 2,
	RenderContent = 4,
	RenderDefaultBackground = 8,
	All = 15,
	AllExceptDefaultBackground = 7,
}
