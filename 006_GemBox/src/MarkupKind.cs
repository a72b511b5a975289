/// <summary>Represents inline content types.</summary>
internal enum MarkupKind
{
	CustomXml,
	SmartTag,
	StructuredDocumentTag,
	/// <summary>
	/// Ins is 3, and Del, MoveFrom and MoveTo follow as 4 to 6.
	/// </summary>
	Ins,
	Del,
	MoveFrom,
	MoveTo
}
