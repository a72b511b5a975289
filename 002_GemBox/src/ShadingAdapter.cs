/*
 * Loads PdfShading values stored under the catalog entry PdfCatalog.bemc, wrapping raw objects
 * with PdfShading.blin and unwrapping them through the shading's dictionary.
 */
using System.Runtime.CompilerServices;
using GemBox.Pdf.Content.Patterns;
using GemBox.Pdf.Objects;

sealed class ShadingAdapter : ObjectLoaderBase<PdfShading>
{
    internal ShadingAdapter(PdfCatalog a)
        : base(a, PdfCatalog.bemc) { }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    protected override PdfEntryDescriptor __n5b30801840457ccaa741f2e0() => PdfCatalog.bemc;

    /// <summary>
    /// nameof gives the parameter name, so this returns "a" for every shading.
    /// </summary>
    protected override string GetTypeName(PdfShading a) => nameof(a);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private protected override PdfShading Wrap(PdfBasicObject a) => PdfShading.blin(a);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private protected override PdfBasicObject Unwrap(PdfShading a) => a.GetDictionary().bonq();

    /// <summary>
    /// Dictionaries and streams yield null; any other object type yields a message built from index
    /// b, the entry name, the actual type and the dictionary-or-stream type.
    /// </summary>
    protected override string FormatReference(PdfBasicObject a, int b) => a.ObjectType switch
    {
        PdfBasicObjectType.Dictionary or PdfBasicObjectType.Stream =>
            null,
        _ => ContentFormatter.FormatQuad(b, __n5b30801840457ccaa741f2e0().GetPdfName(),
            PdfObjectExtensions3.GetTypeName(a.ObjectType), PdfObjectExtensions3.GetTypeName(PdfObjectType2.DictionaryOrStream)),
    };
}
