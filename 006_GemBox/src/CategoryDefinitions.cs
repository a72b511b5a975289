/*
 * Wraps a PDF dictionary whose entries are sub-dictionaries, plus one array entry, and exposes
 * each group through a helper object that is created on first request and bound to this instance.
 * The static constructor defines eight key descriptors and registers a factory, so a bare
 * PdfDictionary of this kind can be turned back into this wrapper. The private constructor links
 * the dictionary back to its wrapper through the dictionary's cyty field. Normalize calls bxqd on
 * each helper whose key has entries, MergeFrom copies missing entries from another instance group
 * by group, and TrySplit copies the dictionary into a new wrapper when cptg reports true.
 */
using System;
using System.Diagnostics;

#nullable disable
internal sealed partial class CategoryDefinitions : CidSystemInfoBase, IPageSource
{
    /// <summary>
    /// Key descriptors filled by the static constructor: seven expect a Dictionary and
    /// ArrayKeySeven expects an Array, and all are Optional.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly PdfKeyDescriptor DictionaryKeyOne;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly PdfKeyDescriptor DictionaryKeyTwo;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly PdfKeyDescriptor DictionaryKeyThree;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly PdfKeyDescriptor DictionaryKeyFour;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly PdfKeyDescriptor DictionaryKeyFive;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly PdfKeyDescriptor DictionaryKeySix;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly PdfKeyDescriptor ArrayKeySeven;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly PdfKeyDescriptor DictionaryKeyEight;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PdfDictionary dictionary;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ExtGStateResourceHandler firstSet;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private NamedObjectResolver secondSet;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private eca thirdSet;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private GlyphKeyHandler fourthSet;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ebx fifthSet;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private DictionaryFormatter sixthSet;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bts seventhSet;

    static CategoryDefinitions()
    {
        // Each descriptor pairs a key name taken from the resource strings with its expected
        // object type, a flag value, a minimum PDF version and Optional. Key four needs PDF 1.3,
        // and key eight needs PDF 1.2 and carries flag 92 instead of 91.
        DictionaryKeyOne = new PdfKeyDescriptor(ResourceStrings.GetString(-1864705763), PdfObjectType2.Dictionary, 91, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
        DictionaryKeyTwo = new PdfKeyDescriptor(ResourceStrings.GetString(-1864702782), PdfObjectType2.Dictionary, 91, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
        DictionaryKeyThree = new PdfKeyDescriptor(ResourceStrings.GetString(-1865026214), PdfObjectType2.Dictionary, 91, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
        DictionaryKeyFour = new PdfKeyDescriptor(ResourceStrings.GetString(-1864705749), PdfObjectType2.Dictionary, 91, PdfVersion.PDF_1_3, PdfRequirement.Optional, null);
        DictionaryKeyFive = new PdfKeyDescriptor(ResourceStrings.GetString(-1864707416), PdfObjectType2.Dictionary, 91, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
        DictionaryKeySix = new PdfKeyDescriptor(ResourceStrings.GetString(-1865273080), PdfObjectType2.Dictionary, 91, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
        ArrayKeySeven = new PdfKeyDescriptor(ResourceStrings.GetString(-1864707430), PdfObjectType2.Array, 91, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
        DictionaryKeyEight = new PdfKeyDescriptor(ResourceStrings.GetString(-1865215338), PdfObjectType2.Dictionary, 92, PdfVersion.PDF_1_2, PdfRequirement.Optional, null);
        // Registers a delegate with DataSource2 so that code holding only a PdfDictionary can
        // build a CategoryDefinitions for it. This runs once, before the type is first used.
        DataSource2.bnmd(TypeFactory.axri<CategoryDefinitions>(new Func<PdfDictionary, CategoryDefinitions>(Factory.Instance.Create)));
    }

    private CategoryDefinitions(PdfDictionary dictionary)
    {
        this.dictionary = dictionary;
        // Back-link from the dictionary to its wrapper. ParentPageTree and the base
        // ParentDictionary read cyty on the parent dictionary reached through czfk.
        this.dictionary.cyty = this;
    }

    internal override DataSource2 Source => dictionary;

    internal override PdfDictionary AsDictionary()
    {
        return dictionary;
    }

    internal static CategoryDefinitions Create(bool indirect)
    {
        // An indirect dictionary is created with argument 0, otherwise a direct one. Initialize,
        // which the base class leaves empty and this class does not override, runs before the
        // wrapper is returned.
        CategoryDefinitions definitions = new CategoryDefinitions(indirect ? PdfDictionary.CreateIndirect(0) : PdfDictionary.Create());
        definitions.Initialize();
        return definitions;
    }

    public ExtGStateResourceHandler GetFirstSet()
    {
        // The null-coalescing assignment creates the helper on the first call only, so every later
        // call returns that same object. The other six getters follow the same pattern.
        return firstSet ?? (firstSet = new ExtGStateResourceHandler(this));
    }

    public NamedObjectResolver GetSecondSet()
    {
        return secondSet ?? (secondSet = new NamedObjectResolver(this));
    }

    public eca GetThirdSet()
    {
        return thirdSet ?? (thirdSet = new eca(this));
    }

    public GlyphKeyHandler GetFourthSet()
    {
        return fourthSet ?? (fourthSet = new GlyphKeyHandler(this));
    }

    public ebx GetFifthSet()
    {
        return fifthSet ?? (fifthSet = new ebx(this));
    }

    public DictionaryFormatter GetSixthSet()
    {
        return sixthSet ?? (sixthSet = new DictionaryFormatter(this));
    }

    public bts GetSeventhSet()
    {
        return seventhSet ?? (seventhSet = new bts(this));
    }

    internal void AddItem(PdfArray array)
    {
        // The array goes under ArrayKeySeven, the only Array-typed key, through the
        // inheritable-value setter.
        dictionary.SetInheritableValue(ArrayKeySeven, array);
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfDocument2 ParentPageTree => (PdfDocument2)Source.czfk?.cyty;

    public void Clear()
    {
        dictionary.Clear();
    }

    internal void Normalize()
    {
        // A helper is created only for a key whose GetEntryCount is positive, so empty groups
        // never get helper objects. The seventh helper is keyed by DictionaryKeyEight, not
        // ArrayKeySeven.
        if (GetEntryCount(DictionaryKeyOne) > 0)
            GetFirstSet().bxqd();
        if (GetEntryCount(DictionaryKeyTwo) > 0)
            GetSecondSet().bxqd();
        if (GetEntryCount(DictionaryKeyThree) > 0)
            GetThirdSet().bxqd();
        if (GetEntryCount(DictionaryKeyFour) > 0)
            GetFourthSet().bxqd();
        if (GetEntryCount(DictionaryKeyFive) > 0)
            GetFifthSet().bxqd();
        if (GetEntryCount(DictionaryKeySix) > 0)
            GetSixthSet().bxqd();
        if (GetEntryCount(DictionaryKeyEight) > 0)
            GetSeventhSet().bxqd();
    }

    internal void MergeFrom(CategoryDefinitions other, CloneOptions2 options)
    {
        // The merge works on two levels: for each top-level entry whose value is a dictionary, its
        // items are copied into the group of the same name here. A key already present in the
        // target group is left unchanged, so this instance wins on duplicates.
        PdfDictionary source = other.AsDictionary();
        PdfDictionary target = AsDictionary();
        using (PdfDictionary.PairEnumerator outer = source.GetPairEnumerator())
        {
            while (outer.MoveNext())
            {
                ObjectReference entry = outer.Current;
                // Top-level values that are not dictionaries, such as the array entry, are
                // skipped.
                PdfDictionary sourceGroup = entry.GetOwner() as PdfDictionary;
                if (sourceGroup == null)
                    continue;

                PdfDictionary targetGroup;
                Operand existing;
                // An existing target value is resolved through srs, and if it is not a dictionary
                // the whole group is skipped. A missing group is added empty, with the source
                // group's Count as its capacity, before its items are copied.
                if (target.TryGetValue(entry.GetIdentifier(), out existing))
                    targetGroup = existing.srs() as PdfDictionary;
                else
                    target.Add(entry.GetIdentifier(), targetGroup = PdfDictionary.Create(sourceGroup.Count));

                if (targetGroup == null)
                    continue;

                using (PdfDictionary.PairEnumerator inner = sourceGroup.GetPairEnumerator())
                {
                    while (inner.MoveNext())
                    {
                        ObjectReference item = inner.Current;
                        // Values for which __n46f3db3eaa5403f91cd21425 returns true are passed
                        // through options.cfhz as a ContainerObject. All other values are added as
                        // the same object.
                        if (!targetGroup.ContainsKey(item.GetIdentifier()))
                            targetGroup.Add(item.GetIdentifier(), item.GetOwner().__n46f3db3eaa5403f91cd21425() ? options.cfhz((ContainerObject)item.GetOwner()) : item.GetOwner());
                    }
                }
            }
        }
    }

    internal bool HasEntries()
    {
        // True when either cptg or bnmj reports true on the dictionary.
        return dictionary.cptg() || dictionary.bnmj();
    }

    internal bool TrySplit(out CategoryDefinitions copy)
    {
        // When cptg is true, the entries are copied into a new dictionary sized to the current
        // Count and wrapped in a new instance without calling Initialize. Otherwise CopyInto is
        // still called, with null, and copy is set to null.
        if (dictionary.cptg())
        {
            PdfDictionary target = PdfDictionary.Create(dictionary.Count);
            dictionary.CopyInto(target);
            copy = new CategoryDefinitions(target);
            return true;
        }
        dictionary.CopyInto(null);
        copy = null;
        return false;
    }

    CategoryDefinitions IPageSource.GetImageData()
    {
        // The image data for IPageSource is this same instance.
        return this;
    }

    [Serializable]
    private sealed class Factory
    {
        public static readonly Factory Instance = new Factory();

        internal CategoryDefinitions Create(PdfDictionary dictionary)
        {
            return new CategoryDefinitions(dictionary);
        }
    }
}
