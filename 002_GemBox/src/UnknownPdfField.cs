/*
 * PDF form field of unknown type. A static constructor registers a dictionary-based factory that
 * creates it. Its appearance is built lazily as an UnsupportedFieldAppearance, and it creates no
 * annotation.
 */
using GemBox.Pdf;
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Forms;
using GemBox.Pdf.Objects;
using System.Runtime.CompilerServices;

internal sealed class UnknownPdfField : PdfField
{
    private PdfAppearance appearance;

    static UnknownPdfField()
    {
        PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<UnknownPdfField>(dictionary =>
        {
            return new UnknownPdfField(dictionary);
        }));
    }

    internal UnknownPdfField(PdfDictionary dictionary) : base(dictionary)
    {
    }

    public override PdfFieldType FieldType
    {
        get
        {
            return PdfFieldType.Unknown;
        }
    }

    [SpecialName]
    private protected override PdfAppearance GetAppearance()
    {
        // Created on first request and cached in the field, so later calls return the same
        // appearance.
        return appearance ?? (appearance = new UnsupportedFieldAppearance(this));
    }

    internal override PdfAnnotation CreateAnnotation(PdfRectangle bounds)
    {
        // Returns null, so no annotation is built for this field type.
        return null;
    }
}
