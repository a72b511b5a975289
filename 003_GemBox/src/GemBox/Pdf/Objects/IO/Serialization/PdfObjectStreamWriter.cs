/*
 * Writes indirect object values into an object stream's body without obj or endobj wrapping.
 * Streams cannot be stored there, so WriteStream throws.
 */
using System;
using System.IO;

namespace GemBox.Pdf.Objects.IO.Serialization
{
    internal sealed class PdfObjectStreamWriter : PdfObjectStoreWriter
    {
        internal PdfObjectStreamWriter(Stream stream, PdfWriterSettings settings)
            : base(new GemBox.IO.SeekableByteStreamWriter(stream, true), settings) { }

        protected override void WriteStream(PdfStream value)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns the offset where the value begins, which is the offset the object stream's index
        /// records for it.
        /// </summary>
        internal long WriteIndirectObject(PdfIndirectObject obj)
        {
            WriteEndOfLineIfNeeded();

            long position = Position;

            OnContainerObjectWriting(obj);

            WriteIndirectObjectValue(obj);

            return position;
        }
    }
}
