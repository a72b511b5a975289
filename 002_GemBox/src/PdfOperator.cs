/*
 * Assigns an integer code to each PDF content stream operator, covering path construction and
 * painting, text, colour, inline images and marked content. The codes are not contiguous and range
 * from 34 to 7234419. They therefore suit switch and dictionary lookups but not array indexing.
 */
using System;

internal enum PdfOperator
{
	SetLineWidth = 119,
	SetLineCap = 74,
	SetLineJoin = 106,
	SetMiterLimit = 77,
	SetDashPattern = 100,
	SetRenderingIntent = 26994,
	SetFlatness = 105,
	SetExtGState = 29543,
	SaveGraphicsState = 113,
	RestoreGraphicsState = 81,
	ConcatMatrix = 28003,
	MoveTo = 109,
	LineTo = 108,
	CurveTo = 99,
	CurveToV = 118,
	CurveToY = 121,
	ClosePath = 104,
	AppendRectangle = 25970,
	StrokePath = 83,
	CloseStrokePath = 115,
	FillPath = 102,
	/// <summary>
	/// Referencing this member gives a compiler warning with the shown message. Its value 70
	/// differs from FillPath's 102, so the two remain separate cases in a switch.
	/// </summary>
	[Obsolete("Use f instead.")]
	FillPathObsolete = 70,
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
	SetCharSpacing = 25428,
	SetWordSpacing = 30548,
	SetHorizontalScale = 31316,
	SetTextLeading = 19540,
	SetFont = 26196,
	SetTextRenderMode = 29268,
	SetTextRise = 29524,
	MoveTextPosition = 25684,
	MoveTextSetLeading = 17492,
	SetTextMatrix = 27988,
	MoveToNextLine = 10836,
	ShowText = 27220,
	MoveToNextLineShowText = 39,
	SetSpacingMoveToNextLineShowText = 34,
	ShowTextArray = 19028,
	SetGlyphWidth = 12388,
	SetGlyphWidthBBox = 12644,
	SetStrokeColorSpace = 21315,
	SetFillColorSpace = 29539,
	SetStrokeColor = 17235,
	SetStrokeColorN = 5129043,
	SetFillColor = 25459,
	SetFillColorN = 7234419,
	SetGrayStroke = 71,
	SetGrayFill = 103,
	SetRgbStroke = 18258,
	SetRgbFill = 26482,
	SetCmykStroke = 75,
	SetCmykFill = 107,
	ShadeFill = 26739,
	BeginInlineImage = 18754,
	InlineImageData = 17481,
	EndInlineImage = 18757,
	PaintXObject = 28484,
	MarkedPoint = 20557,
	MarkedPointProperties = 20548,
	BeginMarkedContent = 4410690,
	BeginMarkedContentProperties = 4408386,
	EndMarkedContent = 4410693,
	BeginCompatibility = 22594,
	EndCompatibility = 22597,
}
