/// <summary>
/// Stored in a byte. The 23 members run 0 to 22 without gaps, and each label gives the long class
/// name.
/// </summary>
internal enum BidiClass2 : byte {
    [FieldLabelAttribute2("Left_To_Right")]
    L = 0,
    [FieldLabelAttribute2("Right_To_Left")]
    R = 1,
    [FieldLabelAttribute2("Arabic_Letter")]
    AL = 2,
    [FieldLabelAttribute2("European_Number")]
    EN = 3,
    [FieldLabelAttribute2("European_Separator")]
    ES = 4,
    [FieldLabelAttribute2("European_Terminator")]
    ET = 5,
    [FieldLabelAttribute2("Arabic_Number")]
    AN = 6,
    [FieldLabelAttribute2("Common_Separator")]
    CS = 7,
    [FieldLabelAttribute2("Nonspacing_Mark")]
    NSM = 8,
    [FieldLabelAttribute2("Boundary_Neutral")]
    BN = 9,
    [FieldLabelAttribute2("Paragraph_Separator")]
    B = 10,
    [FieldLabelAttribute2("Segment_Separator")]
    S = 11,
    [FieldLabelAttribute2("White_Space")]
    WS = 12,
    [FieldLabelAttribute2("Other_Neutral")]
    ON = 13,
    [FieldLabelAttribute2("Left_To_Right_Embedding")]
    LRE = 14,
    [FieldLabelAttribute2("Left_To_Right_Override")]
    LRO = 15,
    [FieldLabelAttribute2("Right_To_Left_Embedding")]
    RLE = 16,
    [FieldLabelAttribute2("Right_To_Left_Override")]
    RLO = 17,
    [FieldLabelAttribute2("Pop_Directional_Format")]
    PDF = 18,
    [FieldLabelAttribute2("Left_To_Right_Isolate")]
    LRI = 19,
    [FieldLabelAttribute2("Right_To_Left_Isolate")]
    RLI = 20,
    [FieldLabelAttribute2("First_Strong_Isolate")]
    FSI = 21,
    [FieldLabelAttribute2("Pop_Directional_Isolate")]
    PDI = 22,
}
