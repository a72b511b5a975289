/*
 * Gives callers a form field and an interactive PDF form.
 */
using GemBox.Pdf.Forms;

internal interface IFieldContainer
{
    PdfFormField GetCatalog();
    PdfInteractiveForm GetInteractiveForm();
}
