/*
 * The five PDF page boundary boxes: media, crop, bleed, trim and art.
 */
using System.Reflection;

namespace GemBox.Pdf;

[Obfuscation(
    Exclude = false,
    ApplyToMembers = true,
    StripAfterObfuscation = false,
    Feature = "rename")]
internal enum PdfPageBoundaryType
{
    MediaBox,

    CropBox,

    BleedBox,

    TrimBox,

    ArtBox
}
