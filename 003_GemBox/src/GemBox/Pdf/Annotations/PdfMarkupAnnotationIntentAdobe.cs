namespace GemBox.Pdf.Annotations;

/// <summary>
/// Represents an additional type of builtin mark-up member intents,
/// that are not in the official PDF specification.
/// </summary>
internal enum PdfMarkupAnnotationIntentAdobe
{
    /// <summary>
    /// Represents <b>FreeTextTypewriter</b> mark-up annotation intent.
    /// </summary>
    [PdfEnumName("FreeTextTypewriter")]
    TextComment = 3,
}
