/*
 * Reads single indirect objects from an object stream's data, where each value sits at a known
 * offset without obj and endobj. Streams cannot appear inside an object stream, so ReadStream
 * throws.
 */
using System;
using System.IO;
using GemBox.IO;

namespace GemBox.Pdf.Objects.IO.Serialization
{
    internal sealed class PdfObjectStreamReader : PdfObjectStoreReader
    {
        internal PdfObjectStreamReader(Stream stream, PdfReaderSettings settings)
            : base(new SeekableByteStreamReader(stream, true), settings) { }

        protected override PdfStream ReadStream(PdfDictionary dictionary)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Both resetters restore the object context and the read position on exit, even when
        /// parsing throws.
        /// </summary>
        internal void ReadIndirectObject(long position, PdfIndirectObject obj)
        {
            using (SetObjectContext(obj))
            using (SetPosition(position))
            {
                obj.SetInitialValue(ReadIndirectObjectValue(obj, false));

                OnContainerObjectRead(obj);
            }
        }
    }
}
