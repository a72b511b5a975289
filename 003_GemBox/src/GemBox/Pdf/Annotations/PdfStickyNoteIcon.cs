/*
 * Sticky note icons. Several members map to PDF names that differ from their member names, and
 * Unknown maps to null.
 */
using System.Reflection;

namespace GemBox.Pdf.Annotations;

[Obfuscation(
    Exclude = false,
    ApplyToMembers = true,
    StripAfterObfuscation = false,
    Feature = "rename")]
internal enum PdfStickyNoteIcon
{
    [PdfEnumName(null)]
    Unknown,

    /// <summary>
    /// The names cross over here: Checkmark maps to Check, while InsertTextCheckmark maps to
    /// Checkmark, so don't match icons by member name.
    /// </summary>
    [PdfEnumName("Check")]
    Checkmark,

    [PdfEnumName("Checkmark")]
    InsertTextCheckmark,

    Circle,

    Comment,

    Cross,

    CrossHairs,

    Help,

    [PdfEnumName("Insert")]
    InsertText,

    Key,

    NewParagraph,

    [PdfEnumName("Note")]
    TextNote,

    Paragraph,

    RightArrow,

    RightPointer,

    Star,

    UpArrow,

    UpLeftArrow
}
