/// <summary>
/// Ushort lookup bits: five single flags, Reserved covering bits 5 to 7 (224), and
/// MarkAttachmentTypeMask covering the high byte (65280).
/// </summary>
internal enum LookupFlags : ushort
{
    RightToLeft = 1,
    IgnoreBaseGlyphs = 2,
    IgnoreLigatures = 4,
    IgnoreMarks = 8,
    UseMarkFilteringSet = 16,
    Reserved = 224,
    MarkAttachmentTypeMask = 65280,
}
