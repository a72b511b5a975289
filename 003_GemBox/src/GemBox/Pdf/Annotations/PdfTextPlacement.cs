/*
 * Where caption text sits relative to an icon, or whether only the text or only the icon is shown.
 */
namespace GemBox.Pdf.Annotations;

internal enum PdfTextPlacement
{
    TextOnly,

    IconOnly,

    TextBelowIcon,

    TextAboveIcon,

    TextRightOfIcon,

    TextLeftOfIcon,

    TextOverIcon
}
