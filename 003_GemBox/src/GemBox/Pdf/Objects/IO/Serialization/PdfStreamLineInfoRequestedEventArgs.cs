/*
 * Event data whose handler may supply LineInfo; it starts as null.
 */
namespace GemBox.Pdf.Objects.IO.Serialization;

internal sealed class PdfStreamLineInfoRequestedEventArgs : EventArgs
{
    public PdfStreamLineInfo? LineInfo { get; set; }
}
