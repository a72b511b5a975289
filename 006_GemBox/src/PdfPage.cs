/*
 * Wraps a PDF page dictionary, reading and writing its entries through assc inheritable-value
 * calls keyed by the static PdfKeyDescriptors. It caches the content stream, annotation collection
 * and resource collection it hands out. The static constructor registers a factory that turns
 * dictionaries into PdfPage instances, and Create builds a fresh dictionary marked with the Page
 * kind. Geometry comes from a box (assz), a scale (xke) and a rotation (astd), which
 * CreateTransform combines for the transform and rectangle getters. ResourceMapper clones indirect
 * objects when resources are copied.
 */
using System;
using System.Diagnostics;

internal sealed partial class PdfPage : PageBase, IPageHost, IPageSource, IPageGeometry
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor GroupKey;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor ContentsKey;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor ThumbnailKey;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor AnnotationsKey;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor DurationKey;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ContentStream2 content;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private AnnotationCollection2 annotations;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private FieldCollection resources;

    static PdfPage()
    {
        // Each descriptor gives a key name from ResourceStrings, the allowed object types, a
        // number, a minimum PDF version and Optional.
        GroupKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864737791), PdfObjectType2.Dictionary, 85, PdfVersion.PDF_1_4, PdfRequirement.Optional, null);
        ContentsKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865058669), PdfObjectType2.Stream | PdfObjectType2.Array, 86, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
        ThumbnailKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865003557), PdfObjectType2.Dictionary, 86, PdfVersion.PDF_1_4, PdfRequirement.Optional, null);
        AnnotationsKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864737666), PdfObjectType2.Array, 86, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
        DurationKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864737695), PdfObjectType2.Number, 87, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
        // Registers a factory so that a PdfDictionary can be wrapped through the private
        // constructor.
        DataSource2.bnmd(TypeFactory.axri<PdfPage>(new Func<PdfDictionary, PdfPage>(dictionary => new PdfPage(dictionary))));
    }

    private PdfPage(PdfDictionary dictionary)
        : base(dictionary)
    {
    }

    internal static PdfPage Create()
    {
        PdfPage page = new PdfPage(PdfDictionary.Create());
        // Sets the page kind on the new dictionary before the page is returned.
        page.__n261a26a857acbe9fc60148c4();
        return page;
    }

    internal override void __n261a26a857acbe9fc60148c4()
    {
        SetPageKind(AccessFlags.Page);
    }

    internal override PageBase CreateEmpty()
    {
        return Create();
    }

    internal override void CopyTo(PageBase target)
    {
        // The cast throws if target is not a PdfPage; the target's editing state is reset before
        // the base copy runs.
        PdfPage page = (PdfPage)target;
        page.ResetEditingState();
        base.__n09ce89b55775920efe72dbdc(target);
        CopyTo(page);
    }

    internal override AccessFlags GetPageKind()
    {
        return AnnotationExtensions.GetFlagValue(this, true, AccessFlags.Page);
    }

    internal override void SetPageKind(AccessFlags value)
    {
        AnnotationExtensions.SetFlagValue(this, value, true, AccessFlags.Page);
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfDictionary Group
    {
        set
        {
            // A null value passes null through, clearing the entry.
            assc.SetInheritableValue(GroupKey, value?.cpuf(false));
        }
    }

    internal void SetContents(ContainerObject contents)
    {
        assc.SetInheritableValue(ContentsKey, contents?.cpuf(false));
    }

    public ContentStream2 GetContent()
    {
        // Created on first use; the same instance is returned until SetContent or ReleaseContent
        // clears it.
        return content ?? (content = new ContentStream2(this, null, false));
    }

    internal void SetContent(ContentStream2 stream)
    {
        if (stream != null)
        {
            stream.bttm();
            LinkManager.bgpy(this, stream.csks(), null);
        }
        else
        {
            LinkManager.bgpp(this);
        }
        // The cache is dropped in both branches, so the next GetContent builds a new
        // ContentStream2 over the updated page.
        content = null;
    }

    internal bool ReleaseContent(ContentStream2 stream)
    {
        // Compares by reference and leaves the cache alone when a different stream is passed.
        if (!ReferenceEquals(content, stream))
            return false;

        content = null;
        return true;
    }

    internal ThumbnailImage GetThumbnail()
    {
        // The cast throws if the stored value exists but is not a PdfDictionary.
        return ThumbnailImage.acwt((PdfDictionary)assc.GetInheritableValue(ThumbnailKey));
    }

    internal void SetThumbnail(ThumbnailImage thumbnail)
    {
        // Passing null clears the thumbnail entry.
        assc.SetInheritableValue(ThumbnailKey, thumbnail != null ? thumbnail.__n40a31f4507e2f97af99c23f0().cpuf(true) : null);
    }

    public AnnotationCollection2 GetAnnotations()
    {
        if (annotations == null)
            annotations = new AnnotationCollection2(this, Resolver.bkum(this, AnnotationsKey));

        return annotations;
    }

    public void SetDuration(double seconds)
    {
        // NaN passes this check because NaN <= 0 is false, and it then clears the entry. A value
        // of 2.5 is stored as a number, while 0 or -1 throw.
        if (seconds <= 0)
            throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864737710), seconds, ResourceStrings.GetString(-1864707689));

        assc.SetInheritableValue(DurationKey, double.IsNaN(seconds) ? null : NumericObject.Create(seconds));
    }

    public FieldCollection GetResources()
    {
        return resources ?? (resources = new FieldCollection(this));
    }

    public Matrix GetPageTransform()
    {
        BoundingBox2 box = assz(OutputTarget2.Screen);
        Matrix transform = CreateTransform(box);
        // When the box origin is nonzero, a translation by (-aial(), -aiam()) is combined after
        // scale and rotation.
        if (box.aial() != 0 || box.aiam() != 0)
        {
            Matrix translation = new Matrix(1, 0, 0, 1, -box.aial(), -box.aiam());
            transform.byjn(in translation);
        }
        return transform;
    }

    private Matrix CreateTransform(BoundingBox2 box)
    {
        double scale = xke();
        // An exact scale of 1 uses Matrix.byir() instead of building a scale matrix.
        Matrix transform = scale == 1 ? Matrix.byir() : new Matrix(scale, 0, 0, scale, 0, 0);
        int rotation = Matrix.byka(astd());
        // The rotation is combined only when byka turns astd() into a nonzero value, and bykb
        // receives the box as well.
        if (rotation != 0)
        {
            Matrix rotationTransform = Matrix.bykb(rotation, box);
            transform.byjn(in rotationTransform);
        }
        return transform;
    }

    public PageDimensions GetRectangle()
    {
        return GetRectangleFor(OutputTarget2.Screen);
    }

    internal PageDimensions GetRectangleFor(OutputTarget2 target)
    {
        return PageDimensions.ApplyRotationAndScale(assz(target).aiar(), astd(), xke());
    }

    internal override int GetLeafCount()
    {
        // A page counts as a single leaf.
        return 1;
    }

    public FormXObject Render(PdfDocument2 document)
    {
        return Render(document, OutputTarget2.Screen);
    }

    private void ResetEditingState()
    {
        // Reads the document of the page this is called on, which CopyTo makes the target.
        PdfDocument2 document = cyne;
        PdfPage currentPage = document.cttd();
        // If this is the document's current page, btth(false, false) is applied to its content.
        if (this == currentPage)
            currentPage.GetContent().btth(false, false);

        AnnotationBase2 annotation = document.cttf();
        // An annotation from cttf that sits on this page gets its appearance regenerated.
        if (annotation != null && ReferenceEquals(annotation.GetPage().czao, this))
            annotation.UpdateAppearance(false);
    }

    internal int GetIndex()
    {
        // Gives -1 when the page has no document.
        return cyne?.ctrp().IndexOf(this) ?? -1;
    }

    internal string GetLabel()
    {
        string label = cyne?.ctrs().anjp(CachedNumber.FromInt32(GetIndex()));
        // The fallback is the 1-based index: index 0 gives "1", and a page with no document gets
        // -1 + 1 = "0".
        if (label == null)
            label = (GetIndex() + 1).ToString();

        return label;
    }

    CategoryDefinitions IPageSource.GetFallbackContext()
    {
        return cyng;
    }

    ContainerObject IPageHost.GetPrimaryState()
    {
        return xjx();
    }

    void IPageHost.SetPrimaryState(ContainerObject value)
    {
        SetContents(value);
    }

    /// <summary>
    /// These host members give fixed answers: not enabled, visible, always dirty and implicit mode;
    /// GetStyle and GetMetrics return null.
    /// </summary>
    bool IPageHost.IsEnabled()
    {
        return false;
    }

    bool IPageHost.IsVisible()
    {
        return true;
    }

    bool IPageHost.IsLocked()
    {
        // The page counts as locked when the inheritable PageBase.assb value is absent.
        return assc.GetInheritableValue(PageBase.assb) == null;
    }

    bool IPageHost.IsDirty()
    {
        return true;
    }

    PdfDocument2 IPageHost.GetSecondaryState()
    {
        return cyne;
    }

    OriginKind IPageHost.GetMode()
    {
        return OriginKind.Implicit;
    }

    PdfPage IPageHost.GetTarget()
    {
        return this;
    }

    FormNode IPageHost.GetStyle()
    {
        return null;
    }

    LayerSet IPageHost.GetMetrics()
    {
        return null;
    }

    void IPageHost.SetLayout(CategoryDefinitions value)
    {
        // Both GetFallbackContext implementations return the value stored here.
        cyng = value;
    }

    internal Matrix GetScreenTransform()
    {
        // Same as GetPageTransform but without the translation to the box origin.
        return CreateTransform(assz(OutputTarget2.Screen));
    }

    Matrix IPageGeometry.GetMediaBox()
    {
        return GetScreenTransform();
    }

    BoundingBox2 IPageGeometry.__n9bcfc4a24ab833a4e6f0479d()
    {
        return assy();
    }

    BoundingBox2 IPageGeometry.__nb56b25933b7f59f7723e340b(OutputTarget2 target)
    {
        return asta(target);
    }

    ContentStream2 IPageGeometry.__nea4f54910424928365ee7763(ContentId id, CategoryDefinitions categories)
    {
        // Only ContentId.arum with null categories returns the cached stream; every other
        // combination builds a new ContentStream2, wrapped in a DelegatingSource when categories
        // are given.
        if (ReferenceEquals(id, ContentId.arum))
        {
            if (categories == null)
                return GetContent();

            return new ContentStream2(new DelegatingSource(this, categories, false), null, false);
        }

        if (categories == null)
            return new ContentStream2(this, id, false);

        return new ContentStream2(new DelegatingSource(this, categories, false), id, false);
    }

    CategoryDefinitions IPageGeometry.GetFallbackContext()
    {
        return cyng;
    }

    internal readonly struct ResourceMapper : IIndexMapper
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly CloneOptions2 options;

        internal ResourceMapper(CloneOptions2 options)
        {
            this.options = options;
        }

        internal ContainerObject Remap(ContainerObject source)
        {
            // When cptg() holds, the single indirect object from cptf() is remapped and its value
            // returned; otherwise cpuh rebuilds the container, calling Remap on each indirect
            // reference.
            if (source.cptg())
                return (ContainerObject)Remap(source.cptf()).GetValue();

            return source.cpuh(new Func<IndirectObject, Operand>(this.Remap));
        }

        private IndirectObject Remap(IndirectObject source)
        {
            // An existing mapping from cfia is reused; a new copy is made only when cfia returns
            // null.
            return options.cfia(source) ?? CloneIndirect(source);
        }

        private IndirectObject CloneIndirect(IndirectObject source)
        {
            IndirectObject copy = new IndirectObject();
            // The copy is handed to cfib before it is filled, so the nested Remap calls made by
            // InitializeFrom all run after this registration.
            options.cfib(source, copy);
            PdfDictionary dictionary = source.GetValue() as PdfDictionary;
            // Page-kind dictionaries are not deep-copied: the copy gets Operand.srr() instead, so
            // the page's own references are not followed.
            if (dictionary == null || AnnotationExtensions.TryGetFlagValue(dictionary, false, false, AccessFlags.Page).GetValueOrDefault() != AccessFlags.Page)
                copy.InitializeFrom(source, new Func<IndirectObject, Operand>(this.Remap));
            else
                copy.SetValue(Operand.srr());

            return copy;
        }

        int IIndexMapper.__n80e669881839f1d90e1eef81(int index)
        {
            // Index mapping is forwarded unchanged to options.cfig.
            return options.cfig(index);
        }
    }
}
