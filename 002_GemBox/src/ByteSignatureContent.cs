/*
 * Exposes a raw byte array as PDF signature content through the base constructor.
 */
using global::GemBox.Pdf.Forms;

internal sealed class ByteSignatureContent : PdfSignatureContent
{
    internal ByteSignatureContent(byte[] content) : base(content) {
    }
}
