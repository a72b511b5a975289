/*
 * Wraps a PDF dictionary held in the inherited dictionary field and exposes typed get and set
 * operations over keys described by static PdfKeyDescriptor instances. The static constructor
 * registers a factory with DataSource2, so a dictionary can be turned into a CacheSession. View
 * modes are stored either as one name under ViewKey, or as a custom name plus an indirect
 * dictionary of modes under ViewsKey. Sort order and tile scale share one settings subdictionary:
 * it is created when the first value is set and removed when a removal leaves it empty. The parent
 * schema is resolved through the owning document's entry table, and the layout helpers are created
 * lazily and cached for each instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

internal sealed partial class CacheSession : CidSystemInfoBase
{
    private static readonly PdfKeyDescriptor ParentReferenceKey;
    private static readonly PdfKeyDescriptor ViewKey;
    private static readonly PdfKeyDescriptor ViewsKey;
    private static readonly PdfKeyDescriptor ContextKey;
    private static readonly PdfKeyDescriptor SettingsKey;
    private static readonly PdfKeyDescriptor ModesKey;
    private static readonly PdfKeyDescriptor SortOrderKey;
    private static readonly PdfKeyDescriptor TileScaleKey;
    private static readonly Utf8Sequence CustomViewName;
    /// <summary>
    /// Compared by reference with GetContext() in CommitPendingView, which writes the context back
    /// and clears this field only when the two are the same object.
    /// </summary>
    private CacheContext pendingContext;
    private PairEnumerable detailsLayout;
    private ColorResourceCache tileLayout;
    private HiddenLayout hiddenLayout;

    /// <summary>
    /// Builds the key descriptors once, each with a name, an expected object type and a version.
    /// The factory registration lets DataSource2 build a CacheSession from a PdfDictionary.
    /// </summary>
    static CacheSession()
    {
        ParentReferenceKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865223779), PdfObjectType2.String, 379, PdfVersion.PDF_1_0);
        ViewKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864738946), PdfObjectType2.Name, 379, PdfVersion.PDF_1_0);
        ViewsKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864738973), PdfObjectType2.Dictionary, 0, PdfVersion.PDF_2_0);
        ContextKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864738989), PdfObjectType2.Dictionary, 0, PdfVersion.PDF_2_0);
        SettingsKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864739003), PdfObjectType2.Dictionary, 0, PdfVersion.PDF_2_0);
        ModesKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864738999), PdfObjectType2.NameOrArray, 0, PdfVersion.PDF_2_0, PdfRequirement.Required);
        SortOrderKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864740581), PdfObjectType2.Name, 0, PdfVersion.PDF_2_0);
        TileScaleKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865284992), PdfObjectType2.Number, 0, PdfVersion.PDF_2_0);
        CustomViewName = Utf8Sequence.Intern(ResourceStrings.GetString(-1865220367));
        DataSource2.Register(TypeFactory.Create(new Func<PdfDictionary, CacheSession>(source => new CacheSession(source))));
    }

    /// <summary>
    /// Sets the dictionary's Owner back to this wrapper, which is how the dictionary can reach its
    /// CacheSession.
    /// </summary>
    private CacheSession(PdfDictionary source)
    {
        dictionary = source;
        dictionary.Owner = this;
    }

    internal override DataSource2 Source
    {
        get
        {
            return dictionary;
        }
    }

    [SpecialName]
    internal override PdfDictionary AsDictionary()
    {
        return dictionary;
    }

    internal static CacheSession CreateDefault()
    {
        CacheSession session = new CacheSession(PdfDictionary.CreateIndirect(0));
        session.SetContext(CacheContext.CreateDefault());
        return session;
    }

    /// <summary>
    /// Returns null when the dictionary has no container; otherwise it casts the container's owner.
    /// </summary>
    private PdfDocument2 GetDocument()
    {
        return (PdfDocument2)(object)dictionary.Container?.Owner;
    }

    /// <summary>
    /// Stores the result of Copy(false) on the context's dictionary rather than the dictionary
    /// object itself. A null context passes null to SetInheritableValue.
    /// </summary>
    private void SetContext(CacheContext context)
    {
        dictionary.SetInheritableValue(ContextKey, context?.AsDictionary().Copy(false));
    }

    internal void CommitPendingView()
    {
        CacheContext context = GetContext();
        if ((object)context == (object)pendingContext)
        {
            SetContext(context);
            pendingContext = null;
        }
    }

    /// <summary>
    /// Builds the wrapper on first call and returns the same instance afterwards.
    /// </summary>
    public PairEnumerable GetDetailsLayout()
    {
        return detailsLayout ?? (detailsLayout = new PairEnumerable(this));
    }

    internal ByteSequence ParentReference
    {
        get
        {
            return (ByteSequence)(object)dictionary.GetInheritableValue(ParentReferenceKey);
        }
        set
        {
            dictionary.SetInheritableValue(ParentReferenceKey, value);
        }
    }

    public CacheEntry2 ParentSchema
    {
        get
        {
            // Returns null in three cases: no stored reference, no owning document, or a reference
            // the document's entries cannot resolve.
            ByteSequence reference = ParentReference;
            if (reference == null)
            {
                return null;
            }

            PdfDocument2 document = GetDocument();
            if (document == null)
            {
                return null;
            }

            CacheEntry2 entry;
            if (!document.GetEntries().TryGetEntry(reference, out entry))
            {
                return null;
            }

            return entry;
        }
        set
        {
            // A null value clears the reference. If there is no owning document, reference also
            // stays null, so a non-null value clears it too. With a document present, an entry the
            // document does not know throws ArgumentException and leaves the stored reference
            // unchanged.
            ByteSequence reference = null;
            if (value != null)
            {
                PdfDocument2 document = GetDocument();
                if (document != null && !document.GetEntries().TryGetKey(value, out reference)) throw new ArgumentException(StringFormatter.Format(ResourceStrings.GetString(-1864738884), value.GetFileNameText()), ResourceStrings.GetString(-1864738822));
            }

            ParentReference = reference;
        }
    }

    public FolderViewMode GetFirstView()
    {
        return GetViews()[0];
    }

    public void SetView(FolderViewMode view)
    {
        SetViews(new FolderViewMode[] { view });
    }

    /// <summary>
    /// Normalises the list and then picks a storage form. The list is cleared when it is null,
    /// empty, or only Details. A lone Tile or Hidden is written as a plain name. Anything else,
    /// such as [Details, Tile], writes CustomViewName plus an indirect dictionary whose modes entry
    /// is one name or an array of names.
    /// </summary>
    internal void SetViews(FolderViewMode[] views)
    {
        // Drops modes whose value is zero and removes duplicates, keeping first-seen order, so
        // [Tile, 0, Tile] becomes [Tile].
        FolderViewMode[] modes = views?.Where(mode => (uint)mode != 0u).Distinct().ToArray();
        if (modes == null || modes.Length == 0 || modes.Length == 1 && modes[0] == FolderViewMode.Details)
        {
            dictionary.Remove(ViewKey.GetKey());
            dictionary.Remove(ViewsKey.GetKey());
            return;
        }

        if (modes.Length == 1)
        {
            if (modes[0] == FolderViewMode.Tile || modes[0] == FolderViewMode.Hidden)
            {
                dictionary.SetInheritableValue(ViewKey, EnumConverter.ToName<FolderViewMode>(modes[0]));
                dictionary.Remove(ViewsKey.GetKey());
                return;
            }
        }

        dictionary.SetInheritableValue(ViewKey, CustomViewName);
        PdfDictionary viewsDictionary = PdfDictionary.Create(1);
        if (modes.Length == 1)
        {
            viewsDictionary.Add(ModesKey.GetKey(), EnumConverter.ToName<FolderViewMode>(modes[0]));
        }
        else
        {
            PdfArray names = PdfArray.Create(modes.Length);
            for (int i = 0; i < modes.Length; i++)
            {
                names.Add(EnumConverter.ToName<FolderViewMode>(modes[i]));
            }

            viewsDictionary.Add(ModesKey.GetKey(), names);
        }

        dictionary.SetInheritableValue(ViewsKey, IndirectObject.Create(viewsDictionary));
    }

    public ColorResourceCache GetTileLayout()
    {
        return tileLayout ?? (tileLayout = new ColorResourceCache(this));
    }

    public HiddenLayout GetHiddenLayout()
    {
        return hiddenLayout ?? (hiddenLayout = new HiddenLayout(this));
    }

    public PageCacheCollection GetSortInfo()
    {
        return GetContext().GetSortInfo();
    }

    public SortKeyCollection GetSortKeys()
    {
        return GetContext().GetSortKeys();
    }

    /// <summary>
    /// Passing null removes the sort-order entry. The settings dictionary is dropped only when that
    /// removal succeeded and left it empty. A value creates the settings dictionary on demand and
    /// writes the enum's name.
    /// </summary>
    public void SetSortOrder(Orientation2? order)
    {
        PdfDictionary settings = (PdfDictionary)(object)dictionary.GetInheritableValue(SettingsKey);
        if (!order.HasValue)
        {
            if (settings == null) return;
            if (settings.Remove(SortOrderKey.GetKey()) && settings.Count == 0)
            {
                dictionary.Remove(SettingsKey.GetKey());
                return;
            }
        }
        else
        {
            if (settings == null)
            {
                dictionary.SetInheritableValue(SettingsKey, settings = PdfDictionary.Create(1));
            }

            settings.SetInheritableValue(SortOrderKey, EnumConverter.ToName<Orientation2>(order.GetValueOrDefault()));
        }
    }

    public double? GetTileScale()
    {
        // Yields null when either the settings dictionary or its tile-scale entry is absent.
        return ((NumericObject)((PdfDictionary)(object)dictionary.GetInheritableValue(SettingsKey))?.GetInheritableValue(TileScaleKey))?.GetValue();
    }

    public void SetTileScale(double? scale)
    {
        PdfDictionary settings = (PdfDictionary)(object)dictionary.GetInheritableValue(SettingsKey);
        if (!scale.HasValue)
        {
            if (settings == null) return;
            if (settings.Remove(TileScaleKey.GetKey()) && settings.Count == 0)
            {
                dictionary.Remove(SettingsKey.GetKey());
                return;
            }
        }
        else
        {
            // Accepts 0 to 100 inclusive, so 100 is stored and 100.5 throws. The check runs before
            // the settings dictionary is created, so a rejected value changes nothing.
            if ((scale.GetValueOrDefault() < 0.0) & scale.HasValue || (scale.GetValueOrDefault() > 100.0) & scale.HasValue) throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864738833), scale, StringFormatter.FormatRange(0, 100));
            if (settings == null)
            {
                dictionary.SetInheritableValue(SettingsKey, settings = PdfDictionary.Create(1));
            }

            settings.SetInheritableValue(TileScaleKey, NumericObject.Create(scale.GetValueOrDefault()));
        }
    }
}
