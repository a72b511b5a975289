namespace GemBox.Pdf;

using GemBox.Pdf.Objects;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// Represents an abstract base class for all <see cref="PdfPage"/>, <see cref="PdfPages"/> and derived objects.
/// </summary>
/// <threadsafety static="true" instance="false"/>
public abstract partial class PdfPageObject : PdfObject
{
    internal abstract override PdfObjectRole GetState2();

    internal abstract override void SetState2(PdfObjectRole value);

    internal abstract int GetDepth();

    internal abstract PdfPageObject GetPageObject();

    /// <summary>
    /// The dictionary gets a back-pointer to this object through State, which lets code that holds
    /// only the dictionary reach its page object.
    /// </summary>
    private protected PdfPageObject(PdfDictionary dictionary)
    {
        this.dictionary = dictionary;
        this.dictionary.State = this;
    }

    /// <summary>
    /// Roles that this page-tree object may take.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfObjectRole[] ParentChanged = new[] { PdfObjectRole.Pages, PdfObjectRole.Page };
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfPropertyInfo ParentProperty = new(PdfResourceStrings.ResolveString(1898149069), PdfObjectType.Dictionary, TypeFlags.PdfPage | TypeFlags.PdfPages, PdfVersion.PDF_1_0, PdfEntryRequirement.Indirect, null);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfPropertyInfo MediaBoxProperty = new(PdfResourceStrings.ResolveString(1898105454), PdfObjectType.Array, TypeFlags.PdfPage | TypeFlags.PdfPages, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfPropertyInfo CropBoxProperty = new(PdfResourceStrings.ResolveString(1898105501), PdfObjectType.Array, TypeFlags.PdfPage | TypeFlags.PdfPages, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfPropertyInfo BleedBoxProperty = new(PdfResourceStrings.ResolveString(1898105491), PdfObjectType.Array, TypeFlags.PdfPage | TypeFlags.PdfPages, PdfVersion.PDF_1_3, PdfEntryRequirement.Optional, null);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfPropertyInfo TrimBoxProperty = new(PdfResourceStrings.ResolveString(1898105474), PdfObjectType.Array, TypeFlags.PdfPage | TypeFlags.PdfPages, PdfVersion.PDF_1_3, PdfEntryRequirement.Optional, null);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfPropertyInfo ArtBoxProperty = new(PdfResourceStrings.ResolveString(1898105520), PdfObjectType.Array, TypeFlags.PdfPage | TypeFlags.PdfPages, PdfVersion.PDF_1_3, PdfEntryRequirement.Optional, null);
    /// <summary>
    /// Like the box entries, this property is flagged for pages and page-tree nodes.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfPropertyInfo RotationProperty = new(PdfResourceStrings.ResolveString(1898105509), PdfObjectType.Number, TypeFlags.PdfPage | TypeFlags.PdfPages, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly PdfPropertyInfo resourcesKey = new(PdfResourceStrings.ResolveString(1898140251), PdfObjectType.Dictionary, TypeFlags.PdfPage | TypeFlags.PdfPages, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);

    internal override sealed PdfBasicCollection Source => this.dictionary;
    internal override sealed PdfDictionary GetDictionary() => this.dictionary;

    /// <summary>
    /// The document is found through the state of the containing dictionary. A dictionary with no
    /// container makes the cast produce null.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfDocument Document => (PdfDocument)this.dictionary.ContainingDictionary?.State!;

    public PdfPages? Parent
    {
        private set => this.dictionary.SetEntry(ParentProperty, value?.GetDictionary());
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfContentValue? Resources
    {
        set => this.dictionary.SetEntry(resourcesKey, value?.GetDictionary().GetWritable(true));
    }

    /// <summary>
    /// Gets or sets the rectangle defining the location and extent of the page in default user space.
    /// </summary>
    public PdfRectangle? MediaBox
    {
        set => this.dictionary.SetEntry(MediaBoxProperty, value?.Source.GetWritable(false));
    }

    /// <summary>
    /// Sets the rectangle defining the location and extent of the page in default user space.
    /// </summary>
    public void SetMediaBox(double left, double bottom, double right, double top)
    {
        this.MediaBox = PdfRectangle.Create(left, bottom, right, top);
    }

    /// <summary>
    /// Sets the rectangle defining the location and extent of the page in default user space.
    /// </summary>
    public void SetMediaBox(double width, double height)
    {
        this.SetMediaBox(0, 0, width, height);
    }

    /// <summary>
    /// Gets or sets the rectangle defining the visible region of default user space.
    /// </summary>
    public PdfRectangle? CropBox
    {
        [param: AllowNull]
        set => this.dictionary.SetEntry(CropBoxProperty, value?.Source.GetWritable(false));
    }

    /// <summary>
    /// Sets the rectangle defining the visible region of default user space.
    /// </summary>
    public void SetCropBox(double left, double bottom, double right, double top)
    {
        this.CropBox = PdfRectangle.Create(left, bottom, right, top);
    }

    /// <summary>
    /// Sets the rectangle defining the visible region of the page.
    /// </summary>
    public void SetCropBox(double width, double height)
    {
        this.SetCropBox(0, 0, width, height);
    }

    /// <summary>
    /// Gets the rectangle defining the region to which the contents of the page should be clipped when output in a production environment.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private protected PdfRectangle? OwnBleedBox
    {
        get;
    }

    /// <summary>
    /// With no own bleed box, the crop box is used. The same fallback applies to the trim and art
    /// boxes.
    /// </summary>
    private protected PdfRectangle GetBleedBox() => this.OwnBleedBox ?? this.CropBox;

    private protected void SetBleedBox(PdfRectangle value) => this.dictionary.SetEntry(BleedBoxProperty, value?.Source.GetWritable(false));

    /// <summary>
    /// Gets the rectangle defining the intended dimensions of the finished page after trimming.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private protected PdfRectangle? OwnTrimBox
    {
        get;
    }

    private protected PdfRectangle GetTrimBox() => this.OwnTrimBox ?? this.CropBox;

    private protected void SetTrimBox(PdfRectangle value) => this.dictionary.SetEntry(TrimBoxProperty, value?.Source.GetWritable(false));

    /// <summary>
    /// Gets the rectangle defining the extent of the page's meaningful content (including potential white space) as intended by the page's creator.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private protected PdfRectangle? OwnArtBox
    {
        get;
    }

    private protected PdfRectangle GetArtBox() => this.OwnArtBox ?? this.CropBox;

    private protected void SetArtBox(PdfRectangle value) => this.dictionary.SetEntry(ArtBoxProperty, value?.Source.GetWritable(false));

    internal PdfRectangle GetScreenBox()
    {
        return this.GetViewerBox(PdfViewerUsage.Screen);
    }

    private protected PdfRectangle GetViewerBox(PdfViewerUsage viewerBounds)
    {
        return this.GetPageBounds(this.Document.ViewerPreferences.GetScreenSettings(viewerBounds));
    }

    internal PdfRectangle GetPrintBox(PdfViewerUsage viewerBounds)
    {
        return this.GetPageBounds(this.Document.ViewerPreferences.GetMediaSettings(viewerBounds));
    }

    private PdfRectangle GetPageBounds(PdfPageBoundaryType pageBoundary)
    {
        switch (pageBoundary)
        {
        case PdfPageBoundaryType.CropBox:
            return this.GetLimitedPageBounds(this.CropBox);

        case PdfPageBoundaryType.BleedBox:
            return this.GetLimitedPageBounds(this.GetBleedBox());

        case PdfPageBoundaryType.TrimBox:
            return this.GetLimitedPageBounds(this.GetTrimBox());

        case PdfPageBoundaryType.ArtBox:
            return this.GetLimitedPageBounds(this.GetArtBox());

        // Any other boundary type, including the media box itself, returns the media box
        // unclipped.
        default:
            return this.MediaBox!;
        }
    }

    /// <summary>
    /// Clips a box to the media box. Example: crop (-10, 0, 600, 800) with media (0, 0, 595, 842)
    /// gives (0, 0, 595, 800). A box that already fits is returned as is, with no new rectangle.
    /// </summary>
    private PdfRectangle GetLimitedPageBounds(PdfRectangle rectangle)
    {
        PdfRectangle mediaBox = this.MediaBox!;

        if (ReferenceEquals(rectangle, mediaBox))
            return rectangle;
        if (rectangle.Left >= mediaBox.Left && rectangle.Bottom >= mediaBox.Bottom && rectangle.Right <= mediaBox.Right && rectangle.Top <= mediaBox.Top)
            return rectangle;
        else
            return PdfRectangle.Create(Math.Max(rectangle.Left, mediaBox.Left), Math.Max(rectangle.Bottom, mediaBox.Bottom), Math.Min(rectangle.Right, mediaBox.Right), Math.Min(rectangle.Top, mediaBox.Top));
    }

    /// <summary>
    /// Gets or sets the number of degrees by which the page should be rotated clockwise.
    /// </summary>
    /// <exception cref="ArgumentException"><paramref name="value"/> is not multiple of 90.</exception>
    public int Rotate
    {
        get => ((PdfInteger?)this.GetProperty(RotationProperty))?.Value ?? 0;
        set
        {
            // Any multiple of 90 passes, including 0, negative values and values above 360. 45
            // throws before anything is written.
            if (value % 90 != 0)
                throw new ArgumentException(PdfExceptionMessages.FormatDeclaration(90), PdfResourceStrings.ResolveString(1898105562));

            this.dictionary.SetEntry(RotationProperty, PdfInteger.Create(value));
        }
    }

    internal void SetParent(PdfPages parent)
    {
        this.Parent = parent;
    }

    /// <summary>
    /// Fills in only what is missing: empty resources and a 595.32 x 841.92 media box starting at
    /// 0, 0.
    /// </summary>
    internal void EnsureDefaults()
    {
        if (this.Resources == null)
            this.Resources = PdfContentValue.CreateNew(false);

        if (this.MediaBox == null)
            this.SetMediaBox(0, 0, 595.32, 841.92);
    }

    /// <summary>
    /// Copies the inherited resources, media box, crop box and rotation onto this object's own
    /// dictionary, so they no longer depend on the parent chain.
    /// </summary>
    internal void InheritAttributes()
    {
        this.RemoveAndFlattenProperty(resourcesKey);
        this.RemoveAndFlattenProperty(MediaBoxProperty);
        this.RemoveAndFlattenProperty(CropBoxProperty);
        this.RemoveAndFlattenProperty(RotationProperty);
    }

    /// <summary>
    /// Does nothing when this object already has its own entry. Otherwise it copies the nearest
    /// value found up the Parent chain.
    /// </summary>
    private void RemoveAndFlattenProperty(PdfPropertyInfo property)
    {
        if (this.dictionary.GetEntry(property) == null)
        {
            PdfBasicObject? value = this.GetProperty(property);

            if (value != null)
            {
                if (!value.IsValue())
                {
                    PdfBasicContainer container = (PdfBasicContainer)value;
                    // A container with no indirect references is cloned so that it is not shared
                    // between two dictionaries. One that has indirect references is reused as is.
                    if (!container.HasIndirect())
                        value = container.Clone(true);
                }

                this.dictionary.SetEntry(property, value.GetOwningContainer());
            }
        }
    }

    /// <summary>
    /// Searches this object first, then each Parent in turn. The nearest entry wins, and null means
    /// no level in the chain defines it.
    /// </summary>
    private PdfBasicObject? GetProperty(PdfPropertyInfo property)
    {
        for (PdfPageObject? item = this; item != null; item = item.Parent)
        {
            PdfBasicObject? result = item.dictionary.GetEntry(property);
            if (result != null)
                return result;
        }

        return null;
    }
}
