/// <summary>
/// RTF destination kinds as 64-bit values. Each basic member is one bit, and the wider members OR
/// several bits together, so one mask test covers a whole group. For example, HeaderTables = 252 is
/// FontTable through ListOverrideTable (4+8+16+32+64+128), and HeaderArea adds HeaderInformation to
/// make 254. DocumentArea = 67072768 combines ParagraphOrCharacterFormat, TableDefinitions,
/// SectionFormat and DocumentFormat. The ulong base lets bits above 31, such as Footnotes and
/// Unknown, fit.
/// </summary>
internal enum RtfDestination : ulong
{
	None = 0uL,
	NotSupported = 1uL,
	HeaderInformation = 2uL,
	FontTable = 4uL,
	FileTable = 8uL,
	ColorTable = 16uL,
	StyleSheet = 32uL,
	ListTable = 64uL,
	ListOverrideTable = 128uL,
	HeaderTables = 252uL,
	HeaderArea = 254uL,
	DocumentFormat = 256uL,
	SectionFormat = 512uL,
	HeadersAndFooters = 1024uL,
	PreservedInline = 2048uL,
	ParagraphTextFormat = 4096uL,
	ParagraphBorders = 8192uL,
	ParagraphTabs = 16384uL,
	Borders = 32768uL,
	ParagraphNumberingFormat = 65536uL,
	ParagraphNumberingFontFormat = 131072uL,
	ParagraphNumberingUnderlineStyle = 262144uL,
	ParagraphNumberingCharacterFormat = 393216uL,
	ParagraphNumbering = 458752uL,
	ParagraphLists = 524288uL,
	BulletsAndNumbering = 983040uL,
	ParagraphFormat = 1011712uL,
	TableFormat = 1048576uL,
	TablePositioning = 2097152uL,
	TableFormatOrPositioning = 3145728uL,
	TableRowFormat = 4194304uL,
	TableCellFormat = 8388608uL,
	TableDefinitions = 15728640uL,
	FontFormat = 16777216uL,
	UnderlineStyle = 33554432uL,
	CharacterFormat = 50331648uL,
	SpecialCharacter = 67108864uL,
	TextSpecialCharacter = 134217728uL,
	Pictures = 268435456uL,
	Shapes = 536870912uL,
	Fields = 1073741824uL,
	Bookmarks = 2147483648uL,
	Footnotes = 4294967296uL,
	Objects = 8589934592uL,
	Unknown = 34359738368uL,
	ParagraphOrCharacterFormat = 51343360uL,
	SectionOrParagraphFormat = 1012224uL,
	DocumentContent = 67072512uL,
	DocumentArea = 67072768uL
}
