/// <summary>
/// Gathers unrelated internal helpers for a font and document model. A singleton provider hands out
/// two resource labels, two name lists and factories for its two node types. Extension methods
/// implement freeze-and-clone sharing on value holders and item sources: frozen values are shared,
/// mutable ones are cloned or frozen on assignment. Two font tables are read from binary data, one
/// through a reader chosen by length and one field by field from a big-endian stream. A lookup
/// table is resampled by linear interpolation, a table set is built over one range, and render
/// settings keep range-checked bytes.
/// </summary>
internal sealed class ProviderSingleton : ProviderBase2<CopyableContext, SecondaryNode>, ProviderBase<CopyableContext>, FormatKey, ISnapshotable
{
    private ProviderSingleton()
    {
    }

    /// <summary>
    /// Created eagerly by the static initializer, so GetInstance always returns this one object and
    /// the private constructor is never called from elsewhere.
    /// </summary>
    private static readonly ProviderSingleton instance = new ProviderSingleton();

    public static ProviderSingleton GetInstance() => instance;

    /// <summary>
    /// The label is looked up from string resources on every call rather than cached.
    /// </summary>
    public string GetFirstLabel() => StringResources.GetString(1104327842);

    public string GetSecondLabel() => StringResources.GetString(1104330733);

    public System.Collections.Generic.IEnumerable<string> GetPrimaryNames() => LayoutConstants.PrimaryNames;

    public System.Collections.Generic.IEnumerable<string> GetSecondaryNames() => LayoutConstants.SecondaryNames;

    public CopyableContext CreatePrimary() => new CopyableContext();

    public SecondaryNode CreateSecondary() => new SecondaryNode();
}

internal static class ReferenceExtensions
{
    /// <summary>
    /// The owner argument is ignored; the call only writes the value through the ref, so it behaves
    /// like a plain assignment.
    /// </summary>
    public static void Assign<TValue>(this ICopyable owner, ref TValue field, TValue value) => field = value;

    public static TValue GetValue<TValue>(this IValueHolder<TValue> holder)
        where TValue : ICopyable => holder.GetCurrent();

    public static TValue TransformValue<TValue>(this IValueHolder<TValue> holder, IValueTransform<TValue> transform)
        where TValue : ICopyable
    {
        // Null and already frozen values come back untouched, so a transform is only applied to a
        // live mutable value.
        var value = holder.GetCurrent();

        if (value is null || value.IsFrozen())
            return value;

        // Without a transform the value is frozen in place with no owner; with one, the holder is
        // repointed to the transformed result and the original is left as it was.
        if (transform is null)
            value.Freeze(null);
        else
            holder.SetCurrent(value = transform.Transform(value));

        return value;
    }

    public static TValue CopyOnWrite<TValue>(this IValueHolder<TValue> holder, IOwnerBinder<TValue> binder)
        where TValue : ICopyable
    {
        var value = holder.GetCurrent();

        // Copy-on-write: only a frozen value is cloned, so a mutable value is returned as is and
        // can be edited directly.
        if (value is null || !value.IsFrozen())
            return value;

        holder.SetCurrent(value = (TValue) value.Clone());

        // The binder is told only after the clone is stored, so it sees the holder already
        // pointing at the new copy.
        if (binder is not null)
            binder.Bind(holder);

        return value;
    }

    public static TValue FirstValue<TValue>(this IItemSource<TValue> source)
        where TValue : ICopyable
    {
        var items = source.GetItems();

        // A null item list and a list of only nulls both yield default.
        return items is null ? default : System.Linq.Enumerable.FirstOrDefault(items, static item => item is not null);
    }

    public static TParameter FirstSelected<TValue, TParameter>(this IItemSource<TValue> source, System.Func<TValue, TParameter> selector)
        where TValue : ICopyable
    {
        var items = source.GetItems();

        if (items is not null)
            foreach (var item in items)
                if (item is not null)
                {
                    var result = selector(item);

                    // For a single-valued source the first non-null item decides the answer even
                    // when the selector returns null; multi-valued sources keep scanning until a
                    // non-null result.
                    if (source.IsSingleValued())
                        return result;

                    if (result is not null)
                        return result;
                }

        return default;
    }

    public static System.Collections.Generic.IEnumerable<TDerivedValue> OfTypeItems<TValue, TDerivedValue>(this IItemSource<TValue> source)
        where TValue : ICopyable where TDerivedValue : class, TValue
    {
        // Runs lazily as an iterator: GetItems is not called until enumeration starts, and null
        // items fail the type test, so they are skipped.
        var items = source.GetItems();

        if (items is not null)
            foreach (var item in items)
                if (item is TDerivedValue derived)
                    yield return derived;
    }

    public static System.Collections.Generic.IEnumerable<TValueOut> SelectNonNull<TValueIn, TValueOut>(this IItemSource<TValueIn> source, System.Func<TValueIn, TValueOut> selector)
        where TValueIn : ICopyable
    {
        var items = source.GetItems();

        if (items is not null)
            foreach (var item in items)
                if (item is not null)
                {
                    TValueOut result = selector(item);

                    if (result is not null)
                        yield return result;
                }
    }

    public static System.Collections.Generic.IEnumerable<TValue> ChainValues<TValue>(this IValueHolder<TValue> holder, IItemSource<TValue> itemSource, TValue[] itemArray)
        where TValue : ICopyable
    {
        // The current value is yielded first even when it is null, unlike the item filters above;
        // source items are then yielded unfiltered, with a null list treated as empty.
        yield return holder.GetCurrent();

        if (itemSource is not null)
            foreach (var item in itemSource.GetItems() ?? System.Array.Empty<TValue>())
                yield return item;

        foreach (var item in itemArray)
            yield return item;
    }

    public static void AddWithClone<TValue>(this IItemSource<TValue> source, TValue value)
        where TValue : class, ICopyable => source.StoreItem(value, true);

    public static void AddWithoutClone<TValue>(this IItemSource<TValue> source, TValue value)
        where TValue : class, ICopyable => source.StoreItem(value, false);

    public static void SetValue<TValue>(this IValueHolder<TValue> holder, TValue value)
        where TValue : class, ICopyable => holder.SetCurrent(value);

    private static void StoreItem<TValue>(this IItemSource<TValue> source, TValue value, bool clone)
        where TValue : class, ICopyable
    {
        // A value counts as new only when it is non-null, not frozen and not already the current
        // value; storing the current object again therefore neither clones nor rebinds.
        var isNew = value is not null && !value.IsFrozen() && !ReferenceEquals(value, source.GetCurrent());

        if (isNew && clone)
            value = (TValue) value.Clone();

        // The value is always stored, including null and frozen values, but the binder is notified
        // only for a new value.
        source.SetCurrent(value);

        if (isNew)
            source.GetOwnerBinder()?.Bind(source);
    }

    public static TValue GetOrAddInterned<TValue>(System.Collections.Generic.Dictionary<TValue, TValue> cache, TValue value, object owner)
        where TValue : ICopyable
    {
        // Frozen values bypass the cache entirely and are never added to it.
        if (value is null || value.IsFrozen())
            return value;

        // Lookup uses the dictionary's equality for values, so an equal but different instance
        // returns the cached one and the argument stays unfrozen.
        if (cache.TryGetValue(value, out var existing))
            return existing;

        // The first occurrence is frozen with the owner before it becomes both key and stored
        // value, making it the shared instance for later equal inputs.
        value.Freeze(owner);
        cache.Add(value, value);

        return value;
    }

    public static void ApplyOwner<TValue>(ref TValue value, object owner)
        where TValue : ICopyable
    {
        if (value is null || value.IsFrozen())
            return;

        // An owner that is also a transform replaces the value instead of freezing it; otherwise
        // the value is frozen with that owner.
        if (owner is IValueTransform<TValue> transform)
        {
            value = transform.Transform(value);

            return;
        }

        value.Freeze(owner);
    }

    public static void EnsureMutable<TValue>(ref TValue value)
        where TValue : ICopyable
    {
        // Frozen values are shared as they are; a mutable one is cloned so a shallow copy does not
        // share it.
        if (value is null || value.IsFrozen())
            return;

        value = (TValue) value.Clone();
    }

    public static TFreezable WithOwner<TFreezable>(this TFreezable value, object owner)
        where TFreezable : ICopyable
    {
        // Freezes without checking the current state and returns the same instance, so it can be
        // chained in expressions.
        value.Freeze(owner);

        return value;
    }
}

/// <summary>
/// Reports a fixed length and defers value reads to a reader chosen when the table is loaded;
/// subsets are plain copies.
/// </summary>
internal abstract class DeferredValueTable : FontTable
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ValueReader reader;

    protected DeferredValueTable()
    {
    }

    /// <summary>
    /// Serves both as the length the table reports and as the largest input length Load accepts;
    /// subclasses may override it.
    /// </summary>
    protected virtual uint GetFixedLength() => 9452;

    internal sealed override uint GetLength() => GetFixedLength();

    internal sealed override void Load(BinaryCursor cursor, uint length)
    {
        // Input longer than the fixed length gets an error reader carrying the container's file
        // name and the tag; otherwise a reader over the cursor is built, with the final flag set
        // true only for the two listed tag values.
        reader = length > GetFixedLength()
               ? ErrorFactory.CreateInvalidReader(GetContainer().GetFileName(), GetTag())
               : ReaderFactory.Create(cursor, length, GetTag() is 1751474532 or 1651008868);
    }

    /// <summary>
    /// Uses the reader chosen in Load, so Load must run before any value is read.
    /// </summary>
    internal sealed override uint ReadValueFrom(ValueAccessor accessor, out System.Nullable<uint> value) => reader.ReadValueFrom(accessor, out value);

    /// <summary>
    /// The glyph set is ignored: a subset is a full copy, and attaching one does nothing.
    /// </summary>
    internal sealed override FontTable CreateSubEntry(System.Collections.Generic.ICollection<ushort> glyphs) => CreateCopy();

    internal sealed override void AttachSubEntry(FontTable table, System.Collections.Generic.ICollection<ushort> glyphs)
    {
    }
}

internal sealed class CurveLookupTable : ShortMatrix
{
    public CurveLookupTable(DescriptorBox descriptor, int count, int scale)
        : base(descriptor, count, scale)
    {
        // Spreads count output positions evenly over the EntryCount - 1 intervals; for example 4
        // entries and count 3 give step 1.5, so positions 0, 1.5 and 3.
        double step = (double) (descriptor.EntryCount - 1) / (count - 1);

        for (int i = 0; i < count; ++i)
        {
            var position = i * step;
            var lower = System.Math.Floor(position);
            var lowerIndex = (int) lower;
            var upperIndex = (int) System.Math.Ceiling(position);
            double value;

            // A whole-number position uses its entry directly; otherwise the two neighbours are
            // blended, so position 1.5 gives entry1 + (entry2 - entry1) * 0.5.
            if (lowerIndex == upperIndex)
                value = DescriptorBox.Decode(descriptor.GetEntry(lowerIndex));
            else
            {
                var lowerValue = DescriptorBox.Decode(descriptor.GetEntry(lowerIndex));
                var upperValue = DescriptorBox.Decode(descriptor.GetEntry(upperIndex));
                value = lowerValue + (upperValue - lowerValue) * (position - lower);
            }

            // Scaling then flooring after adding 0.5 rounds halves upward: 0.126 with scale 100
            // gives 12.6 + 0.5 = 13.1, stored as 13, and -2.5 becomes -2.
            values[i] = (short) System.Math.Floor(value * scale + 0.5);
        }
    }
}

internal sealed class HorizontalHeaderTable : ResourceBase
{
    private readonly ushort advanceWidthMax;
    private readonly short ascender;
    private readonly short caretOffset;
    private readonly short caretSlopeRise;
    private readonly short caretSlopeRun;
    private readonly short descender;
    private readonly short lineGap;
    private readonly short minLeftSideBearing;
    private readonly short minRightSideBearing;
    private readonly ushort numberOfHMetrics;
    private readonly short xMaxExtent;

    public HorizontalHeaderTable(short ascender, short descender, short lineGap, ushort advanceWidthMax, short minLeftSideBearing, short minRightSideBearing, short xMaxExtent, short caretSlopeRise, short caretSlopeRun, short caretOffset, ushort numberOfHMetrics)
    {
        this.ascender = ascender;
        this.descender = descender;
        this.lineGap = lineGap;
        this.advanceWidthMax = advanceWidthMax;
        this.minLeftSideBearing = minLeftSideBearing;
        this.minRightSideBearing = minRightSideBearing;
        this.xMaxExtent = xMaxExtent;
        this.caretSlopeRise = caretSlopeRise;
        this.caretSlopeRun = caretSlopeRun;
        this.caretOffset = caretOffset;
        this.numberOfHMetrics = numberOfHMetrics;
    }

    public ushort GetAdvanceWidthMax() => advanceWidthMax;

    public short GetAscender() => ascender;

    public short GetCaretOffset() => caretOffset;

    public short GetCaretSlopeRise() => caretSlopeRise;

    public short GetCaretSlopeRun() => caretSlopeRun;

    public short GetDescender() => descender;

    public short GetLineGap() => lineGap;

    public short GetMinLeftSideBearing() => minLeftSideBearing;

    public short GetMinRightSideBearing() => minRightSideBearing;

    public ushort GetNumberOfHMetrics() => numberOfHMetrics;

    public short GetXMaxExtent() => xMaxExtent;

    public static HorizontalHeaderTable ReadFromContainer(FontReader fontReader)
    {
        // Returns null when the container has no such table; the opened stream is disposed after
        // parsing.
        if (!fontReader.TryOpenTable(StringResources.GetString(1104315259), out var stream))
            return null;

        using (stream)
            return ReadFromStream(stream);
    }

    public static HorizontalHeaderTable ReadFromStream(BigEndianReader reader)
    {
        // The first two 16-bit words are read only to advance the stream; their values are not
        // kept.
        reader.ReadUInt16();
        reader.ReadUInt16();
        
        var ascender = reader.ReadFWord();
        var descender = reader.ReadFWord();
        var lineGap = reader.ReadFWord();
        var advanceWidthMax = reader.ReadUFWord();
        var minLeftSideBearing = reader.ReadFWord();
        var minRightSideBearing = reader.ReadFWord();
        var xMaxExtent = reader.ReadFWord();
        var caretSlopeRise = reader.ReadInt16();
        var caretSlopeRun = reader.ReadInt16();
        var caretOffset = reader.ReadInt16();
        
        // Four further 16-bit words are skipped so the stream reaches the metric data format
        // field.
        reader.ReadInt16();
        reader.ReadInt16();
        reader.ReadInt16();
        reader.ReadInt16();
        
        var metricDataFormat = reader.ReadInt16();
        
        // Only format 0 is accepted; any other value throws with the format number appended to the
        // message, formatted from a 36-character stack buffer.
        if (metricDataFormat != 0)
            throw new InvalidTableException(string.Create(null, stackalloc char[36], $"{StringResources.GetString(1104315244)}{metricDataFormat}"), StringResources.GetString(1104315259));
        
        var numberOfHMetrics = reader.ReadUInt16();
        
        return new(ascender, descender, lineGap, advanceWidthMax, minLeftSideBearing, minRightSideBearing, xMaxExtent, caretSlopeRise, caretSlopeRun, caretOffset, numberOfHMetrics);
    }
}

internal sealed class FontTableSet
{
    public FontTableSet(int start, int end, ChannelLayout layout, OptionMap options)
    {
        Start = start;
        End = end;
        
        // Every table gets the same start and end; the byte argument is 2 for all but the layout
        // table and the two extension tables, which get 1.
        Range = new TypedRange(start, end, (byte) 2);
        
        // The option is set before any table is constructed, so every table receives the map with
        // it already present.
        options.SetOption('Q', OptionMap.FirstElements(DelegatingSource.GetNames()));
        
        GlyphData = new GridPuzzle(start, end, (byte) 2, options);
        Kerning = new AdvanceTable(start, end, (byte) 2, options);
        HorizontalMetrics = new HorizontalMetricsTable(start, end, (byte) 2, options);
        // Construction order follows dependencies: glyph data precedes the feature list, which
        // precedes the layout table, and name records precede the variation table.
        FeatureList = new FeatureListTable(start, end, (byte) 2, GlyphData, options);
        NameRecords = new NameRecordTable(start, end, (byte) 2, options, StringResources.GetString(1104401947));
        LayoutTable = new FeatureLayoutTable(start, end, (byte) 1, FeatureList, options);
        
        var scriptKeys = new[] { StringResources.GetString(1104401932), StringResources.GetString(1104401981), StringResources.GetString(1104401965) };
        
        ScriptTable = new(start, end, (byte) 2, StringResources.GetString(1104402006), scriptKeys, options);
        
        var languageKeys = new[] { StringResources.GetString(1104401932), StringResources.GetString(1104401990), StringResources.GetString(1104403179), StringResources.GetString(1104401995) };
        
        LanguageTable = new(start, end, (byte) 2, StringResources.GetString(1104402044), languageKeys, options);
        
        // This single array instance is passed to all seven tables built from it.
        var sharedKeys = new[] { StringResources.GetString(1104311524), StringResources.GetString(1104313360) };

        LookupTable = new(start, end, (byte) 2, StringResources.GetString(1104402031), sharedKeys, options);
        SecondaryLookupTable = new(start, end, (byte) 2, StringResources.GetString(1104402329), sharedKeys, options);
        CoverageTable = new(start, end, (byte) 2, StringResources.GetString(1104402319), sharedKeys, options);
        DeviceTable = new(start, end, (byte) 2, StringResources.GetString(1104402366), sharedKeys, options);
        ContextTable = new(start, end, (byte) 2, StringResources.GetString(1104402351), sharedKeys, options);
        MetadataTable = new(start, end, (byte) 2, options);
        VariationTable = new(start, end, (byte) 2, layout, NameRecords, options);
        ExtensionTableA = new(start, end, (byte) 1, StringResources.GetString(1104293218), sharedKeys, options);
        ExtensionTableB = new(start, end, (byte) 1, StringResources.GetString(1104292503), sharedKeys, options);
    }

    public TypedRange Range;
    public GridPuzzle GlyphData;
    public AdvanceTable Kerning;
    public HorizontalMetricsTable HorizontalMetrics;
    public FeatureListTable FeatureList;
    public LayoutTableBase LayoutTable;
    public NameRecordTable NameRecords;
    public LookupSubtable ScriptTable;
    public LookupSubtable LanguageTable;
    public LookupSubtable LookupTable;
    public LookupSubtable SecondaryLookupTable;
    public LookupSubtable CoverageTable;
    public LookupSubtable DeviceTable;
    public LookupSubtable ContextTable;
    public VariationStore VariationTable;
    public LookupSubtable ExtensionTableA;
    public LookupSubtable ExtensionTableB;
    public MetadataTableWriter MetadataTable;
    public StyleTableData StyleTable;
    public int Start;
    public int End;
}

internal sealed class RenderSettings : CloneableSettings
{
    private byte level;
    private byte mode;
    private byte variant;
    private bool enabled;

    public RenderSettings()
    {
    }

    public RenderSettings(RenderSettings other)
    {
        SetLevel(other.GetLevel());
        SetVariant(other.GetVariant());
        SetMode(other.GetMode());
        SetEnabled(other.GetEnabled());
    }

    public byte GetLevel() => level;

    public void SetLevel(byte value)
    {
        // The copy constructor goes through these setters, so copied values are range-checked
        // again.
        Guard.RequireInRange(value, (byte) 0, (byte) 189, StringResources.GetString(1104326831));

        level = value;
    }

    public byte GetMode() => mode;

    public void SetMode(byte value)
    {
        Guard.RequireInRange(value, (byte) 0, (byte) 63, StringResources.GetString(1104326867));

        mode = value;
    }

    public bool GetEnabled() => enabled;

    public void SetEnabled(bool value) => enabled = value;

    public byte GetVariant() => variant;

    public void SetVariant(byte value)
    {
        Guard.RequireInRange(value, (byte) 0, (byte) 2, StringResources.GetString(1104326850));

        variant = value;
    }

    /// <summary>
    /// Returns an independent copy built by the copy constructor, so changing the clone leaves this
    /// instance unchanged.
    /// </summary>
    public CloneableSettings Clone() => new RenderSettings(this);
}
