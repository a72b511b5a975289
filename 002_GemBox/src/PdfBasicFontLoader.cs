/*
 * Converts between a font dictionary and a PdfBasicFont for the catalog's font entry, and checks
 * candidate objects first. Validate returns null when an object is acceptable. Otherwise it
 * returns a message built from the source hash, the entry's PDF name and the expected and actual
 * values.
 */
using System;
using GemBox.Pdf.Content.Text;
using GemBox.Pdf.Objects;

internal sealed class PdfBasicFontLoader : ObjectLoaderBase<PdfBasicFont>
{
    internal PdfBasicFontLoader(PdfCatalog catalog)
        : base(catalog, PdfCatalog.FontEntry)
    {
    }

    protected override PdfEntryDescriptor GetEntryDescriptor()
    {
        return PdfCatalog.FontEntry;
    }

    protected override string GetLookupName(PdfBasicFont basicValue)
    {
        // Returns the same resolved string for every value, and the argument is not read.
        return ResourceStrings.ResolveString(1898417161);
    }

    // PDF Object to Basic Value
    private protected override PdfBasicFont FromObject(PdfBasicObject basicObject)
    {
        // The explicit cast throws InvalidCastException for an object that is not a dictionary;
        // Validate reports that case as a message.
        return PdfBasicFont.FromDictionary((PdfDictionary)basicObject);
    }

    // Basic Value to PDF Object
    private protected override PdfBasicObject ToObject(PdfBasicFont basicValue)
    {
        return basicValue.GetDictionary();
    }

    // Validation
    protected override string? Validate(PdfBasicObject basicObject, int sourceHash)
    {
        // Checks run in order and the first failing one produces the message, so a non-dictionary
        // never reaches the dictionary cast below.
        if (basicObject.ObjectType != PdfBasicObjectType.Dictionary)
            return ContentFormatter.FormatQuad(sourceHash, GetEntryDescriptor().GetPdfName(), PdfObjectExtensions3.GetTypeName(basicObject.ObjectType), PdfObjectExtensions3.GetTypeName(PdfBasicObjectType.Dictionary));

        var dictionaryBasicObject = (PdfDictionary)basicObject;

        var typeObject = PdfObjectExtensions.TryGetFlagValue(dictionaryBasicObject, true, false, PdfObjectType.Font);
        if (typeObject != PdfObjectType.Font)
            return ContentFormatter.FormatTriple3(sourceHash, GetEntryDescriptor().GetPdfName(), PdfObjectType.Font);

        var subTypeObject = PdfObjectExtensions.TryGetOptionalFlagValue(dictionaryBasicObject, true, false, false, PdfBasicFont.SupportedSubtypes);
        // A missing subtype fails, and Type0 also fails whatever the supported list holds.
        if (subTypeObject == null || subTypeObject == PdfObjectType.Type0)
            return ContentFormatter.FormatSequence(sourceHash, GetEntryDescriptor().GetPdfName(), ResourceStrings.ResolveString(1898373461), PdfBasicFont.SupportedSubtypes);

        return null;
    }
}
