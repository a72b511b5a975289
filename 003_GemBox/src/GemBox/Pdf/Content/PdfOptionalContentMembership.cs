/*
 * Optional content membership wrapper sharing the back-link and cached mark properties of
 * PdfOptionalContent. Create wraps a new dictionary from PdfDictionary.Create and calls Initialize
 * to set the OCMD type, while the registered factory wraps existing dictionaries without calling
 * Initialize.
 */
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content;

sealed class PdfOptionalContentMembership : PdfOptionalContent
{
    internal static PdfOptionalContentMembership Create()
    {
        var ocmd = new PdfOptionalContentMembership(PdfDictionary.Create());
        ocmd.Initialize();

        return ocmd;
    }

    static PdfOptionalContentMembership()
    {
        PdfBasicCollection.RegisterAttachedObjectFactory(
            PdfObjectFactory.FromDictionary(dictionary => new PdfOptionalContentMembership(dictionary)));
    }

    private PdfOptionalContentMembership(PdfDictionary dictionary) : base(dictionary)
    {
    }

    internal override void Initialize()
    {
        Type = PdfObjectType.OCMD;
    }

    internal override PdfObjectType Type
    {
        get => this.GetTypeValue(true, PdfObjectType.OCMD);
        set => this.SetTypeValue(value, true, PdfObjectType.OCMD);
    }
}
