/*
 * Wraps a page dictionary (yuf) and reads and writes its media box, crop box, resources, group and
 * piece-info entries through static ValueDescriptor keys. Pages come from the public constructor,
 * from ModuleLoader through the OpenFrom methods, or from the registered factory that wraps
 * existing dictionaries. One field caches an annotation ElementView. It is built lazily when the
 * page has resources and is dropped whenever annotations are replaced, removed or set. The
 * explicit interface members mostly return fixed values, Resources, baqm() or ReadSize results,
 * and throw NotSupportedException where the page has no such data.
 */
using System;
using System.IO;

internal sealed partial class PdfPage : TextStyle, ISeriesOptions, IFontSource, hco, ImageSource
{
    /// <summary>
    /// Each descriptor pairs a StringTable key with an object type, a number, the PDF version that
    /// introduced the entry and whether it is required. Every dictionary access below goes through
    /// yuf with one of them.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly ValueDescriptor MediaBoxEntry;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly ValueDescriptor CropBoxEntry;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly ValueDescriptor ResourcesEntry;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly ValueDescriptor GroupEntry;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly ValueDescriptor PieceInfoEntry;
    /// <summary>
    /// Cached annotation view. It is null until the Annotations getter builds it, and it is reset
    /// after every replace, remove or set, so the next read rebuilds it.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ElementView annotations;

    static PdfPage()
    {
        MediaBoxEntry = new ValueDescriptor(StringTable.GetLabel(-535448251), ObjectType.Array, 226, PdfVersion.PDF_1_0, PdfRequirement.Required, null);
        CropBoxEntry = new ValueDescriptor(StringTable.GetLabel(-535454995), ObjectType.Array, 226, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
        ResourcesEntry = new ValueDescriptor(StringTable.GetLabel(-535447111), ObjectType.Dictionary, 226, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
        GroupEntry = new ValueDescriptor(StringTable.GetLabel(-535445310), ObjectType.Dictionary, 227, PdfVersion.PDF_1_4, PdfRequirement.Optional, null);
        PieceInfoEntry = new ValueDescriptor(StringTable.GetLabel(-535445250), ObjectType.Dictionary, 227, PdfVersion.PDF_1_4, PdfRequirement.Optional, null);
        // Registers a factory that wraps an existing PdfDictionary2 in a PdfPage through the
        // private constructor.
        ObjectCollectionBase.RegisterHelper(ControlFactories.shx<PdfPage>((PdfDictionary2 dictionary) => new PdfPage(dictionary)));
    }

    /// <summary>
    /// Creates a media box anchored at the origin. For example, a 595 by 842 size gives
    /// BoundingRect2.Create(0, 0, 595, 842).
    /// </summary>
    public PdfPage(Document document, NonNegativeSize mediaBoxSize)
        : this(document, BoundingRect2.Create(0d, 0d, mediaBoxSize.GetWidth(), mediaBoxSize.GetHeight()))
    {
    }

    private PdfPage(PdfDictionary2 dictionaryBase)
        : base(dictionaryBase)
    {
    }

    internal override void Initialize()
    {
        base.Initialize();
        // After base initialisation, the object kind is set to CryptParams.Form, the same default
        // the kind getter passes to ReadFlagPair.
        SetObjectKind(CryptParams.Form);
    }

    public static PdfPage OpenFromPath(Document document, string path, ModuleLoader loader)
    {
        ArgumentGuard.ThrowIfNull(document, StringTable.GetLabel(-535799845));
        ArgumentGuard.ThrowIfNull(path, StringTable.GetLabel(-535606908));
        // A supplied loader creates the page from the path with a true flag; without a loader, the
        // static ModuleLoader.Open is used. OpenFromStream mirrors this, passing the stream and a
        // false flag instead.
        if (loader != null)
        {
            return loader.Create(document, path, null, null, true);
        }
        return ModuleLoader.Open(document, path, null);
    }

    public static PdfPage OpenFromStream(Document document, Stream stream, ModuleLoader loader)
    {
        ArgumentGuard.ThrowIfNull(document, StringTable.GetLabel(-535799845));
        ArgumentGuard.ThrowIfNull(stream, StringTable.GetLabel(-535606754));
        if (loader != null)
        {
            return loader.Create(document, null, stream, null, false);
        }
        return ModuleLoader.Open(document, null, stream);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override string __n798eef1acfe4e1737f873740()
    {
        return StringTable.GetLabel(-535445277);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override CryptParams __ne37bf08f2c966ddefff7bd1c()
    {
        return PdfObjectExtensions.ReadFlagPair(this, true, false, CryptParams.Form);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetObjectKind(CryptParams kind)
    {
        PdfObjectExtensions.WriteFlagPair(this, kind, true, false, CryptParams.Form);
    }

    public void SetMediaBox(BoundingRect2 rectangle)
    {
        PdfDictionary2 dictionaryBase = yuf;
        ValueDescriptor key = MediaBoxEntry;
        // The null check runs before anything is written, so a null rectangle leaves the
        // dictionary unchanged.
        if (rectangle == null)
        {
            throw new ArgumentNullException(StringTable.GetLabel(-535445476));
        }
        dictionaryBase.araz(key, rectangle.Source.czfz(false));
    }

    public void SetMediaBoxFromCoords(double x1, double y1, double x2, double y2)
    {
        SetMediaBox(BoundingRect2.Create(x1, y1, x2, y2));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public AffineTransform GetCropBox()
    {
        return AffineTransform.aypp((PdfArray2)yuf.aray(CropBoxEntry));
    }

    public void SetCropBox(AffineTransform cropBox)
    {
        // The identity transform is stored as null instead of as a matrix array.
        yuf.araz(CropBoxEntry, (cropBox == AffineTransform.GetIdentity()) ? null : cropBox.ToMatrix());
    }

    internal bool HasResources()
    {
        return !(yuf.aray(ResourcesEntry) == null);
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal BindingContext Resources
    {
        set
        {
            // A null value writes null to the Resources entry. Otherwise the context's underlying
            // object is converted with czfz(true) before it is stored. The Group and PieceInfo
            // setters follow the same pattern.
            yuf.araz(ResourcesEntry, (value != null) ? value.__nb4b082ff8199f92e98f18009().czfz(true) : null);
        }
    }

    public void SetResourcesFrom(ElementView view)
    {
        // A null view falls back to BindingContext.aaeq(false).
        Resources = ((view != null) ? view.GetContext() : BindingContext.aaeq(false));
    }

    internal dda GetGroup()
    {
        return dda.angr((PdfDictionary2)yuf.aray(GroupEntry));
    }

    internal void SetGroup(dda group)
    {
        yuf.araz(GroupEntry, (group != null) ? group.__nb4b082ff8199f92e98f18009().czfz(true) : null);
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal dwe PieceInfo
    {
        set
        {
            yuf.araz(PieceInfoEntry, (value != null) ? value.__nb4b082ff8199f92e98f18009().czfz(true) : null);
        }
    }

    internal bool HasGroup()
    {
        return yuf.ContainsKey(GroupEntry.aapn());
    }

    internal bool IsTransparencyGroup()
    {
        // True only when the Group entry exists and GetGroup yields a ggb.
        return HasGroup() && GetGroup() is ggb;
    }

    public NonNegativeSize ReadSize()
    {
        // Takes the media box from baqm(), maps it in place through the crop box transform, and
        // builds the size from the mapped rectangle's xiy() and xiz().
        BoundingRect mediaBox = (BoundingRect)baqm();
        GetCropBox().TransformRect(ref mediaBox);
        return new NonNegativeSize(mediaBox.xiy(), mediaBox.xiz());
    }

    internal int GetAnnotationCount()
    {
        // With no cached view the result is 0, and the lazy Annotations getter is not triggered.
        if (annotations == null)
        {
            return 0;
        }
        return annotations.GetVersion();
    }

    public ElementView Annotations
    {
        get
        {
            // Built lazily, and only when the page has a Resources entry; otherwise the getter
            // keeps returning null.
            if (annotations == null && HasResources())
            {
                annotations = new ElementView(this, null, false);
            }
            return annotations;
        }
        internal set
        {
            if (value != null)
            {
                // A new value first has its pending work cancelled, then its dacj() document is
                // written through ReplaceAnnotations, which also drops the cache. A null value
                // clears through ElementHelper.auzh instead.
                value.CancelPending();
                ReplaceAnnotations(value.dacj(), null);
                return;
            }
            ElementHelper.auzh(this);
            annotations = null;
        }
    }

    internal bool RemoveAnnotation(ElementView view)
    {
        // Reference comparison: only the currently cached view is dropped, and the result reports
        // whether that happened.
        if ((object)annotations != view)
        {
            return false;
        }
        annotations = null;
        return true;
    }

    internal void ReplaceAnnotations(Document document, LineData lineData)
    {
        // A non-empty document is written through ElementHelper.auzq, and an empty one clears
        // through auzh. Either way the cache is reset, so Annotations rebuilds from the new state.
        if (document.Count > 0)
        {
            ElementHelper.auzq(this, document, lineData);
        }
        else
        {
            ElementHelper.auzh(this);
        }
        annotations = null;
    }

    public ElementView WrapAnnotations(ElementView view)
    {
        IFontSource source = view;
        // Always builds a fresh view, because reuseExisting is false. A null view uses
        // BindingContext.aaeq(false) as the source.
        return GetOrCreateAnnotations(source ?? BindingContext.aaeq(false), false);
    }

    internal ElementView GetOrCreateAnnotations(IFontSource source, bool reuseExisting)
    {
        ElementView view = null;
        // With reuseExisting, the lazy Annotations getter is tried first; it may still return null
        // when the page has no Resources, in which case a new view over a cmq wrapper is made.
        if (reuseExisting)
        {
            view = Annotations;
        }
        if (view == null)
        {
            view = new ElementView(new cmq(this, source, reuseExisting), null, false);
        }
        return view;
    }

    private protected override OtherElement BuildAnnotationRef(ElementView view, SaveOptions2 options)
    {
        return view.dacj().cyqj(this, (Element3)null);
    }

    [System.Runtime.CompilerServices.SpecialName]
    private protected override NonNegativeSize GetSize()
    {
        return baqm().Size();
    }

    private protected override void OffsetBounds(ref AffineTransform transform)
    {
        BoundingRect2 mediaBox = baqm();
        // Moves the media box's adyy()/adyz() corner to the origin; for example, values 10 and 20
        // give a translation by -10 and -20. The crop box transform is then prepended only when it
        // is invertible.
        transform.Translate(-mediaBox.adyy(), -mediaBox.adyz());
        AffineTransform cropBox = GetCropBox();
        if (cropBox.IsInvertible())
        {
            transform.Prepend(in cropBox);
        }
    }

    private protected override void WriteBounds(dje_zP4RAM6HEER58X23ZTB4QMG47ZH9EJJGDPZ_ejd appearance, in AffineTransform bounds)
    {
        appearance.dacj().cyqf().dacj().cyqj((TextStyle)this, LineData.cmue).tmh = bounds;
    }

    internal PdfPage CopyPage(CloneMapper mapper)
    {
        // Without a mapper, the page dictionary is copied with ddaz(true) and wrapped in a new
        // indirect object registered through ddyc, and a new PdfPage wraps the copy. With a
        // mapper, the copy comes from yuo in the mapper's right scope.
        if (mapper == null)
        {
            ExpressionBase expression = yuf.arad().ddaz(true);
            PdfIndirectObject indirectObject = PdfIndirectObject.Create((Value2)expression);
            PdfPage result = new PdfPage(expression.ddad());
            ddyc.__nb4b082ff8199f92e98f18009().czfi(indirectObject);
            return result;
        }
        return (PdfPage)yuo(mapper.GetRightScope());
    }

    BindingContext IFontSource.GetFontData()
    {
        return Resources;
    }

    ICollectionItem ISeriesOptions.GetMarker()
    {
        return yuf.arad();
    }

    void ISeriesOptions.SetMarker(ICollectionItem item)
    {
        // Setting the marker is not supported and always throws.
        throw new NotSupportedException();
    }

    bool ISeriesOptions.IsVisible()
    {
        return true;
    }

    bool ISeriesOptions.IsSmooth()
    {
        return false;
    }

    bool ISeriesOptions.__n6c363facd9285c48908dcb53()
    {
        return !HasResources();
    }

    bool ISeriesOptions.IsInverted()
    {
        return true;
    }

    Document ISeriesOptions.GetAxis()
    {
        return (Document)yuf.detw?.Parent;
    }

    ConversionMode ISeriesOptions.__n600d6db5cebc6d99e9cd6b3f()
    {
        return ConversionMode.Explicit;
    }

    ElementBehavior ISeriesOptions.__ne5c7ca1a2ecee4896b1d8f31()
    {
        return null;
    }

    FormElement ISeriesOptions.__n799bbeb998bde87abbbd2fc7()
    {
        return null;
    }

    FormatSpec ISeriesOptions.GetFormat()
    {
        return null;
    }

    void ISeriesOptions.ApplyOptions(BindingContext context)
    {
        Resources = context;
    }

    BoundingRect2 hco.__n7ccded626c2733546ae47382()
    {
        return baqm();
    }

    BoundingRect2 hco.__n2f86273005a77b3be148b046(OutputTarget target)
    {
        return baqm();
    }

    ElementView hco.__n2f9865002cd6a61549af6fbf(LineData lineData, BindingContext context)
    {
        // For the shared LineData.cmue, the page's own annotation view is used, or a fresh one
        // over the given context. Any other line data always gets a new view, wrapped in cmq when
        // a context is given.
        if (ReferenceEquals(lineData, LineData.cmue))
        {
            if (context == null)
            {
                return Annotations;
            }
            return GetOrCreateAnnotations(context, false);
        }
        if (context == null)
        {
            return new ElementView(this, lineData, false);
        }
        return new ElementView(new cmq(this, context, false), lineData, false);
    }

    ko hco.__n4e464c1864ec6b33c34b9540()
    {
        return null;
    }

    BindingContext hco.__n99111bc39262f0d9ca7e52d9()
    {
        return Resources;
    }

    /// <summary>
    /// The page supplies no raw image data: the key, codec and stream members throw
    /// NotSupportedException, while width and height come from ReadSize.
    /// </summary>
    object ImageSource.DataKey
    {
        get
        {
            throw new NotSupportedException();
        }
    }

    ImageCodec ImageSource.__n59ced1bab6c71a52dfd04537()
    {
        throw new NotSupportedException();
    }

    Stream ImageSource.__nccf6b25b4385b0fe88954e46()
    {
        throw new NotSupportedException();
    }

    double ImageSource.__n8f46ca9a91c880aa6d72f76f()
    {
        return ReadSize().GetWidth();
    }

    double ImageSource.__nc0b8d37c6f2aec5ff772d7c5()
    {
        return ReadSize().GetHeight();
    }

    double ImageSource.__ndd495fe1d2237bce0b8f6032()
    {
        return 72d;
    }
}
