/*
 * What a viewer shows on opening: nothing extra, outlines, thumbnails, full screen, layers, or
 * attachments.
 */
using System.Reflection;

namespace GemBox.Pdf;

[Obfuscation(
    Exclude = false,
    ApplyToMembers = true,
    StripAfterObfuscation = false,
    Feature = "rename")]
internal enum PdfPageMode
{
    UseNone,
    UseOutlines,
    UseThumbs,
    FullScreen,
    UseOC,
    UseAttachments
}
