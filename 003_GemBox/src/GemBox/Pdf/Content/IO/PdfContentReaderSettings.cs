/*
 * Builds reader settings for content parsing with a fresh buffer, reusing the given string buffer
 * when one is passed.
 */
using GemBox.Binary;
using GemBox.Pdf.Objects.IO.Serialization;

namespace GemBox.Pdf.Content.IO
{
    internal sealed class PdfContentReaderSettings : PdfReaderSettings
    {
        internal PdfContentReaderSettings(ByteArrayRefBuilder? stringBuffer = null)
            : base(new ByteArrayRefBuilder(), stringBuffer ?? new ByteArrayRefBuilder(), true, true, false, true, false, null)
        {
        }
    }
}
