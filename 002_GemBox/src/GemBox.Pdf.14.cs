/*
 * Holds small internal helpers for layout content, styling and the PDF catalog. ElementListAdapter
 * binds content nodes to itself as they are inserted and pushes spacing or font scaling into its
 * layout items. ColumnValueList turns displacements into text, and StyleBuilderExtensions wrap a
 * store and two brushes into an Operation on a cloned builder. PdfCatalog wraps a PdfDictionary,
 * describes its entries in a static constructor, creates helper objects for them on first use, and
 * merges or extracts dictionary content.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Owned collection whose insert and remove hooks keep each node's content link in step with its
/// membership: insertion points the node at this adapter, removal clears the link to null.
/// </summary>
internal sealed class ElementListAdapter : OwnedCollection<ContentNode2> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ContainerElement containerElement;
    
    /// <summary>
    /// The container is stored as given, with no null check, and is returned unchanged by
    /// GetContentHost.
    /// </summary>
    internal ElementListAdapter(ContainerElement container) {
        this.containerElement = container;
    }
    
    public ContainerElement GetContentHost() {
        return this.containerElement;
    }
    
    /// <summary>
    /// The host is cast through object to Component, so a container that is not a Component throws
    /// InvalidCastException here at runtime.
    /// </summary>
    private protected override Component CreateTypedEnumerator() {
        return ((Component)((object)(this.GetContentHost())));
    }
    
    /// <summary>
    /// Only nodes that are LayoutItem receive the spacing; other node types are skipped, and an
    /// empty list does nothing.
    /// </summary>
    public void SetLineSpacing(double spacing) {
        using (System.Collections.Generic.List<ContentNode2>.Enumerator enumerator = this.GetItemEnumerator()) {
            for (
            ; enumerator.MoveNext(); 
            ) {
                LayoutItem item = enumerator.Current as LayoutItem;
                if ((item != null)) {
                    item.GetSpacing().tnb(spacing);
                }
            }
        }
    }
    
    /// <summary>
    /// Scaling runs per LayoutItem in two steps: first every FormattedText element gets a font
    /// derived by begi from its current one, then the spacing value read by tmp is passed through
    /// begi and written back by tmq.
    /// </summary>
    public void ScaleFonts(double factor) {
        using (System.Collections.Generic.List<ContentNode2>.Enumerator enumerator = this.GetItemEnumerator()) {
            for (
            ; enumerator.MoveNext(); 
            ) {
                LayoutItem item = enumerator.Current as LayoutItem;
                if ((item != null)) {
                    using (TextRunSequence<LayoutElement>.TextRunEnumerator elements = item.Elements.acuq()) {
                        for (
                        ; elements.MoveNext(); 
                        ) {
                            // Elements of other types are left untouched, so only formatted text
                            // has its font scaled.
                            External.Rendering.DocumentObjectModel.FormattedText text = elements.Current as External.Rendering.DocumentObjectModel.FormattedText;
                            if ((text != null)) {
                                // The derived font is assigned back to the text rather than the
                                // old font being changed in place.
                                text.Font = text.Font.begi(factor);
                            }
                        }
                    }
                    // Because of the null-conditional call, a null from tmp makes tmq receive null
                    // instead of throwing.
                    item.GetSpacing().tmq(item.GetSpacing().tmp()?.begi(factor));
                }
            }
        }
    }
    
    private protected override void InsertCore(ContentNode2 node) {
        node.SetContent(this);
    }
    
    private protected override void RemoveAtCore(ContentNode2 node) {
        node.SetContent(null);
    }
}

/// <summary>
/// A plain List of Displacement with extra constructors and one joining method; all list behaviour
/// comes from the base class.
/// </summary>
internal sealed class ColumnValueList : List<Displacement> {
    
    public ColumnValueList(System.Collections.Generic.IEnumerable<Displacement> collection) : 
            base(collection) {
    }
    
    /// <summary>
    /// Inside the class, a call to new ColumnValueList() binds to this parameterless overload;
    /// outside code cannot reach it, so the same call there uses the capacity overload with 0.
    /// </summary>
    private ColumnValueList() : 
            base() {
    }
    
    public ColumnValueList(int capacity = 0) : 
            base(capacity) {
    }
    
    /// <summary>
    /// Each item's formatted text is followed by the resolved separator, so the separator also ends
    /// the result: items A and B give A, separator, B, separator, and an empty list returns an
    /// empty string.
    /// </summary>
    public string JoinColumnValues(int format) {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        using (System.Collections.Generic.List<Displacement>.Enumerator enumerator = this.GetEnumerator()) {
            for (
            ; enumerator.MoveNext(); 
            ) {
                Displacement item = enumerator.Current;
                builder.Append(item.ToFormattedString(format)).Append(ResourceStrings.ResolveString(1898437289));
            }
        }
        return builder.ToString();
    }
}

/// <summary>
/// Immutable triple of a transform and two brushes, whose public readonly fields are set only in
/// the constructor.
/// </summary>
internal readonly struct LayoutCell {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly ItemValue transform;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly Brush3 primaryBrush;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly Brush3 secondaryBrush;
    
    public LayoutCell(ItemValue transform, Brush3 primaryBrush, Brush3 secondaryBrush) {
        this.transform = transform;
        this.primaryBrush = primaryBrush;
        this.secondaryBrush = secondaryBrush;
    }
}

/// <summary>
/// Adds nothing beyond handing the matrix from ColorMatrices.GetSlate to the BaseCodec constructor.
/// </summary>
internal sealed class DefaultOptions2 : BaseCodec {
    
    public DefaultOptions2() : 
            base(ColorMatrices.GetSlate()) {
    }
}

internal static class StyleBuilderExtensions {
    
    /// <summary>
    /// The overloads without brushes supply Brush2.xxi as first and Brush2.xsa as second, then
    /// forward to the full overloads.
    /// </summary>
    public static IGraphicsBuilder ApplyOperation(this IGraphicsBuilder builder, PdfStore store) {
        return builder.ApplyOperation(store, Brush2.xxi, Brush2.xsa);
    }
    
    /// <summary>
    /// The two brushes go, in first-then-second order, into a new two-element array passed as
    /// ReadOnlyMemory to a fresh Operation; the returned builder comes from CloneWith, not from the
    /// builder passed in.
    /// </summary>
    public static IGraphicsBuilder ApplyOperation(this IGraphicsBuilder builder, PdfStore store, Brush2 first, Brush2 second) {
        return builder.CloneWith(new Operation(store, (System.ReadOnlyMemory<Brush2>)new Brush2[] {
                                first,
                                second}));
    }
    
    public static IGraphicsBuilder ApplyOperation(this IGraphicsBuilder builder, PdfStore store, ProcessingOptions options) {
        return builder.ApplyOperation(store, Brush2.xxi, Brush2.xsa, options);
    }
    
    /// <summary>
    /// Same as the overload without options, except that the Operation and the options go to
    /// CloneWithOptions.
    /// </summary>
    public static IGraphicsBuilder ApplyOperation(this IGraphicsBuilder builder, PdfStore store, Brush2 first, Brush2 second, ProcessingOptions options) {
        return builder.CloneWithOptions(new Operation(store, (System.ReadOnlyMemory<Brush2>)new Brush2[] {
                                first,
                                second}), options);
    }
}

internal sealed partial class PdfCatalog : GemBox.Pdf.PdfObject, IPageContentProvider {
    /// <summary>
    /// Entry descriptors built once in the static constructor; the first seven match the seven
    /// lazily created helper fields below, and ArrayEntry has no helper.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly PdfEntryDescriptor ActionsEntry;
    
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly PdfEntryDescriptor BookmarksEntry;
    
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly PdfEntryDescriptor FormEntry;
    
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly PdfEntryDescriptor FontsEntry;
    
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly PdfEntryDescriptor ImagesEntry;
    
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly PdfEntryDescriptor LayersEntry;
    
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly PdfEntryDescriptor ArrayEntry;
    
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly PdfEntryDescriptor SignaturesEntry;
    
    /// <summary>
    /// Helper fields stay null until the matching Get method first runs, and are then reused for
    /// the life of this wrapper.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ActionCollection actions;
    
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private PdfColorSpaceConverter bookmarks;
    
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private PatternResourceHandler form;
    
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ShadingAdapter fonts;
    
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ExternalObjectLoader images;
    
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private PdfBasicFontLoader layers;
    
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private SignatureCollection signatures;
    
    /// <summary>
    /// Every descriptor is Optional and takes a key from ResourceStrings; ArrayEntry expects an
    /// Array and the rest a Dictionary, FontsEntry is tagged PDF 1.3 and SignaturesEntry PDF 1.2
    /// with 92 in place of 91. The closing registration lets dictionaries be wrapped through
    /// Factory.Instance.Wrap, the only path to the private constructor from outside.
    /// </summary>
    static PdfCatalog() {
        PdfCatalog.ActionsEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898143035), PdfObjectType2.Dictionary, 91, GemBox.Pdf.PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
        PdfCatalog.BookmarksEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898143432), PdfObjectType2.Dictionary, 91, GemBox.Pdf.PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
        PdfCatalog.FormEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898175406), PdfObjectType2.Dictionary, 91, GemBox.Pdf.PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
        PdfCatalog.FontsEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898142981), PdfObjectType2.Dictionary, 91, GemBox.Pdf.PdfVersion.PDF_1_3, PdfRequirement.Optional, default(PdfRequirement?));
        PdfCatalog.ImagesEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898140872), PdfObjectType2.Dictionary, 91, GemBox.Pdf.PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
        PdfCatalog.LayersEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898424520), PdfObjectType2.Dictionary, 91, GemBox.Pdf.PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
        PdfCatalog.ArrayEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898140926), PdfObjectType2.Array, 91, GemBox.Pdf.PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
        PdfCatalog.SignaturesEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898140908), PdfObjectType2.Dictionary, 92, GemBox.Pdf.PdfVersion.PDF_1_2, PdfRequirement.Optional, default(PdfRequirement?));
        GemBox.Pdf.Objects.PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfCatalog>(new System.Func<GemBox.Pdf.Objects.PdfDictionary, PdfCatalog>(PdfCatalog.Factory.Instance.Wrap)));
    }
    
    /// <summary>
    /// Setting State links the dictionary back to this wrapper, so code holding only the dictionary
    /// can reach it.
    /// </summary>
    private PdfCatalog(GemBox.Pdf.Objects.PdfDictionary dictionary) {
        this.bemh = dictionary;
        this.bemh.State = this;
    }
    
    internal override GemBox.Pdf.Objects.PdfBasicCollection Source {
        get {
            return this.bemh;
        }
    }
    
    internal override GemBox.Pdf.Objects.PdfDictionary GetDictionary() {
        return this.bemh;
    }
    
    /// <summary>
    /// An indirect catalog comes from CreateIndirect(0), a direct one from Create; Initialize runs
    /// on the new wrapper before it is returned.
    /// </summary>
    internal static PdfCatalog CreateNew(bool indirect) {
        PdfCatalog result = new PdfCatalog(indirect ? GemBox.Pdf.Objects.PdfDictionary.CreateIndirect(0) : GemBox.Pdf.Objects.PdfDictionary.Create());
        result.Initialize();
        return result;
    }
    
    public ActionCollection GetActions() {
        if ((this.actions == null)) {
            this.actions = new ActionCollection(this);
        }
        return this.actions;
    }
    
    public PdfColorSpaceConverter GetBookmarks() {
        if ((this.bookmarks == null)) {
            this.bookmarks = new PdfColorSpaceConverter(this);
        }
        return this.bookmarks;
    }
    
    public PatternResourceHandler GetForm() {
        if ((this.form == null)) {
            this.form = new PatternResourceHandler(this);
        }
        return this.form;
    }
    
    public ShadingAdapter GetFonts() {
        if ((this.fonts == null)) {
            this.fonts = new ShadingAdapter(this);
        }
        return this.fonts;
    }
    
    public ExternalObjectLoader GetImages() {
        if ((this.images == null)) {
            this.images = new ExternalObjectLoader(this);
        }
        return this.images;
    }
    
    public PdfBasicFontLoader GetLayers() {
        if ((this.layers == null)) {
            this.layers = new PdfBasicFontLoader(this);
        }
        return this.layers;
    }
    
    public SignatureCollection GetSignatures() {
        if ((this.signatures == null)) {
            this.signatures = new SignatureCollection(this);
        }
        return this.signatures;
    }
    
    internal void SetArrayEntry(GemBox.Pdf.Objects.PdfArray array) {
        this.bemh.SetEntry(PdfCatalog.ArrayEntry, array);
    }
    
    /// <summary>
    /// Reads State from the dictionary that contains Source; with no containing dictionary, or a
    /// null State, the result is null.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal GemBox.Pdf.PdfDocument Document {
        get {
            return (GemBox.Pdf.PdfDocument)(object)this.Source.ContainingDictionary?.State;
        }
    }
    
    public void ClearEntries() {
        this.bemh.Clear();
    }
    
    /// <summary>
    /// Visits the seven dictionary entries in a fixed order and, for each one where bena returns
    /// more than zero, gets its helper (creating it if needed) and calls zhd. ArrayEntry is not
    /// visited.
    /// </summary>
    internal void FlushPending() {
        if ((this.bena(PdfCatalog.ActionsEntry) > 0)) {
            this.GetActions().zhd();
        }
        if ((this.bena(PdfCatalog.BookmarksEntry) > 0)) {
            this.GetBookmarks().zhd();
        }
        if ((this.bena(PdfCatalog.FormEntry) > 0)) {
            this.GetForm().zhd();
        }
        if ((this.bena(PdfCatalog.FontsEntry) > 0)) {
            this.GetFonts().zhd();
        }
        if ((this.bena(PdfCatalog.ImagesEntry) > 0)) {
            this.GetImages().zhd();
        }
        if ((this.bena(PdfCatalog.LayersEntry) > 0)) {
            this.GetLayers().zhd();
        }
        if ((this.bena(PdfCatalog.SignaturesEntry) > 0)) {
            this.GetSignatures().zhd();
        }
    }
    
    /// <summary>
    /// Only entries of the other catalog whose values are dictionaries are merged; entries of any
    /// other type are ignored.
    /// </summary>
    internal void MergeFrom(PdfCatalog other, PdfDocumentCopier copier) {
        GemBox.Pdf.Objects.PdfDictionary source = other.GetDictionary();
        GemBox.Pdf.Objects.PdfDictionary target;
        GemBox.Pdf.Objects.PdfDictionary sourceChild;
        GemBox.Pdf.Objects.PdfDictionary own = this.GetDictionary();
        foreach (GemBox.Pdf.Objects.PdfDictionaryEntry entry in source) {
            sourceChild = entry.Value as GemBox.Pdf.Objects.PdfDictionary;
            if ((sourceChild != null)) {
                GemBox.Pdf.Objects.PdfBasicObject existing;
                // An existing value is resolved to a direct object; if it is not a dictionary,
                // target is null and that key is skipped.
                if (own.TryGetValue(entry.Key, out existing)) {
                    target = (existing.ResolveDirect() as GemBox.Pdf.Objects.PdfDictionary);
                }
                else {
                    // A missing key gets a new dictionary, sized to the source child's count, that
                    // is added before it is filled.
                    own.Add(entry.Key, (target = GemBox.Pdf.Objects.PdfDictionary.Create(sourceChild.Count)));
                }
                if ((target != null)) {
                    foreach (GemBox.Pdf.Objects.PdfDictionaryEntry childEntry in sourceChild) {
                        // Existing keys win: with own {A:1} and source {A:2, B:3}, only B is
                        // added, so A keeps 1. Container values are copied through the copier,
                        // while other values are added as they are.
                        if (!target.ContainsKey(childEntry.Key)) {
                            target.Add(childEntry.Key, childEntry.Value.IsContainer() ? copier.CopyContainer((GemBox.Pdf.Objects.PdfBasicContainer)childEntry.Value) : childEntry.Value);
                        }
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// True when the dictionary reports an indirect value or a dirty child.
    /// </summary>
    internal bool HasContent() {
        return this.bemh.HasIndirect() || this.bemh.HasDirtyChild();
    }
    
    /// <summary>
    /// With an indirect value present, the entries are copied into a new dictionary of the same
    /// count and wrapped in a new catalog whose State link points at the copy. Otherwise CopyInto
    /// is called with null and the method returns false with a null result.
    /// </summary>
    internal bool TryExtract(out PdfCatalog extracted) {
        if (this.bemh.HasIndirect()) {
            GemBox.Pdf.Objects.PdfDictionary copy = GemBox.Pdf.Objects.PdfDictionary.Create(this.bemh.Count);
            this.bemh.CopyInto(copy);
            extracted = new PdfCatalog(copy);
            return true;
        }
        this.bemh.CopyInto(null);
        extracted = null;
        return false;
    }
    
    /// <summary>
    /// The catalog serves as its own content source for this interface.
    /// </summary>
    PdfCatalog IPageContentProvider.GetContentStream() {
        return this;
    }
    
    /// <summary>
    /// Singleton holder for Wrap, whose delegate is registered as the dictionary factory in the
    /// static constructor.
    /// </summary>
    [Serializable()]
    private sealed class Factory {
        public static readonly PdfCatalog.Factory Instance = new PdfCatalog.Factory();
        
        public Factory() {
        }
        
        internal PdfCatalog Wrap(GemBox.Pdf.Objects.PdfDictionary dictionary) {
            return new PdfCatalog(dictionary);
        }
    }
}
