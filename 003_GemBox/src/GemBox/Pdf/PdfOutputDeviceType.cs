/*
 * The device content is prepared for, screen or printer; for example, it selects which clip
 * GetClip returns.
 */
namespace GemBox.Pdf;

internal enum PdfOutputDeviceType
{
    Screen,
    Printer
}
