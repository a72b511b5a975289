/*
 * Exposes a settable PDF dictionary, and whether a stream dictionary should be created.
 */
using GemBox.Pdf.Objects;
using GemBox.Pdf.Objects.IO.Serialization;

namespace GemBox.Pdf;

internal interface IPdfDictionaryProvider
{
    PdfDictionary Dictionary { get; set; }

    bool CreateStreamDictionary { get; }
}
