/*
 * Names the operators of a PDF content stream by fixed integer codes. They cover graphics state,
 * path building and painting, clipping, text, color, shading, inline images, XObjects, marked
 * content and compatibility sections. Every member has a distinct value, so mapping a value back
 * to its name is unambiguous.
 */
using System;

internal enum ColorSpace5
{
	SetLineWidth = 119,
	SetLineCap = 74,
	SetLineJoin = 106,
	SetMiterLimit = 77,
	SetDashPattern = 100,
	SetRenderingIntent = 26994,
	SetFlatness = 105,
	SetGraphicsState = 29543,
	SaveState = 113,
	RestoreState = 81,
	ConcatMatrix = 28003,
	MoveTo = 109,
	LineTo = 108,
	CurveTo = 99,
	CurveToInitial = 118,
	CurveToFinal = 121,
	ClosePath = 104,
	AppendRectangle = 25970,
	StrokePath = 83,
	CloseAndStroke = 115,
	FillPathNonZero = 102,
	/// <summary>
	/// Obsolete only matters at compile time: naming FillPathObsolete in code raises a warning with
	/// this message, while a value met at runtime still converts to this member.
	/// </summary>
	[Obsolete("Use f instead.")]
	FillPathObsolete = 70,
	/// <summary>
	/// The EvenOdd variants of fill, fill-and-stroke and clip are members separate from their
	/// nonzero counterparts.
	/// </summary>
	FillPathEvenOdd = 10854,
	FillAndStroke = 66,
	FillAndStrokeEvenOdd = 10818,
	CloseFillAndStroke = 98,
	CloseFillAndStrokeEvenOdd = 10850,
	EndPath = 110,
	ClipNonZero = 87,
	ClipEvenOdd = 10839,
	BeginText = 21570,
	EndText = 21573,
	SetCharacterSpacing = 25428,
	SetWordSpacing = 30548,
	SetHorizontalScale = 31316,
	SetTextLeading = 19540,
	SetFont = 26196,
	SetTextRenderingMode = 29268,
	SetTextRise = 29524,
	MoveTextPosition = 25684,
	MoveTextPositionSetLeading = 17492,
	SetTextMatrix = 27988,
	MoveToNextLine = 10836,
	ShowText = 27220,
	MoveToNextLineShowText = 39,
	MoveToNextLineSetSpacingShowText = 34,
	ShowTextArray = 19028,
	SetGlyphWidth = 12388,
	SetGlyphWidthBounds = 12644,
	SetStrokeColorSpace = 21315,
	SetFillColorSpace = 29539,
	SetStrokeColor = 17235,
	SetStrokeColorExtended = 5129043,
	SetFillColor = 25459,
	SetFillColorExtended = 7234419,
	SetStrokeGray = 71,
	SetFillGray = 103,
	SetStrokeRgb = 18258,
	SetFillRgb = 26482,
	SetStrokeCmyk = 75,
	SetFillCmyk = 107,
	PaintShading = 26739,
	BeginInlineImage = 18754,
	InlineImageData = 17481,
	EndInlineImage = 18757,
	PaintXObject = 28484,
	MarkedContentPoint = 20557,
	MarkedContentPointProperties = 20548,
	BeginMarkedContent = 4410690,
	BeginMarkedContentProperties = 4408386,
	EndMarkedContent = 4410693,
	BeginCompatibility = 22594,
	EndCompatibility = 22597,
}
