/// <summary>
/// Unicode bidirectional character classes stored in one byte and numbered 0 through 22 with no
/// gaps, so default(BidiClass) is LeftToRight. Each member carries a Label string that holds the
/// long property value name from the Unicode Bidirectional Algorithm, so a member can be matched to
/// its textual name.
/// </summary>
internal enum BidiClass : byte
{
    [Label("Left_To_Right")]
    LeftToRight = 0,

    [Label("Right_To_Left")]
    RightToLeft = 1,

    [Label("Arabic_Letter")]
    ArabicLetter = 2,

    [Label("European_Number")]
    EuropeanNumber = 3,

    [Label("European_Separator")]
    EuropeanSeparator = 4,

    [Label("European_Terminator")]
    EuropeanTerminator = 5,

    [Label("Arabic_Number")]
    ArabicNumber = 6,

    [Label("Common_Separator")]
    CommonSeparator = 7,

    [Label("Nonspacing_Mark")]
    NonspacingMark = 8,

    [Label("Boundary_Neutral")]
    BoundaryNeutral = 9,

    [Label("Paragraph_Separator")]
    ParagraphSeparator = 10,

    [Label("Segment_Separator")]
    SegmentSeparator = 11,

    [Label("White_Space")]
    WhiteSpace = 12,

    [Label("Other_Neutral")]
    OtherNeutral = 13,

    [Label("Left_To_Right_Embedding")]
    LeftToRightEmbedding = 14,

    [Label("Left_To_Right_Override")]
    LeftToRightOverride = 15,

    [Label("Right_To_Left_Embedding")]
    RightToLeftEmbedding = 16,

    [Label("Right_To_Left_Override")]
    RightToLeftOverride = 17,

    /// <summary>
    /// The Label, not the identifier, carries the full name here, so any lookup by property value
    /// name must go through Label.
    /// </summary>
    [Label("Pop_Directional_Format")]
    PDF = 18,

    [Label("Left_To_Right_Isolate")]
    LeftToRightIsolate = 19,

    [Label("Right_To_Left_Isolate")]
    RightToLeftIsolate = 20,

    [Label("First_Strong_Isolate")]
    FirstStrongIsolate = 21,

    [Label("Pop_Directional_Isolate")]
    PopDirectionalIsolate = 22,
}
