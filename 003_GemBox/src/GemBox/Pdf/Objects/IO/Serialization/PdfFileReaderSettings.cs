/*
 * Carries the options for parsing a PDF file (name and string buffers, whether to use or share
 * them, lenient parsing, comment skipping and an invalid-data handler) and passes each one
 * unchanged to the base reader settings.
 */
using System;
using GemBox.Binary;

namespace GemBox.Pdf.Objects.IO.Serialization
{
    internal sealed class PdfFileReaderSettings : PdfReaderSettings
    {
        internal PdfFileReaderSettings(
            ByteArrayRefBuilder nameBuffer, ByteArrayRefBuilder stringBuffer,
            bool useNameBuffer, bool useStringBuffer, bool shareNameAndStringBuffer,
            bool isNotStrict, bool skipComments, EventHandler<InvalidPdfDataEventArgs> invalidData)
            : base(nameBuffer, stringBuffer, useNameBuffer, useStringBuffer, shareNameAndStringBuffer,
                   isNotStrict, skipComments, invalidData) { }
    }
}
