/*
 * Relationships between a PDF and an associated file. Custom maps to null, and the other members
 * carry no name attribute.
 */
using System.Reflection;

namespace GemBox.Pdf;

[Obfuscation(
    Exclude = false,
    ApplyToMembers = true,
    StripAfterObfuscation = false,
    Feature = "rename")]
internal enum PdfAssociatedFileRelationshipType
{
    [PdfEnumName(null)]
    Custom,
    Source,
    Data,
    Supplement,
    EncryptedPayload,
    FormData,
    Schema,
    Unspecified
}
