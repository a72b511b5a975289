/// <summary>
/// ushort bit flags; Reserved spans bits 5–7 (224), MarkAttachmentTypeMask the high byte (65280).
/// </summary>
internal enum ColorMapperOptions : ushort
{
    RightToLeft = 1,
    IgnoreBaseGlyphs = 2,
    IgnoreLigatures = 4,
    IgnoreMarks = 8,
    UseMarkFilteringSet = 16,
    Reserved = 224,
    MarkAttachmentTypeMask = 65280,
}
