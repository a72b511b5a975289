/// <summary>
/// Backed by byte so each class fits in one byte. Entries are ordinal, so reordering them changes
/// any stored value.
/// </summary>
internal enum BidiCharacterType : byte
{
	/// <summary>
	/// Each gah string is the Unicode Bidi_Class long alias for that entry, so lookups by alias
	/// depend on this exact spelling.
	/// </summary>
	[gah("Left_To_Right")]
	LeftToRight,
	[gah("Right_To_Left")]
	RightToLeft,
	[gah("Arabic_Letter")]
	ArabicLetter,
	[gah("European_Number")]
	EuropeanNumber,
	[gah("European_Separator")]
	EuropeanSeparator,
	[gah("European_Terminator")]
	EuropeanTerminator,
	[gah("Arabic_Number")]
	ArabicNumber,
	[gah("Common_Separator")]
	CommonSeparator,
	[gah("Nonspacing_Mark")]
	NonspacingMark,
	[gah("Boundary_Neutral")]
	BoundaryNeutral,
	[gah("Paragraph_Separator")]
	ParagraphSeparator,
	[gah("Segment_Separator")]
	SegmentSeparator,
	[gah("White_Space")]
	WhiteSpace,
	[gah("Other_Neutral")]
	OtherNeutral,
	[gah("Left_To_Right_Embedding")]
	LeftToRightEmbedding,
	[gah("Left_To_Right_Override")]
	LeftToRightOverride,
	[gah("Right_To_Left_Embedding")]
	RightToLeftEmbedding,
	[gah("Right_To_Left_Override")]
	RightToLeftOverride,
	/// <summary>
	/// Named PDF, short for Pop_Directional_Format. It is not the file format.
	/// </summary>
	[gah("Pop_Directional_Format")]
	PDF,
	/// <summary>
	/// The isolate classes come after the embedding and override classes.
	/// </summary>
	[gah("Left_To_Right_Isolate")]
	LeftToRightIsolate,
	[gah("Right_To_Left_Isolate")]
	RightToLeftIsolate,
	[gah("First_Strong_Isolate")]
	FirstStrongIsolate,
	[gah("Pop_Directional_Isolate")]
	PopDirectionalIsolate
}
