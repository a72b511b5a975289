/// <summary>Specifies an annotation type.</summary>
internal enum PdfVersionNumber
{
	/// <summary>
	/// Unknown is 0 and has a null name.
	/// </summary>
	[FieldName(null, false)]
	Unknown,
	/// <summary>Free text annotation.</summary>
	[FieldName("FreeText", false)]
	TextBox,
	/// <summary>
	/// TextCallout and TextComment carry their own names, FreeTextCallout and FreeTextTypeWriter,
	/// distinct from FreeText.
	/// </summary>
	[FieldName("FreeTextCallout", false)]
	TextCallout,
	[FieldName("FreeTextTypeWriter", false)]
	TextComment,
	/// <summary>Line annotation.</summary>
	Line,
	/// <summary>Line annotation with an arrow at one or both ends.</summary>
	LineArrow,
	/// <summary>Line annotation for displaying measurements.</summary>
	LineDimension,
	/// <summary>Polygon annotation.</summary>
	Polygon,
	/// <summary>Polygon annotation with a cloudy border.</summary>
	PolygonCloud,
	/// <summary>Polygon annotation for displaying measurements.</summary>
	PolygonDimension,
	/// <summary>Multiple-segment line annotation.</summary>
	PolyLine,
	/// <summary>Multiple-segment line annotation for displaying measurements.</summary>
	PolyLineDimension,
	/// <summary>Underline annotation.</summary>
	Underline,
	/// <summary>Strikeout annotation.</summary>
	[FieldName("StrikeOut", false)]
	CrossOut,
	/// <summary>
	/// CrossOutTextEdit is named StrikeOutTextEdit, which pairs it with CrossOut's StrikeOut.
	/// </summary>
	[FieldName("StrikeOutTextEdit", false)]
	CrossOutTextEdit,
	/// <summary>Caret annotation.</summary>
	Caret,
	/// <summary>
	/// CaretReplace is named Replace, not Caret.
	/// </summary>
	[FieldName("Replace", false)]
	CaretReplace,
	/// <summary>Rubber stamp annotation.</summary>
	Stamp,
	/// <summary>
	/// StampSnapshot and StampImage have no FieldName attribute, like Line and Polygon.
	/// </summary>
	StampSnapshot,
	StampImage
}
