namespace GemBox.Presentation;

/// <summary>
/// Backed by byte, so each class fits in one byte, and the defined values run 0 through 22 without
/// gaps. Member names drop the underscores that the BidiNameAttribute strings keep. Those strings
/// are the Unicode Bidi_Class long names, so text in the Unicode spelling must be matched through
/// the attribute; Enum.Parse would not find it. The explicit formatting classes sit together at 14
/// through 22: embeddings and overrides at 14 to 17, the directional pop at 18, and isolates at 19
/// to 22.
/// </summary>
internal enum BidiClass : byte
{
    /// <summary>
    /// Left_To_Right.
    /// </summary>
    [BidiNameAttribute("Left_To_Right")]
    LeftToRight = 0,

    /// <summary>
    /// Right_To_Left.
    /// </summary>
    [BidiNameAttribute("Right_To_Left")]
    RightToLeft = 1,

    /// <summary>
    /// Arabic_Letter.
    /// </summary>
    [BidiNameAttribute("Arabic_Letter")]
    ArabicLetter = 2,

    /// <summary>
    /// European_Number.
    /// </summary>
    [BidiNameAttribute("European_Number")]
    EuropeanNumber = 3,

    /// <summary>
    /// European_Separator.
    /// </summary>
    [BidiNameAttribute("European_Separator")]
    EuropeanSeparator = 4,

    /// <summary>
    /// European_Terminator.
    /// </summary>
    [BidiNameAttribute("European_Terminator")]
    EuropeanTerminator = 5,

    /// <summary>
    /// Arabic_Number.
    /// </summary>
    [BidiNameAttribute("Arabic_Number")]
    ArabicNumber = 6,

    /// <summary>
    /// Common_Separator.
    /// </summary>
    [BidiNameAttribute("Common_Separator")]
    CommonSeparator = 7,

    /// <summary>
    /// Nonspacing_Mark.
    /// </summary>
    [BidiNameAttribute("Nonspacing_Mark")]
    NonspacingMark = 8,

    /// <summary>
    /// Boundary_Neutral.
    /// </summary>
    [BidiNameAttribute("Boundary_Neutral")]
    BoundaryNeutral = 9,

    /// <summary>
    /// Paragraph_Separator.
    /// </summary>
    [BidiNameAttribute("Paragraph_Separator")]
    ParagraphSeparator = 10,

    /// <summary>
    /// Segment_Separator.
    /// </summary>
    [BidiNameAttribute("Segment_Separator")]
    SegmentSeparator = 11,

    /// <summary>
    /// White_Space.
    /// </summary>
    [BidiNameAttribute("White_Space")]
    WhiteSpace = 12,

    /// <summary>
    /// Other_Neutral.
    /// </summary>
    [BidiNameAttribute("Other_Neutral")]
    OtherNeutral = 13,

    /// <summary>
    /// Left_To_Right_Embedding.
    /// </summary>
    [BidiNameAttribute("Left_To_Right_Embedding")]
    LeftToRightEmbedding = 14,

    /// <summary>
    /// Left_To_Right_Override.
    /// </summary>
    [BidiNameAttribute("Left_To_Right_Override")]
    LeftToRightOverride = 15,

    /// <summary>
    /// Right_To_Left_Embedding.
    /// </summary>
    [BidiNameAttribute("Right_To_Left_Embedding")]
    RightToLeftEmbedding = 16,

    /// <summary>
    /// Right_To_Left_Override.
    /// </summary>
    [BidiNameAttribute("Right_To_Left_Override")]
    RightToLeftOverride = 17,

    /// <summary>
    /// Pop_Directional_Format.
    /// </summary>
    [BidiNameAttribute("Pop_Directional_Format")]
    PopDirectionalFormat = 18,

    /// <summary>
    /// Left_To_Right_Isolate.
    /// </summary>
    [BidiNameAttribute("Left_To_Right_Isolate")]
    LeftToRightIsolate = 19,

    /// <summary>
    /// Right_To_Left_Isolate.
    /// </summary>
    [BidiNameAttribute("Right_To_Left_Isolate")]
    RightToLeftIsolate = 20,

    /// <summary>
    /// First_Strong_Isolate.
    /// </summary>
    [BidiNameAttribute("First_Strong_Isolate")]
    FirstStrongIsolate = 21,

    /// <summary>
    /// Pop_Directional_Isolate.
    /// </summary>
    [BidiNameAttribute("Pop_Directional_Isolate")]
    PopDirectionalIsolate = 22
}
