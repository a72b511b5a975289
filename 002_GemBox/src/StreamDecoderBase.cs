/*
 * Abstract decoder that turns a PDF object stream into a readable Stream.
 */
using System.IO;
using PdfObjectStream = GemBox.Pdf.Objects.PdfStream;

internal abstract class StreamDecoderBase
{
   public abstract Stream Decode(PdfObjectStream stream);

   protected StreamDecoderBase()
   {
   }
}
