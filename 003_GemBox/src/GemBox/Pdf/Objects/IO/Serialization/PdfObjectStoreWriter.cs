/*
 * Shared base for writers of indirect objects, whether to a file or into an object stream.
 * References are written as object number, generation and R, for example 12 0 R.
 */
using GemBox.IO;

namespace GemBox.Pdf.Objects.IO.Serialization
{
    internal abstract class PdfObjectStoreWriter : PdfWriter
    {
        internal PdfObjectStoreWriter(IByteStreamWriter streamWriter, PdfWriterSettings settings)
            : base(streamWriter, settings) { }

        protected void WriteIndirectObjectValue(PdfIndirectObject obj)
        {
            WriteObject(obj.Value);
        }

        protected sealed override void WriteIndirectObjectReference(PdfIndirectObjectIdentifier value)
        {
            WriteInt32(value.ObjectNumber);
            WriteInt32(value.GenerationNumber);
            WriteKeyword("R");
        }
    }
}
