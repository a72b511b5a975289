/*
 * Declares bit-flag enums for cell format options and font style bits, which combine with bitwise
 * OR.
 */
using System;


namespace GemBox.Spreadsheet.Xls
{
	[Flags]
	enum XFOptions1 : ushort
	{
		CellLocked = 0x0001,
		FormulaHidden = 0x0002,
		StyleXF = 0x0004,
		Prefix123 = 0x0008,
	}

	[Flags]
	enum FontOptions : ushort
	{
		Italic = 0x0002,
		Strikeout = 0x0008,
	}
}
