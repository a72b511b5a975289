/*
 * Represents a form object whose entries live in brwa. The static key descriptors define its
 * bounds, matrix, resources, group and thumbnail entries, and the accessors read and write them as
 * inheritable values. The static constructor registers a factory that wraps an existing dictionary
 * as a FormXObject. A ContentStream2 is built lazily in the Annotations getter, but only when
 * resources exist. SetAnnotations and clearing the property both discard that cached stream. The
 * interface members let it act as a page host and geometry source that has no page, style or
 * metrics. They also make it a cached resource whose width and height come from GetSize2.
 */
using System;
using System.Diagnostics;
using System.IO;
using static ArgumentValidator;
using static ResourceStrings;
using static PdfRequirement;

internal sealed partial class FormXObject : PdfObjectBase, IPageHost, IPageSource, IPageGeometry, CachedResource
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly PdfKeyDescriptor boundsKey;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly PdfKeyDescriptor matrixKey;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly PdfKeyDescriptor resourcesKey;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly PdfKeyDescriptor groupKey;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly PdfKeyDescriptor thumbnailKey;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    ContentStream2 annotations;

    static FormXObject()
    {
        // Only the bounds descriptor is marked Required. The group and thumbnail descriptors carry
        // PDF_1_4 and the others PDF_1_0.
        boundsKey = new(GetString(-1864705231), PdfObjectType2.Array, 226, PdfVersion.PDF_1_0, Required, null);
        matrixKey = new(GetString(-1864696415), PdfObjectType2.Array, 226, PdfVersion.PDF_1_0, Optional, null);
        resourcesKey = new(GetString(-1864705923), PdfObjectType2.Dictionary, 226, PdfVersion.PDF_1_0, Optional, null);
        groupKey = new(GetString(-1865003557), PdfObjectType2.Dictionary, 227, PdfVersion.PDF_1_4, Optional, null);
        thumbnailKey = new(GetString(-1864706221), PdfObjectType2.Dictionary, 227, PdfVersion.PDF_1_4, Optional, null);

        // Register Constructor
        DataSource2.bnmd(TypeFactory.axri<FormXObject>(reference => new FormXObject(reference)));
    }

    /// <summary>
    /// Builds a box from the origin to the given width and height and delegates to the overload
    /// that takes a box.
    /// </summary>
    public FormXObject(PdfDocument2 document, PageDimensions size)
        : this(document, BoundingBox2.aiak(0, 0, size.Width(), size.Height()))
    {
    }

    /// <summary>
    /// Used by the factory registered in the static constructor to wrap an existing dictionary.
    /// </summary>
    private FormXObject(PdfDictionary reference)
        : base(reference)
    {
    }

    internal override void __n261a26a857acbe9fc60148c4()
    {
        base.__n261a26a857acbe9fc60148c4();

        // Marks the object as Form once base initialisation has run.
        this.SetKind(AccessFlags.Form);
    }

    public static FormXObject Open2(PdfDocument2 document, string path, AssetLoader builderOptions)
    {
        NotNull(document, GetString(-1865394417));
        NotNull(path, GetString(-1865257199));

        // With options, the loader's instance LoadModel is called with a final true. Without
        // options, the static overload is used.
        return builderOptions is not null
            ? builderOptions.LoadModel(document, path, null, null, true)
            : AssetLoader.LoadModel(document, path, null);
    }

    public static FormXObject Open3(PdfDocument2 document, Stream stream, AssetLoader builderOptions)
    {
        NotNull(document, GetString(-1865394417));
        NotNull(stream, GetString(-1865257817));

        // Same as Open2 but from a stream; the instance call passes false as its last argument.
        return builderOptions is not null
            ? builderOptions.LoadModel(document, null, stream, null, false)
            : AssetLoader.LoadModel(document, null, stream);
    }

    internal override string GetSubtype()
    {
        return GetString(-1864706226);
    }

    internal override AccessFlags GetKind()
    {
        return AnnotationExtensions.GetRadioValue(this, true, false, AccessFlags.Form);
    }

    internal override void SetKind(AccessFlags value)
    {
        AnnotationExtensions.SetRadioValue(this, value, true, false, AccessFlags.Form);
    }

    public void SetBounds(BoundingBox2 value)
    {
        if (value is null)
        {
            throw new ArgumentNullException(GetString(-1864706123));
        }

        // Null is rejected rather than forwarded, so this setter never clears the bounds entry
        // that its descriptor marks Required.
        this.brwa.SetInheritableValue(boundsKey, value.Source.cpuf(false));
    }

    public void SetBounds(double x, double y, double width, double height)
    {
        this.SetBounds(BoundingBox2.aiak(x, y, width, height));
    }

    public Matrix GetMediaBox()
    {
        return Matrix.byjy((PdfArray)this.brwa.GetInheritableValue(matrixKey));
    }

    public void SetMediaBox(Matrix value)
    {
        // Passing the byir matrix writes null for the entry instead of an array.
        this.brwa.SetInheritableValue(matrixKey, value == Matrix.byir() ? null : value.byjz());
    }

    internal bool HasResources()
    {
        return this.brwa.GetInheritableValue(resourcesKey) is not null;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal CategoryDefinitions Resources
    {
        // A null value forwards null rather than throwing, unlike SetBounds.
        set => this.brwa.SetInheritableValue(resourcesKey, value?.__n40a31f4507e2f97af99c23f0().cpuf(true));
    }

    public void AssignAnnotations(ContentStream2 value)
    {
        // A null value falls back to CategoryDefinitions.zpp(false).
        this.Resources = value is not null ? value.btta() : CategoryDefinitions.zpp(false);
    }

    internal ThumbnailImage GetGroup()
    {
        return ThumbnailImage.acwt((PdfDictionary)this.brwa.GetInheritableValue(groupKey));
    }

    internal void SetGroup(ThumbnailImage value)
    {
        this.brwa.SetInheritableValue(groupKey, value?.__n40a31f4507e2f97af99c23f0().cpuf(true));
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal gkt Thumbnail
    {
        set => this.brwa.SetInheritableValue(thumbnailKey, value?.__n40a31f4507e2f97af99c23f0().cpuf(true));
    }

    internal bool HasGroup()
    {
        // Checks key presence only. HasGroupOfType also resolves the group and tests it for gqo.
        return this.brwa.ContainsKey(groupKey.cgpn());
    }

    internal bool HasGroupOfType()
    {
        return this.HasGroup() && this.GetGroup() is gqo;
    }

    public PageDimensions GetSize2()
    {
        // The bounding rect is passed by ref to the matrix's byjr before width and height are
        // read.
        DoubleRect rect = (DoubleRect)this.adfx();
        this.GetMediaBox().byjr(ref rect);
        return new PageDimensions(rect.GetWidth(), rect.GetHeight());
    }

    public ContentStream2 Annotations
    {
        get
        {
            // Built lazily and only when resources exist. With no resources, the getter returns
            // null on every call.
            if (this.annotations is null && this.HasResources())
            {
                this.annotations = new(this, null, false);
            }

            return this.annotations;
        }
        internal set
        {
            if (value is null)
            {
                // Clearing goes through LinkManager.bgpp and drops the cached stream.
                LinkManager.bgpp(this);
                this.annotations = null;
                return;
            }

            // A non-null value is stored through SetAnnotations, which resets the cached field.
            // The next get therefore builds a new stream rather than returning value.
            value.bttm();
            this.SetAnnotations(value.csks(), null);
        }
    }

    internal int GetAnnotationCount()
    {
        if (this.annotations is null)
        {
            return 0;
        }

        // Returns zero until the getter has built a stream, even when resources exist.
        return this.annotations.bttd();
    }

    internal bool RemoveAnnotations(ContentStream2 value)
    {
        // The cache is cleared only when value is the cached instance; any other value leaves it
        // and returns false.
        if (this.annotations != value)
        {
            return false;
        }

        this.annotations = null;
        return true;
    }

    internal void SetAnnotations(ContentContainer content, ContentId table)
    {
        // Empty content goes to bgpp instead of bgpy. In both cases the cache is reset afterwards.
        if (content.Count > 0)
        {
            LinkManager.bgpy(this, content, table);
        }
        else
        {
            LinkManager.bgpp(this);
        }

        this.annotations = null;
    }

    public ContentStream2 CreateAnnotations(ContentStream2 dictionary)
    {
        IPageSource imageData = dictionary;
        // A null argument is replaced with zpp(false), and the cached stream is not reused.
        return this.CreateAnnotations(imageData ?? CategoryDefinitions.zpp(false), false);
    }

    internal ContentStream2 CreateAnnotations(IPageSource dictionary, bool canUseCloneTable)
    {
        ContentStream2 result = null;

        // The cached Annotations is reused only when canUseCloneTable is true. Without resources
        // it is still null, and a new stream over a DelegatingSource is built instead.
        if (canUseCloneTable)
        {
            result = this.Annotations;
        }

        if (result is null)
        {
            result = new(new DelegatingSource(this, dictionary, canUseCloneTable), null, false);
        }

        return result;
    }

    private protected override Element7 RenderTo(ContentStream2 table, SaveOptionsFactory docObj)
    {
        return table.csks().cpxn(this, (dje_zBB9YKSXH8XHKAMRDFBE7SZD4SUM82KDEL2_ejd)null);
    }

    private protected override PageDimensions GetSize()
    {
        return this.adfx().aiar();
    }

    private protected override void __n7c316edea8eb9b7efe22aaa0(ref Matrix ctmOfContainer)
    {
        BoundingBox2 bbox = this.adfx();
        // First translates by the negated aial and aiam of the box. The form matrix is then
        // applied, but only when its byjs returns true.
        ctmOfContainer.byjd(-bbox.aial(), -bbox.aiam());

        Matrix formMatrix = this.GetMediaBox();
        if (formMatrix.byjs())
        {
            ctmOfContainer.byjn(in formMatrix);
        }
    }

    private protected override void Draw(AnchoredShape pageContent, in Matrix matrix)
    {
        pageContent.csks().cpxj().csks().cpxn((PdfObjectBase)this, ContentId.arum).qhk = matrix;
    }

    internal FormXObject Wrap(CloneOptions2 element)
    {
        if (element is null)
        {
            // With no element, the raw stream is copied through cwcq(true) and wrapped in a new
            // indirect object. That object is registered through cpto on cyze's dictionary, and a
            // new FormXObject over the copy's cwbu is returned.
            DecodeContext2 resource = this.brwa.GetRawStream().cwcq(true);
            IndirectObject genericObject = IndirectObject.Create(resource);
            var newForm = new FormXObject(resource.cwbu());
            this.cyze.__n40a31f4507e2f97af99c23f0().cpto(genericObject);
            return newForm;
        }

        // Otherwise the element's cfhx reference is resolved and cast. A non-null result of
        // another type throws InvalidCastException.
        FormXObject renumberedIObjStreamField = (FormXObject)ResolveIndirect(element.cfhx());
        return renumberedIObjStreamField;
    }

    #region Interface Implementations

    CategoryDefinitions IPageSource.GetFallbackContext() => this.Resources;

    ContainerObject IPageHost.GetPrimaryState() => this.brwa.GetRawStream();

    void IPageHost.SetPrimaryState(ContainerObject _)
    {
        // The primary state can be read through GetPrimaryState but not replaced.
        throw new NotSupportedException();
    }

    bool IPageHost.IsEnabled() => true;

    bool IPageHost.IsVisible() => false;

    /// <summary>
    /// Locked exactly when no resources entry is present.
    /// </summary>
    bool IPageHost.IsLocked() => !this.HasResources();

    bool IPageHost.IsDirty() => true;

    PdfDocument2 IPageHost.GetSecondaryState() => (PdfDocument2)this.brwa.czfk?.cyty;

    OriginKind IPageHost.GetMode() => OriginKind.Explicit;

    PdfPage IPageHost.GetTarget() => null;

    FormNode IPageHost.GetStyle() => null;

    LayerSet IPageHost.GetMetrics() => null;

    void IPageHost.SetLayout(CategoryDefinitions value)
    {
        this.Resources = value;
    }

    BoundingBox2 IPageGeometry.__n9bcfc4a24ab833a4e6f0479d() => this.adfx();

    BoundingBox2 IPageGeometry.__nb56b25933b7f59f7723e340b(OutputTarget2 shape) => this.adfx();

    ContentStream2 IPageGeometry.__nea4f54910424928365ee7763(ContentId tableMask, CategoryDefinitions newProperties)
    {
        // ContentId.arum, matched by reference, returns the cached Annotations when no new
        // properties are given. Otherwise it builds a stream over those properties.
        if (ReferenceEquals(tableMask, ContentId.arum))
        {
            return newProperties is null
                ? this.Annotations
                : this.CreateAnnotations(newProperties, false);
        }

        // Other table ids get a new stream per call, over this object or over a DelegatingSource
        // when properties are given.
        if (newProperties is null)
        {
            return new(this, tableMask, false);
        }

        return new(new DelegatingSource(this, newProperties, false), tableMask, false);
    }

    AnnotationCollection2 IPageGeometry.GetAnnotations() => null;

    CategoryDefinitions IPageGeometry.__ncdf551bc1ae396e724ce4f08() => this.Resources;

    /// <summary>
    /// Three CachedResource members (the data key and two others) throw NotSupportedException. The
    /// other three return GetSize2 width, GetSize2 height, and 72.
    /// </summary>
    object CachedResource.DataKey => throw new NotSupportedException();

    FrameMetadata2 CachedResource.__na14d3a1b8945f0e5c6779262() => throw new NotSupportedException();

    Stream CachedResource.__ncce18350e67df6d7db1076c9() => throw new NotSupportedException();

    double CachedResource.__n340ff2d6081c18e10392f956() => this.GetSize2().Width();

    double CachedResource.__n1436947845479ea5a069846f() => this.GetSize2().Height();

    double CachedResource.__n1ad1a7d9568152318fea012b() => 72;

    #endregion
}
