/*
 * Models a free-text PDF annotation stored in a dictionary. The static constructor defines its
 * four keys and registers a factory so that dictionaries can be wrapped as this type. The text
 * lives in the annotation contents. Changing the text, or editing the callout list, invalidates a
 * lazily created appearance editor that also serves as the renderer. CopyFrom takes the text, text
 * entry, callout array, padding and name from another annotation. It clones the callout array when
 * both share a document and imports it when they do not.
 */
using System;

internal sealed partial class FreeTextAnnotation : MarkupAnnotation
{
    static FreeTextAnnotation()
    {
        textKey = new PdfDictionaryKey(StringLookup.Get(-1326390831), PdfObjectTypeMask.String, 404, ExtentSize.PDF_1_5, ResolutionMode.Optional, default(ResolutionMode?));
        calloutKey = new PdfDictionaryKey(StringLookup.Get(-1326390842), PdfObjectTypeMask.Array, 404, ExtentSize.PDF_1_6, ResolutionMode.Optional, default(ResolutionMode?));
        nameKey = new PdfDictionaryKey(StringLookup.Get(-1326390833), PdfObjectTypeMask.Name, 405, ExtentSize.PDF_1_6, ResolutionMode.Optional, default(ResolutionMode?));
        colorsKey = new PdfDictionaryKey(StringLookup.Get(-1326390897), PdfObjectTypeMask.Array, 405, ExtentSize.PDF_1_6, ResolutionMode.Optional, default(ResolutionMode?));
        // Registration runs once, when the type is first used, which lets other code create
        // instances from dictionaries.
        IContentSource2.Register(ObjectFactory.Create<FreeTextAnnotation>(dictionary => new FreeTextAnnotation(dictionary)));
    }

    private FreeTextAnnotation(PdfDictionary dictionary)
        : base(dictionary)
    {
    }

    internal static FreeTextAnnotation Create(RectangleBase bounds)
    {
        // Starts from an empty dictionary, then Initialize sets the subtype and bounds.
        FreeTextAnnotation annotation = new FreeTextAnnotation(PdfDictionary.Create());
        annotation.Initialize(bounds);
        return annotation;
    }

    private protected override void Initialize(RectangleBase bounds)
    {
        SetSubtype(AnnotationType.FreeText);
        SetBounds(bounds);
    }

    public override AnnotationType GetAnnotationType()
    {
        return AnnotationType.FreeText;
    }

    public FreeTextAppearance GetTextEditor()
    {
        // The editor is created on the first request and cached after that.
        return textEditor ?? (textEditor = new FreeTextAppearance(this));
    }

    private protected override FormFieldBase GetRenderer()
    {
        return GetTextEditor();
    }

    public string GetText()
    {
        return GetContents();
    }

    public void SetText(string text)
    {
        // Setting the same text is a no-op, so the appearance is invalidated only on a real
        // change.
        if (text != GetText())
        {
            SetContents(text);
            GetTextEditor().Invalidate();
        }
    }

    public void SetTextFromSource(TextLayoutEngine source)
    {
        // The scale is read before the text changes, because setting text and refreshing may alter
        // it. It is restored afterwards only when source is non-null.
        double? scale = source?.GetScale();
        pendingText = source;
        // Line separator characters (U+2028) become carriage returns. A null source sets null
        // text.
        SetText(pendingText?.ToString().Replace('\u2028', '\r'));
        GetTextEditor().Refresh();
        // pendingText is non-null only while the refresh above runs.
        pendingText = null;
        if (scale.HasValue)
        {
            source.SetScale(scale.GetValueOrDefault());
        }
    }

    private PdfObject GetTextObject()
    {
        return PdfHelper.GetValue(Dictionary, textKey);
    }

    private void SetTextObject(PdfObject value)
    {
        Dictionary.Set(textKey, value);
    }

    internal string GetValueText()
    {
        return GetTextObject()?.ToString();
    }

    internal void SetValueText(string text)
    {
        SetTextObject(PdfString.FromText(text));
    }

    internal PdfCollection<PathSize> GetItems()
    {
        // The callout array is fetched, or created in the dictionary, on first access. Edits made
        // through the returned collection invalidate the appearance.
        return items ?? (items = new ObservablePathArray(PdfArrayAccessor.GetOrCreate(this, calloutKey), OnItemsChanged));
    }

    private void OnItemsChanged()
    {
        GetTextEditor().Invalidate();
    }

    public TextJustification GetAlignment()
    {
        return GetJustification();
    }

    internal void SetAlignment(TextJustification alignment)
    {
        SetJustification(alignment);
    }

    private protected override bool IsValidAlignment(TextJustification alignment)
    {
        // Only Left through Right, inclusive, are accepted.
        return alignment >= TextJustification.Left && alignment <= TextJustification.Right;
    }

    public void SetRectangle(Padding padding)
    {
        SetPaddingEntry(colorsKey, padding, false);
    }

    internal PdfName GetCallout()
    {
        return (PdfName)Dictionary.Get(nameKey);
    }

    internal void SetCallout(PdfName name)
    {
        Dictionary.Set(nameKey, name);
    }

    internal override AnnotationBase CreateAnnotation(RectangleBase bounds)
    {
        return Create(bounds);
    }

    internal override void CopyFrom(AnnotationBase source)
    {
        base.CopyFrom(source);
        CopyFrom((FreeTextAnnotation)source);
    }

    private void CopyFrom(FreeTextAnnotation source)
    {
        SetText(source.GetText());
        SetTextObject(source.GetTextObject());
        PdfArray callout = (PdfArray)source.Dictionary.Get(calloutKey);
        Document2 document = Document;
        // Within the same document the array is deep-cloned; across documents it is imported into
        // this one. A missing array becomes null in both cases.
        if (ReferenceEquals(document, source.Document))
        {
            Dictionary.Set(calloutKey, callout?.Clone(true));
        }
        else
        {
            Dictionary.Set(calloutKey, callout != null ? ObjectImporter.Import(callout, document) : null);
        }
        // Each side of the source padding is clamped at zero, so -2 becomes 0 while 3 stays 3.
        SetRectangle(new Padding(
            Math.Max(source.GetRectangle().GetLeft(), 0d),
            Math.Max(source.GetRectangle().GetTop(), 0d),
            Math.Max(source.GetRectangle().GetRight(), 0d),
            Math.Max(source.GetRectangle().GetBottom(), 0d)));
        SetCallout(source.GetCallout());
    }
}
