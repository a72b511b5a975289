/// <summary>
/// Bidirectional character types numbered 0 to 22, with strong, weak and neutral kinds first and
/// the embedding, override and isolate controls from 14 up; LeftToRight is the zero default.
/// </summary>
internal enum TokenType : int
{
    LeftToRight = 0,
    RightToLeft = 1,
    ArabicLetter = 2,
    EuropeanNumber = 3,
    EuropeanSeparator = 4,
    EuropeanTerminator = 5,
    ArabicNumber = 6,
    CommonSeparator = 7,
    NonspacingMark = 8,
    BoundaryNeutral = 9,
    ParagraphSeparator = 10,
    SegmentSeparator = 11,
    Whitespace = 12,
    OtherNeutral = 13,
    LeftToRightEmbedding = 14,
    LeftToRightOverride = 15,
    RightToLeftEmbedding = 16,
    RightToLeftOverride = 17,
    PopDirectionalFormat = 18,
    LeftToRightIsolate = 19,
    RightToLeftIsolate = 20,
    FirstStrongIsolate = 21,
    PopDirectionalIsolate = 22,
}
