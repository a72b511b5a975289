/*
 * Handles the halftone entry of a graphics state resource under HalftoneKey. WriteItems sets the
 * resource's halftone on a content stream with the flag true. ReadObject and WriteObject go
 * through the format's object format. Equality and hashing defer to the object's own Equals and
 * GetHashCode.
 */
using System.Runtime.CompilerServices;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

internal sealed class PdfObjectComparer : ContentFormatHandler
{
    #region Constructors/Destructors

    public PdfObjectComparer()
    {
    }
    #endregion
    #region Properties

    [SpecialName]
    public PdfEntryDescriptor __n5b30801840457ccaa741f2e0() => GraphicsStateResource.HalftoneKey;

    #endregion
    #region Methods

    public void WriteItems(ContentStream stream, GraphicsStateResource resource) => GraphicsStateExtensions.SetHalftone(stream, resource.Halftone(), true);

    public PdfBasicObject? ReadObject(
        PdfContentFormat format) => format.GetObjectFormat().becg();

    public void WriteObject(
        PdfContentFormat format,
        PdfBasicObject? value) => format.GetObjectFormat().bech(value);

    public bool __n7095addb43119fdeef8bcc39(
        PdfBasicObject? first,
        PdfBasicObject? second) => first.Equals(second);

    public int GetHashCode(
        PdfBasicObject? value) => value.GetHashCode();

    #endregion
}
