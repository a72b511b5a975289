/*
 * The three annotation appearance states: normal, pointer rolled over, and pressed down.
 */
namespace GemBox.Pdf.Annotations;

internal enum PdfAppearanceTrigger
{
    Normal,
    Rollover,
    Down
}
