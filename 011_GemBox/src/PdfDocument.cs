/*
 * A document object that wraps a root dictionary, which holds a catalog dictionary, and exposes
 * catalog entries through wrappers created lazily on first request. Most wrappers bind through the
 * nested store classes, which read the catalog back from the owning document, so they see whatever
 * catalog is current. Loading goes through the static open methods into OpenWithOptions and
 * OpenCore, which attach the parsed source and derive save settings from it. Saving, printing and
 * cloning all call PrepareForWrite first, so pending image and shape changes reach the
 * dictionaries. Close and ReloadFromSource detach from the source cursor and raise the closed
 * handler; reload also drops the cached wrappers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

internal sealed partial class PdfDocument : ObjectBase, IDisposable, IResourceOwner, Document2, PropertySource
{
    /// <summary>
    /// Shared by all instances and raised atomically in the private constructor, so each document
    /// gets a distinct instanceNumber, starting at 1.
    /// </summary>
    private static int instanceCounter;
    /// <summary>
    /// Lazy wrapper over the info entry; ResetCaches sets it back to null so the next
    /// GetDocumentInfo rebinds.
    /// </summary>
    private DocumentInfo documentInfo;
    private PageTree pageTree;
    private WidgetAnnotation2 viewerPreferences;
    private PdfItemList outlines;
    private AcroFormField acroForm;
    private NameTree names;
    private SignatureStore signatureStore;
    private PageResources embeddedFiles;
    private OutputIntentCollection outputIntents;
    private ResourceCollection resources;
    /// <summary>
    /// Created once per instance in the private constructor; ResetCaches calls Reset(0) on it
    /// rather than replacing it.
    /// </summary>
    internal readonly LayoutContext layoutContext;
    private ShapeRenderer2 logicalStructure;
    private ContentBuilder contentBuilder;
    private ImageContext imageContext;
    private ShapeElementBase shapeState;
    private SaveSettings saveSettings;
    /// <summary>
    /// CreateLink returns this field after constructing and attaching an AttachMode, so the live
    /// link is read from here rather than from the new object.
    /// </summary>
    internal AttachMode attachLink;
    internal DocumentGuard renderScope;
    internal AttachmentScope attachmentScope;
    internal Canvas2 canvas;
    /// <summary>
    /// Null for documents built in memory or produced by Clone; replaced through SetFileSource.
    /// </summary>
    private Document4 fileSource;
    private readonly int instanceNumber;
    /// <summary>
    /// Raised on each DescribeInstance call, so repeated descriptions of one document differ.
    /// </summary>
    private int describeCounter;
    /// <summary>
    /// Invoked by RaiseClosed with this document as sender and empty event args.
    /// </summary>
    internal EventHandler closedHandler;
    /// <summary>
    /// Starts as true and is passed by Close to CloseCore as its release flag.
    /// </summary>
    private bool keepOpen;
    /// <summary>
    /// Read by the Document2 DrawPage implementation, so it has to be set before pages are drawn
    /// through that interface.
    /// </summary>
    internal DrawingSession drawingSession;

    /// <summary>
    /// Starts from an empty dictionary, then InitializeDefault adds a catalog, a root page
    /// collection and a default media box.
    /// </summary>
    public PdfDocument() : this(PdfDictionary.Create())
    {
        InitializeDefault();
    }

    /// <summary>
    /// Binds the dictionary back to this wrapper and makes it its own owner. Clone passes a copied
    /// dictionary and OpenCore an empty one that the source cursor fills later, so neither path
    /// runs InitializeDefault.
    /// </summary>
    private PdfDocument(PdfDictionary dictionary)
    {
        instanceNumber = Interlocked.Increment(ref instanceCounter);
        keepOpen = true;
        rootDictionary = dictionary;
        rootDictionary.Wrapper = this;
        rootDictionary.AssignDictionaryOwner(rootDictionary);
        layoutContext = new LayoutContext(this);
    }

    /// <summary>
    /// Each descriptor pairs a key name with the expected object type, a numeric code, the minimum
    /// version and reference flags. pagesKey is the only one marked RequiredIndirect and
    /// outlinesKey the only one marked Indirect.
    /// </summary>
    private static readonly VersionedName versionKey = new VersionedName(StringTable.Get(-1060962227), PdfObjectType.Name, 81, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);
    private static readonly VersionedName infoKey = new VersionedName(StringTable.Get(-1061127821), PdfObjectType.Dictionary, 81, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);
    private static readonly VersionedName pagesKey = new VersionedName(StringTable.Get(-1060923800), PdfObjectType.Dictionary, 81, PdfVersion.PDF_1_0, ReferenceFlags.RequiredIndirect, null);
    private static readonly VersionedName resourcesKey = new VersionedName(StringTable.Get(-1061127844), PdfObjectType.Dictionary, 81, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);
    private static readonly VersionedName pageTreeKey = new VersionedName(StringTable.Get(-1061127507), PdfObjectType.Dictionary, 81, PdfVersion.PDF_1_2, ReferenceFlags.Optional, null);
    private static readonly VersionedName destsKey = new VersionedName(StringTable.Get(-1061127519), PdfObjectType.Dictionary, 81, PdfVersion.PDF_1_1, ReferenceFlags.Optional, null);
    private static readonly VersionedName viewerPreferencesKey = new VersionedName(StringTable.Get(-1061127499), PdfObjectType.Dictionary, 81, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);
    private static readonly VersionedName pageModeKey = new VersionedName(StringTable.Get(-1061127523), PdfObjectType.Name, 81, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);
    private static readonly VersionedName displayModeKey = new VersionedName(StringTable.Get(-1061127442), PdfObjectType.Name, 82, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);
    private static readonly VersionedName outlinesKey = new VersionedName(StringTable.Get(-1061127427), PdfObjectType.Dictionary, 82, PdfVersion.PDF_1_0, ReferenceFlags.Indirect, null);
    private static readonly VersionedName uriKey = new VersionedName(StringTable.Get(-1060772199), PdfObjectType.Dictionary, 82, PdfVersion.PDF_1_1, ReferenceFlags.Optional, null);
    private static readonly VersionedName languageKey = new VersionedName(StringTable.Get(-1060957312), PdfObjectType.String, 82, PdfVersion.PDF_1_4, ReferenceFlags.Optional, null);
    private static readonly VersionedName namesKey = new VersionedName(StringTable.Get(-1061127476), PdfObjectType.Dictionary, 83, PdfVersion.PDF_1_5, ReferenceFlags.Optional, null);
    private static readonly VersionedName structureKey = new VersionedName(StringTable.Get(-1061127457), PdfObjectType.Dictionary, 83, PdfVersion.PDF_1_7, ReferenceFlags.Optional, null);
    private static readonly VersionedName embeddedFilesKey = new VersionedName(StringTable.Get(-1061127640), PdfObjectType.Dictionary, 0, PdfVersion.PDF_2_0, ReferenceFlags.Optional, null);
    internal static readonly VersionedName AcroFormKey = new VersionedName(StringTable.Get(-1061127646), PdfObjectType.Dictionary, 82, PdfVersion.PDF_1_2, ReferenceFlags.Optional, null);
    private static readonly VersionedName identifierKey = new VersionedName(StringTable.Get(-1061127631), PdfObjectType.String, 432, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);

    /// <summary>
    /// Joins fixed text with the invariant-culture instance number and a per-document call count;
    /// the second call on document 3 yields text containing 3 and 2.
    /// </summary>
    internal string DescribeInstance()
    {
        return StringTable.Get(-1061127676) + instanceNumber.ToString(CultureInfo.InvariantCulture) + StringTable.Get(-1061127657) + Interlocked.Increment(ref describeCounter).ToString() + StringTable.Get(-1060722989);
    }

    private protected override bool AllowsEdit()
    {
        return true;
    }

    /// <summary>
    /// The source is the root dictionary, not the catalog; the catalog sits inside it and is
    /// reached through GetCatalog.
    /// </summary>
    internal override ObjectSource Source
    {
        get
        {
            return rootDictionary;
        }
    }

    internal override PdfDictionary GetNativeDictionary()
    {
        return rootDictionary;
    }

    internal override Document4 FileSource
    {
        get
        {
            return fileSource;
        }
    }

    /// <summary>
    /// Builds the default settings once and keeps them, so later edits to the returned object
    /// persist until SetSaveOptions replaces it.
    /// </summary>
    public SaveSettings GetSaveOptions()
    {
        return saveSettings ?? (saveSettings = SaveSettings.CreateDefault().Build());
    }

    public void SetSaveOptions(SaveSettings value)
    {
        // Null is rejected, so after this call GetSaveOptions never has to rebuild defaults.
        saveSettings = value ?? throw new ArgumentNullException(StringTable.Get(-1061127573));
    }

    /// <summary>
    /// The catalog lives in the root dictionary under ContentDictionary.Resources. Nearly every
    /// accessor starts here, so a catalog must exist, from CreateCatalog or from loading, before
    /// they are used.
    /// </summary>
    internal PdfDictionary GetCatalog()
    {
        return (PdfDictionary)rootDictionary.GetValue(ContentDictionary.Resources);
    }

    private void SetCatalog(PdfDictionary catalog)
    {
        rootDictionary.SetValue(ContentDictionary.Resources, catalog);
    }

    /// <summary>
    /// Stored in the root dictionary rather than the catalog; setting null passes null to SetValue.
    /// </summary>
    public GuidPair FileIdentifier
    {
        get
        {
            return GetFileIdentifier();
        }
        internal set
        {
            rootDictionary.SetValue(ContentDictionary.OptionalBounds, value?.Source);
        }
    }

    /// <summary>
    /// An identifier can be assigned only once, and an empty GUID is refused. On a new document
    /// with no identifier, a non-empty GUID creates and stores a pair, which is returned.
    /// </summary>
    public GuidPair AssignFileId(Guid id)
    {
        if (FileIdentifier != null)
        {
            throw new InvalidOperationException(MessageFormatter2.Format(StringTable.Get(-1061127554)));
        }
        if (id == Guid.Empty)
        {
            throw new ArgumentException(StringTable.Get(-1061127607));
        }
        return FileIdentifier = GuidPair.Create(id);
    }

    public DocumentInfo GetDocumentInfo()
    {
        if (documentInfo == null)
        {
            // Bound to ContentDictionary.Contents in the root dictionary, not to a catalog key.
            documentInfo = new DocumentInfo(ColorSourceProvider.Create(this, ContentDictionary.Contents));
        }
        return documentInfo;
    }

    /// <summary>
    /// Takes the higher of the version in the header and the version the content requires.
    /// </summary>
    public PdfVersion? GetVersion()
    {
        return ValueExtensions.Max(GetHeaderVersion(), GetRequiredVersion());
    }

    public void SetVersion(PdfVersion? version)
    {
        // Writes the invariant code of the version, or null when no version is given.
        GetCatalog().SetValue(versionKey, version.HasValue ? EnumMapper.ToInvCode<PdfVersion>(version.Value) : null);
    }

    internal PdfVersion? GetVersionFromCatalog()
    {
        // The structure key is tested first, so a catalog holding both keys reports 1.7, which
        // matches the higher minimum version of the two descriptors.
        PdfDictionary catalog = GetCatalog();
        if (catalog.ContainsKey(structureKey.GetName()))
        {
            return PdfVersion.PDF_1_7;
        }
        if (catalog.ContainsKey(namesKey.GetName()))
        {
            return PdfVersion.PDF_1_5;
        }
        return null;
    }

    internal void SetRootPages([AllowNull] PageCollection pages)
    {
        // A null collection passes null to SetValue for the pages entry.
        GetCatalog().SetValue(pagesKey, pages?.GetDictionary());
    }

    public PageTree GetPageTree()
    {
        return pageTree ?? (pageTree = new PageTree(new ObjectStore(this, pageTreeKey)));
    }

    internal ResourceCollection GetResources2()
    {
        // Goes through ViewerSettingsStore, so the bound dictionary is the editable version of the
        // stored one.
        return resources ?? (resources = new ResourceCollection(new ViewerSettingsStore(this, resourcesKey)));
    }

    public EntryCollection GetPageList()
    {
        return GetPageTree().GetEntries();
    }

    /// <summary>
    /// Looks the name up in the dictionary under destsKey and resolves the stored value before
    /// converting it. Null comes back when the catalog has no such dictionary or the name is
    /// absent.
    /// </summary>
    internal ExplicitDestination FindEntry(BinarySequence name)
    {
        PdfDictionary destinations = (PdfDictionary)GetCatalog().GetValue(destsKey);
        if (destinations == null)
        {
            return null;
        }
        PdfValue value;
        if (!destinations.TryGetValue(name, out value))
        {
            return null;
        }
        return ExplicitDestination.FromObject(value.Resolve());
    }

    public WidgetAnnotation2 GetViewerPreferences()
    {
        if (viewerPreferences == null)
        {
            viewerPreferences = new WidgetAnnotation2(new ObjectStore(this, viewerPreferencesKey));
        }
        return viewerPreferences;
    }

    public void SetPageMode(PageModeKind mode)
    {
        // The default enum value writes null instead of a code, so the default mode is kept out of
        // the catalog; SetDisplayMode below follows the same rule.
        GetCatalog().SetValue(pageModeKey, mode != default(PageModeKind) ? EnumMapper.ToInvCode<PageModeKind>(mode) : null);
    }

    public void SetDisplayMode(DisplayModeKind mode)
    {
        GetCatalog().SetValue(displayModeKey, mode != default(DisplayModeKind) ? EnumMapper.ToInvCode<DisplayModeKind>(mode) : null);
    }

    internal bool HasOutlineRoot()
    {
        // Checks only that the key exists, without creating the outline wrapper that GetOutlines
        // would create.
        return GetCatalog().ContainsKey(outlinesKey.GetName());
    }

    public PdfItemList GetOutlines()
    {
        if (outlines == null)
        {
            outlines = new PdfItemList(new ObjectStore(this, outlinesKey));
        }
        return outlines;
    }

    public AcroFormField GetAcroForm()
    {
        if (acroForm == null)
        {
            acroForm = new AcroFormField(this, new ObjectStore(this, AcroFormKey));
            // Registration runs once, when the form wrapper is first created; later calls return
            // the cached instance.
            RegisterAcroForm(acroForm);
        }
        return acroForm;
    }

    public override XmlElementStore Metadata
    {
        get
        {
            // If the metadata stream already has a wrapper on its dictionary, that wrapper is
            // returned. Otherwise a new store-bound instance is built on each call and is not
            // cached.
            IContentPackage package = ((PdfStream)GetCatalog().GetValue(ObjectBase.MetadataKey))?.GetDictionary().Wrapper;
            if (package == null)
            {
                return new XmlElementStore(new ObjectStore(this, ObjectBase.MetadataKey));
            }
            return (XmlElementStore)package;
        }
    }

    internal NameTree GetNames()
    {
        if (names == null)
        {
            names = new NameTree(new ObjectStore(this, namesKey));
        }
        return names;
    }

    public PdfPageLayout Structure
    {
        get
        {
            return GetStructure();
        }
        private set
        {
            // The editable version of the layout dictionary is stored, and a null layout passes
            // null.
            GetCatalog().SetValue(structureKey, value?.GetDictionary().GetEditableVersion(false));
        }
    }

    /// <summary>
    /// Clears every page, then creates a layout, initializes its cached actions and installs it as
    /// the structure entry. The layout is returned so callers can fill it in.
    /// </summary>
    public PdfPageLayout CreateFirstPage()
    {
        GetPageList().Clear();
        PdfPageLayout layout = PdfPageLayout.Create();
        layout.GetCachedActions().Initialize();
        Structure = layout;
        return layout;
    }

    private SignatureStore GetSignatureStore()
    {
        if (signatureStore == null)
        {
            signatureStore = new SignatureStore(this);
        }
        return signatureStore;
    }

    public SignatureDictionary GetAttachments()
    {
        return GetSignatureStore().GetPrimary();
    }

    /// <summary>
    /// Only null is accepted here, and any other value throws; internal code sets a real value
    /// through SetAttachmentsCore.
    /// </summary>
    public void SetAttachments(SignatureDictionary value)
    {
        if (value != null)
        {
            throw new InvalidOperationException(StringTable.Get(-1061127285));
        }
        GetSignatureStore().SetPrimary(value);
    }

    internal void SetAttachmentsCore(SignatureDictionary value)
    {
        GetSignatureStore().SetPrimary(value);
    }

    public PageResources GetEmbeddedFiles()
    {
        if (embeddedFiles == null)
        {
            embeddedFiles = new PageResources(new ObjectStore(this, embeddedFilesKey));
        }
        return embeddedFiles;
    }

    public OutputIntentCollection GetOutputIntents()
    {
        // Uses DocumentCatalogStore, which resolves the catalog both when finding and when
        // creating the collection's source.
        return outputIntents ?? (outputIntents = new OutputIntentCollection(new DocumentCatalogStore(this, OutputIntentCollection.Key)));
    }

    internal string Language
    {
        get
        {
            // Returns null when the entry is missing; the setter stores the value as a string
            // object built from text.
            return ((PdfString)GetCatalog().GetValue(languageKey))?.ToString();
        }
        set
        {
            GetCatalog().SetValue(languageKey, PdfString.FromText(value));
        }
    }

    internal string DisplayName
    {
        get;
    }

    internal PdfDictionary GetInfoDictionary()
    {
        return (PdfDictionary)GetCatalog().GetValue(infoKey);
    }

    internal bool HasAcroForm()
    {
        // Checks only the cached form, so this is false until GetAcroForm has created it, even if
        // the catalog has a form entry.
        return acroForm?.GetSignatureSource() != null;
    }

    internal ContentBuilder GetContentBuilder()
    {
        // Built lazily with no second argument; FlushContent does nothing until this has been
        // called.
        return contentBuilder ?? (contentBuilder = new ContentBuilder(this, null));
    }

    internal ShapeRenderer2 GetLogicalStructure()
    {
        return logicalStructure ?? (logicalStructure = new ShapeRenderer2(this));
    }

    internal void FlushContent()
    {
        contentBuilder?.Flush();
    }

    /// <summary>
    /// The four text-run helpers differ only in how the font descriptor is looked up by name,
    /// family or default, and all route through AddFont.
    /// </summary>
    internal FontBase AddTextRun(string name)
    {
        return AddFont(FontDefaults.FromName(name));
    }

    internal FontBase AddTextRunWithMode(string name)
    {
        return AddFont(FontDefaults.FromNameWithStyle(name, FontStyleFlags.None));
    }

    internal FontBase AddTextRunAs(string name)
    {
        return AddFont(FontDefaults.FromFamily(name));
    }

    internal FontBase AddBlankRun()
    {
        return AddFont(FontDefaults.GetDefault());
    }

    /// <summary>
    /// A null descriptor yields null. Otherwise the content builder supplies the font, and the
    /// parent of the font's source object is given this document's root dictionary as owner.
    /// </summary>
    private FontBase AddFont(FontDescriptor2 descriptor)
    {
        if (descriptor != null)
        {
            FontBase font = GetContentBuilder().GetFont(descriptor);
            GetNativeDictionary().AssignDictionaryOwner(font.GetSourceObject().ParentObject);
            return font;
        }
        return null;
    }

    /// <summary>
    /// The image context and shape state set here are what PrepareForWrite flushes and commits
    /// before any write.
    /// </summary>
    internal ImageContext GetCache()
    {
        return imageContext;
    }

    internal void SetCache(ImageContext context)
    {
        imageContext = context;
    }

    internal ShapeElementBase GetState()
    {
        return shapeState;
    }

    internal void SetState(ShapeElementBase state)
    {
        shapeState = state;
    }

    /// <summary>
    /// Passing null drops the source, so first detach it and copy into the save settings what came
    /// from it: the required version if none is set, the source's cross-reference kind if none is
    /// set, and a clone of an encryption handler that reports a read-only document. Passing null
    /// needs a current source, because fileSource.Detach is called on it.
    /// </summary>
    internal void SetFileSource(Document4 source)
    {
        if (source == null)
        {
            fileSource.Detach();
            if (!GetSaveOptions().GetVersion().HasValue)
            {
                GetSaveOptions().SetVersion(GetRequiredVersion());
            }
            if (!GetSaveOptions().CrossReferenceKind.HasValue)
            {
                GetSaveOptions().CrossReferenceKind = fileSource.Node.CreateTypeDefinition();
            }
            EncryptionHandler handler = GetSaveOptions().Encryption as EncryptionHandler;
            if (handler != null && handler.IsReadOnlyDocument())
            {
                GetSaveOptions().Encryption = handler.Clone();
            }
        }
        fileSource = source;
    }

    internal override void InitializeDefault()
    {
        CreateCatalog();
        SetRootPages(PageCollection.Create());
        // Sets the default media box of the root pages from bounds 0, 0, 595.32, 841.92.
        GetPages().SetDefaultMediaBox(0d, 0d, 595.32, 841.92);
    }

    private void CreateCatalog()
    {
        PdfDictionary catalog = PdfDictionary.Create();
        // Marks the new dictionary with the catalog type before it is stored in the root
        // dictionary.
        PdfObjectHelper.SetType(catalog, PdfObjectType2.Catalog, true, PdfObjectType2.Catalog);
        SetCatalog(catalog);
    }

    /// <summary>
    /// The path and stream openers check their arguments, then hand off to the default loader or to
    /// the given format.
    /// </summary>
    public static PdfDocument OpenFile(string path)
    {
        Guard2.NotNull(path, StringTable.Get(-1060724560));
        return LoadFormat.Load(path, null);
    }

    public static PdfDocument OpenFileWith(string path, LoadFormat format)
    {
        Guard2.NotNull(path, StringTable.Get(-1060724560));
        Guard2.NotNull(format, StringTable.Get(-1060722472));
        return format.Load(path, null, null, true);
    }

    public static PdfDocument OpenStream(Stream stream)
    {
        Guard2.NotNull(stream, StringTable.Get(-1060723926));
        return LoadFormat.Load(null, stream);
    }

    public static PdfDocument OpenStreamWith(Stream stream, LoadFormat format)
    {
        Guard2.NotNull(stream, StringTable.Get(-1060723926));
        Guard2.NotNull(format, StringTable.Get(-1060722472));
        return format.Load(null, stream, null, false);
    }

    public void Refresh()
    {
        // Does nothing for documents without a source.
        fileSource?.Refresh();
    }

    private void ResetCaches()
    {
        // Clears the root dictionary and drops the cached wrappers so each getter rebinds to the
        // data reattached afterwards.
        rootDictionary.Clear();
        documentInfo = null;
        viewerPreferences = null;
        outlines = null;
        acroForm = null;
        names = null;
        embeddedFiles = null;
        layoutContext.Reset(0);
        contentBuilder = null;
        logicalStructure = null;
        imageContext = null;
        shapeState = null;
    }

    /// <summary>
    /// Order matters: detach from the cursor, raise closed, reset caches, then reattach so the
    /// cursor fills the cleared root dictionary again. Without a source, nothing happens.
    /// </summary>
    public void ReloadFromSource()
    {
        if (fileSource != null)
        {
            NodeCursor cursor = fileSource.Node.GetCursor();
            cursor.Detach(this);
            RaiseClosed();
            ResetCaches();
            cursor.Attach(this);
            OnLoaded();
        }
    }

    public bool IsKeepOpen()
    {
        return keepOpen;
    }

    public void SetKeepOpen(bool value)
    {
        keepOpen = value;
    }

    public void Close()
    {
        CloseCore(IsKeepOpen());
    }

    /// <summary>
    /// Detaches from the source cursor and releases the shared context only when this node is the
    /// context's read stream. The closed event is raised in every case, including documents with no
    /// source.
    /// </summary>
    internal void CloseCore(bool release)
    {
        DataNode node = fileSource?.Node;
        if (node != null)
        {
            node.GetCursor().Detach(this);
            if (ReferenceEquals(node, node.Context().GetReadStream()))
            {
                node.Context().Release(release);
            }
        }
        RaiseClosed();
    }

    private void RaiseClosed()
    {
        // The attach link is detached before handlers run, so handlers see the document already
        // unlinked.
        attachLink?.Detach();
        closedHandler?.Invoke(this, EventArgs.Empty);
    }

    public void Dispose()
    {
        Close();
    }

    [ComVisible(true)]
    public void Save()
    {
        // Save needs a source whose base stream can be written to.
        if (fileSource == null)
        {
            throw new InvalidOperationException(StringTable.Get(-1061127115));
        }
        if (!fileSource.Node.Context().GetBaseStream().CanWrite)
        {
            throw new InvalidOperationException(StringTable.Get(-1061118215));
        }
        ResourceWrapper resource = fileSource.Node.Context();
        // A values object that differs from the current encryption dictionary means encryption
        // changed, so the file is rewritten from the start offset. With a start offset of 1024 the
        // stream is cut to 1024 bytes and writing resumes there. Append-only signature flags
        // forbid this path.
        if (!ReferenceEquals(resource.GetValues(), saveSettings.Encryption?.GetDictionary()))
        {
            if ((GetAcroForm().GetSignatureFlags() & SignatureFlags.AppendOnly) != 0)
            {
                throw new InvalidOperationException(StringTable.Get(-1061126774));
            }
            long length = resource.GetDictionary().GetStartOffset();
            BackingStream stream = resource.GetBaseStream();
            Refresh();
            CloseCore(false);
            stream.SetLength(length);
            stream.Position = length;
            SaveCore(stream);
            return;
        }
        // With unchanged encryption on an encrypted source, the stored document id must equal the
        // hex form of the identifier's first bytes; an absent identifier compares against an empty
        // byte array.
        if (resource.GetValues() != null)
        {
            PdfString currentId = resource.GetReadStream().GetDocumentId();
            PdfString expectedId = PdfString.FromBytes(StringEncoding.Hexadecimal, FileIdentifier?.GetFirstBytes() ?? Array.Empty<byte>());
            if (!currentId.Equals(expectedId))
            {
                throw new InvalidOperationException(StringTable.Get(-1061126909));
            }
        }
        PrepareForWrite();
        // Writes through the source node's parser into the same resource.
        fileSource.Node.Parse(this, resource).Execute();
    }

    [ComVisible(false)]
    public void SaveAs(string path)
    {
        // The format is derived from the path together with the current save options.
        SaveAsWith(path, SaveFormat.FromFilePath(GetSaveOptions(), path));
    }

    [ComVisible(false)]
    public void SaveAsWith(string path, SaveFormat format)
    {
        Guard2.NotNull(path, StringTable.Get(-1060724560));
        Guard2.NotNull(format, StringTable.Get(-1060722472));
        format.Save(this, null, path);
    }

    [ComVisible(false)]
    public void SaveTo(Stream stream)
    {
        Guard2.NotNull(stream, StringTable.Get(-1060723926));
        if (!stream.CanWrite)
        {
            throw new ArgumentException(StringTable.Get(-1061118215), StringTable.Get(-1061126473));
        }
        // The caller's stream is checked for writability, then wrapped in a BackingStream with no
        // path.
        SaveCore(new BackingStream(null, stream, true));
    }

    [ComVisible(false)]
    public void SaveToWith(Stream stream, SaveFormat format)
    {
        Guard2.NotNull(stream, StringTable.Get(-1060723926));
        Guard2.NotNull(format, StringTable.Get(-1060722472));
        format.Save(this, stream, null);
    }

    internal void SaveToPath(string path)
    {
        Guard2.NotNull(path, StringTable.Get(-1060724560));
        // A layout processor filter on the source is completed before the file at the path is
        // opened for writing.
        DefaultLayoutProcessor processor = fileSource?.Node.Context().GetFilter() as DefaultLayoutProcessor;
        if (processor != null)
        {
            processor.Complete();
        }
        SaveCore(BackingStream.Open(path, true, true));
    }

    private System.Windows.Xps.Packaging.XpsDocument ConvertToXps(XpsExportOptions options)
    {
        // The drawing session is disposed once the XPS document has been built.
        using (DrawingSession session = new DrawingSession(this, options, ObjectSource2.WPF, DocumentPartKind.None, DeviceKind.Screen, true, true))
        {
            return new XpsBuilder(new GlyphDrawingContext(new RenderOptions2(null, TextEncodings.Default), session, false, false, true, true)).Build(this);
        }
    }

    private System.Windows.Media.ImageSource ConvertToImage(EncodeOptions options)
    {
        using (DrawingSession session = new DrawingSession(this, options, ObjectSource2.WPF, null, DeviceKind.Screen, true, true))
        {
            // Renders one page starting at the options' page index; the alpha flag is taken from
            // whether the options use alpha.
            GlyphDrawingContext context = new GlyphDrawingContext(new RenderOptions2(null, TextEncodings.Default), session, !ExportHelper.UsesAlpha(options), false, false, true);
            context.SetScale(0d);
            return new PageRenderer(options, context).Render(ExportHelper.GetPageRange(this, options.GetPageIndex(), 1));
        }
    }

    public void Print()
    {
        PrintTo(null);
    }

    public void PrintTo(string printerName)
    {
        PrintWithSettings(printerName, null);
    }

    /// <summary>
    /// Missing settings get defaults, and pending changes are written before the guard, attachment
    /// and canvas scopes are entered. These scopes are disposed in reverse order after printing, on
    /// the current thread or on an STA thread when WPF support asks for one.
    /// </summary>
    public void PrintWithSettings(string printerName, PrintSettings settings)
    {
        bool useSeparateThread = WpfSupport.RequireSupport(true);
        if (settings == null)
        {
            settings = new PrintSettings();
        }
        PrepareForWrite();
        using (new DocumentGuard(this))
        using (new AttachmentScope(this))
        using (Canvas2.Enter(this))
        {
            if (useSeparateThread)
            {
                ComputeBase.RunOnStaThread<string, PrintSettings>(PrintCore, printerName, settings, false);
                return;
            }
            PrintCore(printerName, settings);
        }
    }

    private void PrintCore(string printerName, PrintSettings settings)
    {
        // The page range comes from the settings' start and end pages, and drawing uses a
        // printer-device session scaled by the settings' resolution.
        Document2 range = ExportHelper.CreateRange(this, settings.GetPageStart(), settings.GetPageEnd());
        using (DrawingSession session = new DrawingSession(this, null, ObjectSource2.WPF, DocumentPartKind.None, DeviceKind.Printer, true, true))
        {
            System.Printing.PrintTicket ticket = settings.GetTicket();
            PrintQueue2 queue = settings.GetQueue();
            GlyphDrawingContext context = new GlyphDrawingContext(new RenderOptions2(null, TextEncodings.Default), session, false, false, true, true);
            context.SetResolution(settings.GetResolutionScale());
            new XpsPrintJobSource(ticket, queue, context, settings.GetJobName()).Write(range, printerName, null);
        }
    }

    /// <summary>
    /// Linking to itself is ignored. A link to a different target is detached first, and a new link
    /// is created only when none remains.
    /// </summary>
    internal void AttachTo(PdfDocument target)
    {
        if (!ReferenceEquals(target, this))
        {
            if (attachLink != null && !ReferenceEquals(attachLink.GetTarget(), target))
            {
                attachLink.Detach();
            }
            if (attachLink == null)
            {
                CreateLink(target);
            }
        }
    }

    /// <summary>
    /// An existing link to the same target is reused. Otherwise the target must be non-null and
    /// must not be this document.
    /// </summary>
    internal AttachMode CreateLink(PdfDocument target)
    {
        if (attachLink != null && ReferenceEquals(attachLink.GetTarget(), target))
        {
            return attachLink;
        }
        Guard2.NotNull(target, StringTable.Get(-1061126518));
        if (ReferenceEquals(target, this))
        {
            throw new ArgumentException(StringTable.Get(-1061126505), StringTable.Get(-1061126604));
        }
        new AttachMode(target, this).Attach();
        return attachLink;
    }

    public PdfDocument Clone()
    {
        // Pending cache and state changes are written first so the copy includes them; the clone
        // has no source and no cached wrappers.
        PrepareForWrite();
        return new PdfDocument(rootDictionary.Copy(false));
    }

    public override string ToString()
    {
        // Falls back to the default text when there is no source or the stream has no location.
        return fileSource?.Node.Context().GetBaseStream().Location?.ToString() ?? base.ToString();
    }

    /// <summary>
    /// On any failure, the reader's resource is released when requested, and the original exception
    /// is rethrown with its stack.
    /// </summary>
    internal static PdfDocument OpenWithOptions(string path, Stream stream, Uri baseUri, LoadOptions options, bool releaseOnError)
    {
        DocumentReaderBase reader = DocumentReaderBase.Create(path, stream, baseUri, options);
        try
        {
            return OpenCore(reader);
        }
        catch
        {
            if (releaseOnError)
            {
                reader.GetResource().Release(true);
            }
            throw;
        }
    }

    /// <summary>
    /// The reader runs first, then its read stream's cursor fills a new empty document, and save
    /// settings are seeded from the loaded cross-reference type, encryption and parse options.
    /// </summary>
    private static PdfDocument OpenCore(DocumentReaderBase reader)
    {
        LoadOptions options = reader.GetOptions();
        reader.Execute();
        PdfDocument document = new PdfDocument(PdfDictionary.Create());
        reader.GetResource().GetReadStream().GetCursor().Attach(document);
        EncryptionDictionary encryption = (EncryptionDictionary)reader.GetResource().GetValues()?.Wrapper;
        ParseOptions parseOptions = reader.GetResource().GetXref().GetOptions();
        document.SetSaveOptions(options.CreateSaveSettings(document.fileSource?.Node.CreateTypeDefinition(), encryption, parseOptions.FirstOption, parseOptions.SecondOption));
        // Only for encryption that reports string identity: the contents and certification-version
        // keys of the three stored signatures are marked done in a deferred write set.
        if (encryption != null && encryption.IsStringIdentity())
        {
            using (CrossReferenceParser.DeferredWriteSet deferredWrites = reader.GetResource().GetXref().BeginDeferredWrites(new BinarySequence[] { SignatureDictionary.ContentsKey.GetName(), CertificationSignature.CertificationVersionField.GetName() }))
            {
                SignatureStore store = document.GetSignatureStore();
                MarkSignatureDone(deferredWrites, store.GetPrimary());
                MarkSignatureDone(deferredWrites, store.GetSecondary());
                MarkSignatureDone(deferredWrites, store.GetTertiary());
                // With append-only flags, every signature field in the form tree is marked as
                // well.
                if ((document.GetAcroForm().GetSignatureFlags() & SignatureFlags.AppendOnly) != 0)
                {
                    using (AnnotationCollection2.AnnotationTreeEnumerator fields = document.GetAcroForm().GetChildren().CreateAnnotationEnumerator())
                    {
                        while (fields.MoveNext())
                        {
                            FieldSnapshot field = fields.Current;
                            if (field.GetControlKind() == ControlKind.Signature)
                            {
                                MarkSignatureDone(deferredWrites, ((ShapeOwner)field).Signature);
                            }
                        }
                    }
                }
            }
        }
        document.OnLoaded();
        // A start of 0 with an end of int.MaxValue means the whole document, so pages are trimmed
        // only when the load options narrow that range.
        if (options.GetStartPage() != 0 || options.GetEndPage() != int.MaxValue)
        {
            document.GetPages().KeepRange(options.GetStartPage(), options.GetEndPage());
        }
        return document;
    }

    /// <summary>
    /// A null signature is skipped. Otherwise its contents key is marked, then the
    /// certification-version key of each reference; a null reference passes a null dictionary.
    /// </summary>
    private static void MarkSignatureDone(CrossReferenceParser.DeferredWriteSet deferredWrites, SignatureDictionary signature)
    {
        if (signature != null)
        {
            deferredWrites.MarkDone(signature.GetDictionary(), SignatureDictionary.ContentsKey.GetName());
            IList<CertificationSignature> references = signature.ReferenceList;
            if (references != null)
            {
                foreach (CertificationSignature reference in references)
                {
                    deferredWrites.MarkDone(reference?.GetDictionary(), CertificationSignature.CertificationVersionField.GetName());
                }
            }
        }
    }

    private void OnLoaded()
    {
    }

    private void SaveCore(BackingStream stream)
    {
        // An append-only source is first copied whole into the target, then saved through Save;
        // changed encryption is refused here as well. Every other case writes the whole document
        // with a new writer.
        if ((GetAcroForm().GetSignatureFlags() & SignatureFlags.AppendOnly) != 0 && fileSource != null)
        {
            ResourceWrapper resource = fileSource.Node.Context();
            if (!ReferenceEquals(resource.GetValues(), saveSettings.Encryption?.GetDictionary()))
            {
                throw new InvalidOperationException(StringTable.Get(-1061126774));
            }
            resource.GetBaseStream().TransferTo(stream);
            Save();
            return;
        }
        PrepareForWrite();
        PdfWriter2.Create(this, new ResourceWrapper(stream)).Execute();
    }

    /// <summary>
    /// The image store is flushed before shape state is committed; writing, printing and cloning
    /// all call this first.
    /// </summary>
    internal void PrepareForWrite()
    {
        GetCache()?.GetStore().Flush(false, false);
        GetState()?.Commit(false);
    }

    Document2 IResourceOwner.GetResources()
    {
        return this;
    }

    IResourceOwner Document2.GetResourceOwner()
    {
        return this;
    }

    int Document2.PageCount
    {
        get
        {
            // Pages are counted from the collection, and GetFirstPageIndex below always reports 0.
            return GetPages().Count;
        }
    }

    PropertySource Document2.GetPropertySource()
    {
        return this;
    }

    int Document2.GetFirstPageIndex()
    {
        return 0;
    }

    Document2 Document2.GetRootDocument()
    {
        return this;
    }

    PageSize Document2.GetPageSize(int index)
    {
        // Uses the screen-device size, while GetPageSetup uses the printer-device size.
        Size3 size = GetPages()[index].GetSize(DeviceKind.Screen);
        return new PageSize(size.GetWidth(), size.GetHeight());
    }

    Padding Document2.GetPagePadding(int index, object context)
    {
        return Padding.CreateEmpty();
    }

    void Document2.DrawPage(int index, object target, object context)
    {
        DrawingContextBase drawingContext = (DrawingContextBase)context;
        using (RenderTarget renderTarget = drawingContext.CreateTarget(target))
        {
            // Depends on the drawingSession field, so a session must be assigned before this runs.
            drawingSession.DrawPrimitive(index, renderTarget, drawingContext);
        }
    }

    IPageSetup Document2.GetPageSetup(int index, IPageSetup current)
    {
        Size3 size = GetPages()[index].GetSize(DeviceKind.Printer);
        // The current setup is reused when its left and right equal the printer width and height.
        // Otherwise a new one is built with the width as left and the height as right, enabled
        // only when width exceeds height, so 842 by 595 yields enabled.
        if (current == null || current.GetLeft() != size.GetWidth() || current.GetRight() != size.GetHeight())
        {
            ExportOptions setup = new ExportOptions();
            setup.SetLeft(size.GetWidth());
            setup.SetRight(size.GetHeight());
            setup.SetEnabled(size.GetWidth() > size.GetHeight());
            return setup;
        }
        return current;
    }

    object Document2.GetService(Type serviceType)
    {
        return null;
    }

    string PropertySource.GetCategory()
    {
        return null;
    }

    string PropertySource.GetCreator()
    {
        return GetDocumentInfo().GetCreator();
    }

    string PropertySource.GetProducer()
    {
        return GetDocumentInfo().GetProducer();
    }

    string PropertySource.GetLanguage()
    {
        return Language;
    }

    bool PropertySource.IsFullScreen()
    {
        return GetDisplayMode() == DisplayModeKind.FullScreen;
    }

    bool PropertySource.ShowsOutlines()
    {
        return GetDisplayMode() == DisplayModeKind.UseOutlines;
    }

    IEnumerable<KeyValuePair<string, string>> PropertySource.GetProperties()
    {
        // A fixed set of info entries plus one scalar catalog value; dates are written in UTC with
        // the invariant culture, and entries whose value is null are dropped.
        KeyValuePair<string, string>[] properties = new KeyValuePair<string, string>[]
        {
            new KeyValuePair<string, string>(StringTable.Get(-1060958887), GetDocumentInfo().GetKeywords()),
            new KeyValuePair<string, string>(StringTable.Get(-1060962131), FormatUtcDate(GetDocumentInfo().GetCreationDate())),
            new KeyValuePair<string, string>(StringTable.Get(-1060962252), FormatUtcDate(GetDocumentInfo().GetModificationDate())),
            new KeyValuePair<string, string>(StringTable.Get(-1060681523), GetDocumentInfo().GetCreator()),
            new KeyValuePair<string, string>(StringTable.Get(-1060923640), GetCatalog().TryGetValue(BinarySequence.Parse(StringTable.Get(-1060772199)), out PdfValue value) && value.IsScalar() ? value.ToString() : null),
            new KeyValuePair<string, string>(StringTable.Get(-1060958530), GetDocumentInfo().GetTitle()),
            new KeyValuePair<string, string>(StringTable.Get(-1061127810), GetDocumentInfo().GetAuthor()),
            new KeyValuePair<string, string>(StringTable.Get(-1060958552), GetDocumentInfo().GetSubject())
        };
        return Array.FindAll(properties, property => property.Value != null);
    }

    private static string FormatUtcDate(DateTimeOffset? date)
    {
        if (!date.HasValue)
        {
            return null;
        }
        // Null dates stay null; other dates are converted to UTC before formatting with a fixed
        // pattern.
        return date.Value.UtcDateTime.ToString(StringTable.Get(-1060923863), CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Lazily walks the info dictionary, yielding booleans, integers as integers and other numbers
    /// as doubles. Strings are skipped for seven standard keys; the rest become UTC dates when they
    /// parse as dates, or text otherwise. Other value kinds yield nothing.
    /// </summary>
    IEnumerable<KeyValuePair<string, object>> PropertySource.GetCustomProperties()
    {
        PdfDictionary info = PdfObjectHelper.GetDictionary(GetDocumentInfo());
        if (info == null)
        {
            yield break;
        }
        using (PdfDictionary.AttributeEnumerator entries = info.GetAttributeEnumerator())
        {
            while (entries.MoveNext())
            {
                NamedValue entry = entries.Current;
                BinarySequence name = entry.GetName();
                PdfValue value = entry.GetValue();
                switch (value.GetKind())
                {
                    case ValueKind.Boolean:
                        yield return new KeyValuePair<string, object>(name.ToString(), ((BooleanValue)entry.GetValue()).GetBoolValue());
                        break;
                    case ValueKind.Number:
                        {
                            NumericValue number = (NumericValue)value;
                            if (number.IsInteger())
                            {
                                yield return new KeyValuePair<string, object>(name.ToString(), ((PdfInteger)number).GetValue());
                            }
                            else
                            {
                                yield return new KeyValuePair<string, object>(name.ToString(), number.GetDouble());
                            }
                            break;
                        }
                    case ValueKind.String:
                        {
                            string key = name.ToString();
                            if (key == StringTable.Get(-1060958530) || key == StringTable.Get(-1060958887) || key == StringTable.Get(-1060962172)
                                || key == StringTable.Get(-1061127832) || key == StringTable.Get(-1060962153) || key == StringTable.Get(-1060958552)
                                || key == StringTable.Get(-1061127810))
                            {
                                break;
                            }
                            PdfString text = (PdfString)value;
                            DateTimeOffset date;
                            if (PdfExtensions.TryParseDate(text, out date))
                            {
                                yield return new KeyValuePair<string, object>(key, date.UtcDateTime);
                            }
                            else
                            {
                                yield return new KeyValuePair<string, object>(key, text.ToString());
                            }
                            break;
                        }
                }
            }
        }
    }

    string PropertySource.GetStringProperty(string name, string[] arguments)
    {
        // Only four names are recognized; any other name returns null.
        if (name == StringTable.Get(-1060962153))
        {
            return GetDocumentInfo().GetCreator();
        }
        if (name == StringTable.Get(-1060958887))
        {
            return GetDocumentInfo().GetKeywords();
        }
        if (name == StringTable.Get(-1060958552))
        {
            return GetDocumentInfo().GetSubject();
        }
        if (name == StringTable.Get(-1060958530))
        {
            return GetDocumentInfo().GetTitle();
        }
        return null;
    }

    DateTime? PropertySource.GetDateProperty(string name, string[] arguments)
    {
        DateTimeOffset? date;
        // Only the creation and modification names are recognized; a missing date also gives null,
        // and found dates come back in UTC.
        if (name == StringTable.Get(-1060962131))
        {
            date = GetDocumentInfo().GetCreationDate();
        }
        else if (name == StringTable.Get(-1060962252))
        {
            date = GetDocumentInfo().GetModificationDate();
        }
        else
        {
            return null;
        }
        if (!date.HasValue)
        {
            return null;
        }
        return date.Value.UtcDateTime;
    }

    /// <summary>
    /// Binds a collection to a key in the owner's catalog. Both lookup and creation return the
    /// catalog, so it must already exist.
    /// </summary>
    private sealed class DocumentCatalogStore : CollectionBinding
    {
        private readonly PdfDocument owner;

        public DocumentCatalogStore(PdfDocument owner, VersionedName key) : base(key)
        {
            this.owner = owner;
        }

        protected override ObjectBase GetTarget()
        {
            return owner;
        }

        protected override PdfDictionary FindSource()
        {
            return owner.GetCatalog();
        }

        protected override PdfDictionary GetSourceOrDefault()
        {
            return owner.GetCatalog();
        }
    }

    /// <summary>
    /// Hands out the editable version of the bound dictionary; a null dictionary stays null.
    /// </summary>
    private sealed class ViewerSettingsStore : ObjectStore
    {
        internal ViewerSettingsStore(PdfDocument owner, VersionedName key) : base(owner, key)
        {
        }

        protected override DataNode2 ToHandle(PdfDictionary dictionary)
        {
            return dictionary?.GetEditableVersion(false);
        }
    }

    /// <summary>
    /// Base binding for the lazy wrappers: the owner is the source object, and both profile lookups
    /// resolve to the owner's current catalog.
    /// </summary>
    private class ObjectStore : ColorSourceProvider
    {
        private readonly PdfDocument owner;

        public ObjectStore(PdfDocument owner, VersionedName key) : base(key)
        {
            this.owner = owner;
        }

        protected override ObjectBase GetSource()
        {
            return owner;
        }

        protected override PdfDictionary ReadProfile()
        {
            return owner.GetCatalog();
        }

        protected override PdfDictionary ResolveProfile()
        {
            return owner.GetCatalog();
        }
    }
}
