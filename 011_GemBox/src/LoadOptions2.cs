/// <summary>
/// Ushort bit masks: five single bits from 1 to 16, Reserved at 224 covering bits 5 to 7, and
/// MarkAttachmentTypeMask at 0xFF00 covering the high byte.
/// </summary>
internal enum LoadOptions2 : ushort
{
    RightToLeft = 1,

    IgnoreBaseGlyphs = 2,

    IgnoreLigatures = 4,

    IgnoreMarks = 8,

    UseMarkFilteringSet = 16,

    Reserved = 224,

    MarkAttachmentTypeMask = 65280,
}
