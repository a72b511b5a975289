/*
 * Base for objects that import form data from a stream into an interactive form. Create picks the
 * FDF or XFDF implementation by format and throws NotSupportedException for any other format; the
 * caller then runs Apply on the result.
 */
using GemBox.Pdf.Forms;
using System;
using System.IO;
#nullable disable
internal abstract class FormDataHandler
{
  protected readonly PdfInteractiveForm Form;
  protected readonly Stream DataStream;

  public abstract void Apply();

  internal FormDataHandler(PdfInteractiveForm form, Stream stream)
  {
    this.Form = form;
    this.DataStream = stream;
  }

  internal static FormDataHandler Create(PdfInteractiveForm form, Stream stream, PdfFormDataFormat format)
  {
    switch (format)
    {
      case PdfFormDataFormat.FDF:
        return (FormDataHandler) new InteractiveFormParser(form, stream);
      case PdfFormDataFormat.XFDF:
        return (FormDataHandler) new PdfFormFiller(form, stream);
      default:
        throw new NotSupportedException();
    }
  }
}
