/// <summary>
/// Holds the Unicode bidirectional character classes as byte values 0 to 22, with the short codes
/// as member names and the long property names in FieldLabel attributes. Being byte-backed, each
/// value takes a single byte. L is zero, so a default or zeroed value reads as left-to-right. The
/// explicit embedding, override and isolate controls sit at 14 through 22, after the neutral and
/// separator classes.
/// </summary>
internal enum BidiClass2 : byte
{
    [FieldLabel("Left_To_Right")]
    L = 0,
    [FieldLabel("Right_To_Left")]
    R = 1,
    [FieldLabel("Arabic_Letter")]
    AL = 2,
    [FieldLabel("European_Number")]
    EN = 3,
    [FieldLabel("European_Separator")]
    ES = 4,
    [FieldLabel("European_Terminator")]
    ET = 5,
    [FieldLabel("Arabic_Number")]
    AN = 6,
    [FieldLabel("Common_Separator")]
    CS = 7,
    [FieldLabel("Nonspacing_Mark")]
    NSM = 8,
    [FieldLabel("Boundary_Neutral")]
    BN = 9,
    [FieldLabel("Paragraph_Separator")]
    B = 10,
    [FieldLabel("Segment_Separator")]
    S = 11,
    [FieldLabel("White_Space")]
    WS = 12,
    [FieldLabel("Other_Neutral")]
    ON = 13,
    [FieldLabel("Left_To_Right_Embedding")]
    LRE = 14,
    [FieldLabel("Left_To_Right_Override")]
    LRO = 15,
    [FieldLabel("Right_To_Left_Embedding")]
    RLE = 16,
    [FieldLabel("Right_To_Left_Override")]
    RLO = 17,
    [FieldLabel("Pop_Directional_Format")]
    PDF = 18,
    [FieldLabel("Left_To_Right_Isolate")]
    LRI = 19,
    [FieldLabel("Right_To_Left_Isolate")]
    RLI = 20,
    [FieldLabel("First_Strong_Isolate")]
    FSI = 21,
    [FieldLabel("Pop_Directional_Isolate")]
    PDI = 22,
}
