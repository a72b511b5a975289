/*
 * Handles the graphics-state black-generation entry, whose key GetKey returns. EnsureEntry writes
 * the resource's BlackGeneration value into the content stream only when no default value is set.
 * Reads and writes go through the format's object format, and objects compare by reference
 * identity.
 */
using System.Runtime.CompilerServices;
using GemBox.Pdf;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

internal sealed class PdfObjectHandler : ContentFormatHandler
{
    public PdfObjectHandler()
    {
    }

    [SpecialName]
    public PdfEntryDescriptor GetKey() => GraphicsStateResource.BlackGenerationKey;

    public void EnsureEntry(ContentStream stream, GraphicsStateResource resource)
    {
        if (resource.BlackGenerationDefault() == null)
        {
            try
            {
                // An invalid dictionary entry is ignored, so EnsureEntry still returns normally.
                GraphicsStateExtensions.SetBlackGeneration(stream, resource.BlackGeneration(), true);
            }
            catch (InvalidPdfDictionaryEntryException)
            {
            }
        }
    }

    public PdfBasicObject GetObject(PdfContentFormat format) => format.GetObjectFormat().GetValue();

    public void SetObject(PdfContentFormat format, PdfBasicObject value)
    {
        format.GetObjectFormat().SetValue(value);
    }

    public bool AreEqual(PdfBasicObject first, PdfBasicObject second) => ReferenceEquals(first, second);

    public int GetObjectHash(PdfBasicObject value) => value.GetHashCode();
}
