/// <summary>
/// Unicode bidirectional character classes stored in a byte; members take implicit values 0 to 22
/// in declaration order, so reordering them renumbers them.
/// </summary>
internal enum BidiCharacterType : byte
{
	/// <summary>
	/// Each UnicodeValue string is the Unicode Bidi_Class long alias for that entry, so lookups by alias
	/// depend on this exact spelling.
	/// </summary>
	[UnicodeValue("Left_To_Right")]
	LeftToRight,
	/// <summary>
	/// RightToLeft and ArabicLetter are the strong right-to-left classes, and LeftToRight is the
	/// strong left-to-right one.
	/// </summary>
	[UnicodeValue("Right_To_Left")]
	RightToLeft,
	[UnicodeValue("Arabic_Letter")]
	ArabicLetter,
	[UnicodeValue("European_Number")]
	EuropeanNumber,
	[UnicodeValue("European_Separator")]
	EuropeanSeparator,
	[UnicodeValue("European_Terminator")]
	EuropeanTerminator,
	[UnicodeValue("Arabic_Number")]
	ArabicNumber,
	[UnicodeValue("Common_Separator")]
	CommonSeparator,
	[UnicodeValue("Nonspacing_Mark")]
	NonspacingMark,
	[UnicodeValue("Boundary_Neutral")]
	BoundaryNeutral,
	[UnicodeValue("Paragraph_Separator")]
	ParagraphSeparator,
	[UnicodeValue("Segment_Separator")]
	SegmentSeparator,
	[UnicodeValue("White_Space")]
	WhiteSpace,
	[UnicodeValue("Other_Neutral")]
	OtherNeutral,
	/// <summary>
	/// The four explicit embedding and override classes are each closed by PDF, the pop directional
	/// format.
	/// </summary>
	[UnicodeValue("Left_To_Right_Embedding")]
	LeftToRightEmbedding,
	[UnicodeValue("Left_To_Right_Override")]
	LeftToRightOverride,
	[UnicodeValue("Right_To_Left_Embedding")]
	RightToLeftEmbedding,
	[UnicodeValue("Right_To_Left_Override")]
	RightToLeftOverride,
	[UnicodeValue("Pop_Directional_Format")]
	PDF,
	/// <summary>
	/// Isolate initiators, including first-strong, are closed by PopDirectionalIsolate.
	/// </summary>
	[UnicodeValue("Left_To_Right_Isolate")]
	LeftToRightIsolate,
	[UnicodeValue("Right_To_Left_Isolate")]
	RightToLeftIsolate,
	[UnicodeValue("First_Strong_Isolate")]
	FirstStrongIsolate,
	[UnicodeValue("Pop_Directional_Isolate")]
	PopDirectionalIsolate
}
