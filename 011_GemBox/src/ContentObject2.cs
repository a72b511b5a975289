/*
 * Wraps a PDF dictionary as an abstract content object and keeps the dictionary and the wrapper
 * linked both ways. Subclasses supply the shape, size, transform and drawing. Static Load methods
 * check their arguments and hand the work to hnm.bojf. Save creates a throwaway form field, asks
 * the subclass for a shape on that field's widget, and writes the result as a form or as an image.
 * The Element2 members are routed to the protected abstract methods, so rendering code reaches
 * subclass logic only through that interface.
 */
using System;
using System.Collections.Generic;

internal abstract partial class ContentObject2 : ViewNodeBase, Element2
{
    internal abstract string GetSignature();

    [System.Runtime.CompilerServices.SpecialName]
    internal abstract override PdfObjectType2 __nff178f52de5bf3299e4ecfc2();

    [System.Runtime.CompilerServices.SpecialName]
    internal abstract override void __n6e411891fcdb6577385195c1(PdfObjectType2 value);

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly PdfObjectType2[] XObjectSubtypes = new PdfObjectType2[] { PdfObjectType2.Image, PdfObjectType2.Form, PdfObjectType2.PS };

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly VersionedName TypeKey = new VersionedName(StringTable.bvwc(-1061096206), PdfObjectType.Name, 210, PdfVersion.PDF_1_0, ReferenceFlags.Optional);

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly VersionedName NameKey = new VersionedName(StringTable.bvwc(-1060955568), PdfObjectType.Name, 216, PdfVersion.PDF_1_0, ReferenceFlags.Optional);

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly VersionedName CatalogKey = new VersionedName(StringTable.bvwc(-1060961660), PdfObjectType.Dictionary, 216, PdfVersion.PDF_1_5, ReferenceFlags.Optional);

    /// <summary>
    /// Stores the dictionary and sets its cfcv back-reference to this object, so code that holds
    /// only the dictionary can reach its wrapper.
    /// </summary>
    private protected ContentObject2(PdfDictionary dictionary)
    {
        baeb = dictionary;
        baeb.cfcv = this;
    }

    /// <summary>
    /// Sealed so that every subclass reports the wrapped dictionary as its source.
    /// </summary>
    internal sealed override ObjectSource Source
    {
        get
        {
            return baeb;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal sealed override PdfDictionary __n134d211ec1f5141df25a11ca()
    {
        return baeb;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal sealed override ColorValue __nc30d0bbbe37c29c78a277877()
    {
        return base.__nc30d0bbbe37c29c78a277877();
    }

    /// <summary>
    /// The base stores the value first. If the stored value's aafl() is non-null, null is then
    /// passed to SetName for the NameKey entry.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal sealed override void SetCachedValue(ColorValue value)
    {
        base.SetCachedValue(value);
        if (__nc30d0bbbe37c29c78a277877().aafl() != null)
            SetName(null);
    }

    /// <summary>
    /// Both arguments must be non-null. With settings, the instance bojf gets the path, no stream,
    /// no Uri and true. Without settings, the static hnm.bojf gets the path and a null stream.
    /// </summary>
    public static ContentObject2 Load(PdfDocument presentation, string filePath, hnm settings)
    {
        Guard2.NotNull(presentation, StringTable.bvwc(-1060851075));
        Guard2.NotNull(filePath, StringTable.bvwc(-1060724560));
        if (settings != null)
            return settings.bojf(presentation, filePath, (System.IO.Stream)null, (Uri)null, true);
        return hnm.bojf(presentation, filePath, (System.IO.Stream)null);
    }

    /// <summary>
    /// Mirrors the file-path overload, but passes the stream with a null path, and passes false
    /// where that overload passes true.
    /// </summary>
    public static ContentObject2 Load(PdfDocument presentation, System.IO.Stream stream, hnm settings)
    {
        Guard2.NotNull(presentation, StringTable.bvwc(-1060851075));
        Guard2.NotNull(stream, StringTable.bvwc(-1060723926));
        if (settings != null)
            return settings.bojf(presentation, (string)null, stream, (Uri)null, false);
        return hnm.bojf(presentation, (string)null, stream);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal sealed override PdfObjectType2 __nc2332cb2064c9f75aca5a972()
    {
        return PdfObjectHelper.aolx((ObjectBase)this, false, PdfObjectType2.XObject);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal sealed override void __nebd0481ff33d2f881f54ad8e(PdfObjectType2 value)
    {
        PdfObjectHelper.aolz((ObjectBase)this, value, false, PdfObjectType2.XObject);
    }

    private void SetName(BinarySequence value)
    {
        baeb.bikz(NameKey, value);
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal dim Catalog
    {
        get
        {
            // The as-cast turns a missing entry, or one that is not a dictionary, into null before
            // dim.amoc sees it.
            return dim.amoc(baeb.biky(CatalogKey) as PdfDictionary);
        }
    }

    /// <summary>
    /// Created on first call and reused afterwards, so every caller shares one ewe bound to this
    /// object.
    /// </summary>
    public ewe GetCache()
    {
        return cache ?? (cache = new ewe((ObjectBase)this));
    }

    private protected abstract ShapeElement CreateShape(ChildGroup group, SaveFormat format);

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ewe cache;

    /// <summary>
    /// With no format given, one is picked from the file path, starting from the owner's save
    /// options or, without an owner, from bkj.zrp(). Only FormInstance and ImageElement results are
    /// written; any other shape writes nothing.
    /// </summary>
    public void Save(string filePath, SaveFormat inputUri)
    {
        Guard2.NotNull(filePath, StringTable.bvwc(-1060724560));
        if (inputUri == null)
            inputUri = SaveFormat.FromFilePath(Owner?.GetSaveOptions() ?? bkj.zrp(), filePath);

        ShapeElement element = CreateElement(inputUri);

        if (element is FormInstance ctl)
            ctl.ajmz(filePath, inputUri);
        else if (element is ImageElement image)
            image.SaveToFile(filePath, (EncodeOptions)inputUri);
    }

    /// <summary>
    /// A stream has no file name to infer a format from, so the owner's options or the bkj.zrp()
    /// fallback are used as they are.
    /// </summary>
    public void Save(System.IO.Stream stream, SaveFormat inputUri)
    {
        Guard2.NotNull(stream, StringTable.bvwc(-1060723926));
        if (inputUri == null)
            inputUri = Owner?.GetSaveOptions() ?? bkj.zrp();

        ShapeElement element = CreateElement(inputUri);

        if (element is FormInstance ctl)
            ctl.ajmz(stream, inputUri);
        else if (element is ImageElement image)
            image.WriteTo(stream, (EncodeOptions)inputUri);
    }

    private ShapeElement CreateElement(SaveFormat inputUri)
    {
        // A 1-by-1 box at the origin on the owner document, or on a fresh PdfDocument when there
        // is no owner, gives CreateShape a widget to build on.
        FormField field = new FormField(Owner ?? new PdfDocument(), BoundingBox3.Create(0d, 0d, 1d, 1d));
        // budg() before CreateShape and budh(false, false) after it bracket the shape creation on
        // the same widget.
        field.FieldWidget.budg();
        ShapeElement element = CreateShape(field.FieldWidget, inputUri);
        field.FieldWidget.budh(false, false);

        return element;
    }

    private protected sealed override ViewNodeBase __nfe67aae9768f8c958addf1f3(PdfDocument presentation)
    {
        return ResolveChild(presentation);
    }

    /// <summary>
    /// When MoveTo yields a node for the dictionary's bikd() in the target document, that node is
    /// cast to PdfStream and its dictionary is wrapped through baed. The cast throws if the node is
    /// not a stream. Otherwise this object is returned unchanged.
    /// </summary>
    internal ContentObject2 ResolveChild(PdfDocument presentation)
    {
        if (ViewNodeBase.MoveTo(baeb.bikd(), presentation, true, out DataNode2 node))
            return baed(((PdfStream)node).GetDictionary());

        return this;
    }

    internal abstract PdfDocument CreateDocument(ColorSpace3 colorSpace, AffineTransform2 transform, FallbackBrush fallback);

    #region Element2

    /// <summary>
    /// Explicit interface members forward to the protected abstract methods, so subclasses
    /// implement sizing, transforming and drawing without exposing them publicly.
    /// </summary>
    Size3 Element2.__nbaf4282cbf1f4735f7606ee7() => GetSize();
    void Element2.__n6c026fab7b98a4b147499ed7(ref AffineTransform2 collector) => ApplyTransform(ref collector);
    void Element2.__n1001e379850b9b66a54b959c(ElementGroup canvas, in AffineTransform2 matrix) => DrawTo(canvas, in matrix);

    private protected abstract Size3 GetSize();
    private protected abstract void ApplyTransform(ref AffineTransform2 value);
    private protected abstract void DrawTo(ElementGroup canvas, in AffineTransform2 matrix);

    #endregion
}
