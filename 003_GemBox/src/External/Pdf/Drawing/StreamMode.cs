/*
 * Records whether a PDF content stream is in graphic or text mode.
 */
namespace External.Pdf.Drawing
{
    internal enum StreamMode
    {
        Graphic,
        Text
    }
}
