/*
 * Holds PDF permission bit flags; HighResolutionPrinting (6) includes Printing's bit 2, and All
 * totals 254.
 */
using System;

namespace GemBox.Spreadsheet
{
	[Flags]
	public enum PdfPermissions
	{
		None = 0,
		Printing = 2,
		HighResolutionPrinting = 6,
		ChangingTheDocument = 8,
		ContentCopying = 16,
		ContentAccessibilityEnabled = 32,
		DocumentAssembly = 64,
		ModifyAnnotations = 128,
		All = 254,
	}
}
