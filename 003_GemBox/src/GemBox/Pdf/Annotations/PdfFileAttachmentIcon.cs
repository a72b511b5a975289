/*
 * File attachment icons. Attachment maps to the PDF name PushPin, Unknown maps to null, and Graph,
 * Paperclip and Tag carry no attribute.
 */
using System.Reflection;

namespace GemBox.Pdf.Annotations;

[Obfuscation(
    Exclude = false,
    ApplyToMembers = true,
    StripAfterObfuscation = false,
    Feature = "rename")]
internal enum PdfFileAttachmentIcon
{
    [PdfEnumName(null)]
    Unknown,

    Graph,

    Paperclip,

    [PdfEnumName("PushPin")]
    Attachment,

    Tag
}
