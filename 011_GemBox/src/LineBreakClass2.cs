/// <summary>
/// Lists the Unicode line-breaking classes of UAX #14 under their short names, and each LineBreak
/// attribute carries the long property value alias. The numbers do not follow declaration order:
/// the 49 members take each value from 0 to 48 exactly once, so a value can index a 49-slot array.
/// OP is 0, which makes default(LineBreakClass2) OP rather than XX, which is 48.
/// ITokenMatcher.TryMatch reports one of these classes for a match.
/// </summary>
internal enum LineBreakClass2
{
	[LineBreak("Mandatory_Break")]
	BK = 34,
	[LineBreak("Carriage_Return")]
	CR = 36,
	[LineBreak("Line_Feed")]
	LF = 37,
	[LineBreak("Combining_Mark")]
	CM = 21,
	[LineBreak("Next_Line")]
	NL = 38,
	[LineBreak("Surrogate")]
	SG = 40,
	[LineBreak("Word_Joiner")]
	WJ = 22,
	[LineBreak("ZWSpace")]
	ZW = 20,
	[LineBreak("Glue")]
	GL = 4,
	[LineBreak("Space")]
	SP = 41,
	[LineBreak("ZWJ")]
	ZWJ = 31,
	[LineBreak("Break_Both")]
	B2 = 19,
	[LineBreak("Break_After")]
	BA = 17,
	[LineBreak("Break_Before")]
	BB = 18,
	[LineBreak("Hyphen")]
	HY = 16,
	[LineBreak("Unambiguous_Hyphen")]
	HH = 47,
	[LineBreak("Contingent_Break")]
	CB = 32,
	[LineBreak("Close_Punctuation")]
	CL = 1,
	[LineBreak("Close_Parenthesis")]
	CP = 2,
	[LineBreak("Exclamation")]
	EX = 6,
	[LineBreak("Inseparable")]
	IN = 15,
	[LineBreak("Nonstarter")]
	NS = 5,
	[LineBreak("Open_Punctuation")]
	OP = 0,
	[LineBreak("Quotation")]
	QU = 3,
	[LineBreak("Infix_Numeric")]
	IS = 8,
	[LineBreak("Numeric")]
	NU = 11,
	[LineBreak("Postfix_Numeric")]
	PO = 10,
	[LineBreak("Prefix_Numeric")]
	PR = 9,
	[LineBreak("Break_Symbols")]
	SY = 7,
	[LineBreak("Ambiguous")]
	AI = 33,
	[LineBreak("Aksara")]
	AK = 42,
	[LineBreak("Alphabetic")]
	AL = 12,
	[LineBreak("Aksara_Prebase")]
	AP = 43,
	[LineBreak("Aksara_Start")]
	AS = 44,
	[LineBreak("Conditional_Japanese_Starter")]
	CJ = 35,
	[LineBreak("E_Base")]
	EB = 29,
	[LineBreak("E_Modifier")]
	EM = 30,
	[LineBreak("H2")]
	H2 = 23,
	[LineBreak("H3")]
	H3 = 24,
	[LineBreak("Hebrew_Letter")]
	HL = 13,
	[LineBreak("Ideographic")]
	ID = 14,
	[LineBreak("JL")]
	JL = 25,
	[LineBreak("JV")]
	JV = 26,
	[LineBreak("JT")]
	JT = 27,
	[LineBreak("Regional_Indicator")]
	RI = 28,
	[LineBreak("Complex_Context")]
	SA = 39,
	[LineBreak("Virama_Final")]
	VF = 45,
	[LineBreak("Virama")]
	VI = 46,
	[LineBreak("Unknown")]
	XX = 48,
}
