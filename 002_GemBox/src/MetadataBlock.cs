internal sealed partial class MetadataBlock : CloneableBase2<MetadataBlock>
{
    /// <summary>
    /// Raw bytes the block was built from, or null; they are parsed only when entries are first
    /// needed.
    /// </summary>
    private readonly byte[] data;
    /// <summary>
    /// Parsed entries; null means the block is still unparsed, until EnsureLoaded runs or a list is
    /// given to the constructor.
    /// </summary>
    private System.Collections.Generic.List<Cloneable> entries;
    private int secondaryValue;
    private int primaryValue;
    private ImageOptions flags;
    /// <summary>
    /// Keys reported by the parser, or an empty array.
    /// </summary>
    private System.Collections.Generic.IReadOnlyList<EnumType> keys;

    public MetadataBlock() : this((byte[])null) { }

    public MetadataBlock(byte[] data)
    {
        // Flags default to ImageOptions.All and are handed to ExifWriter by ToBytes.
        this.SetFlags(ImageOptions.All);
        this.data = data;
        this.SetKeys(System.Array.Empty<EnumType>());
    }

    internal MetadataBlock(System.Collections.Generic.List<Cloneable> entries, System.Collections.Generic.IReadOnlyList<EnumType> keys)
    {
        this.SetFlags(ImageOptions.All);
        this.entries = entries;
        this.SetKeys(keys);
    }

    /// <summary>
    /// The copy gets its own entry list of cloned entries and its own byte array, and an unparsed
    /// source stays unparsed in the copy.
    /// </summary>
    private MetadataBlock(MetadataBlock other)
    {
        Guard2.RequireNotNull<MetadataBlock>(other, ResourceStrings.ResolveString(1898411696));
        this.SetFlags(other.GetFlags());
        this.primaryValue = other.primaryValue;
        this.secondaryValue = other.secondaryValue;
        // An empty key list maps to the shared empty array rather than a new list.
        this.SetKeys(other.GetKeys().Count <= 0 ? System.Array.Empty<EnumType>() : new System.Collections.Generic.List<EnumType>(other.GetKeys()));

        if (other.entries is not null)
        {
            this.entries = new System.Collections.Generic.List<Cloneable>(other.GetEntries().Count);
            foreach (var entry in other.GetEntries())
                this.entries.Add(entry.Clone());
        }

        if (other.data is not null)
        {
            this.data = new byte[other.data.Length];
            System.ReadOnlySpan<byte> source = other.data;
            source.CopyTo(this.data);
        }
    }

    public ImageOptions GetFlags()
    {
        return this.flags;
    }

    public void SetFlags(ImageOptions value)
    {
        this.flags = value;
    }

    public System.Collections.Generic.IReadOnlyList<EnumType> GetKeys()
    {
        return this.keys;
    }

    private void SetKeys(System.Collections.Generic.IReadOnlyList<EnumType> value)
    {
        this.keys = value;
    }

    /// <summary>
    /// Parses on first use, so reading entries turns an unparsed block into a parsed one.
    /// </summary>
    public System.Collections.Generic.IReadOnlyList<Cloneable> GetEntries()
    {
        this.EnsureLoaded();
        return this.entries;
    }

    public IValueContainer<TValueType> GetValue<TValueType>(UShortValue<TValueType> key)
    {
        // A missing key returns null; the cast throws InvalidCastException if the found entry does
        // not implement IValueContainer of the requested type.
        return this.FindEntry(key) is Cloneable entry ? (IValueContainer<TValueType>)(object)entry : null;
    }

    /// <summary>
    /// Removes only the first entry with the key and returns false when none matches.
    /// </summary>
    public bool RemoveEntry(EnumType key)
    {
        this.EnsureLoaded();
        for (int i = 0; i < this.entries.Count; i++)
        {
            if (this.entries[i].GetTag() == key)
            {
                this.entries.RemoveAt(i);
                return true;
            }
        }

        return false;
    }

    public void SetValue<TValueType>(UShortValue<TValueType> key, TValueType value)
    {
        this.SetEntryValue(key, value);
    }

    /// <summary>
    /// An unparsed block returns its data array itself, not a copy, so bytes pass through unchanged
    /// unless entries were read; a parsed block with no entries gives an empty array, and otherwise
    /// ExifWriter rebuilds the bytes from entries and flags.
    /// </summary>
    public byte[] ToBytes()
    {
        if (this.entries is null)
            return this.data;
        if (this.entries.Count == 0)
            return System.Array.Empty<byte>();

        var writer = new ExifWriter(this.entries, this.GetFlags());
        return writer.Build();
    }

    public MetadataBlock Clone()
    {
        return new MetadataBlock(this);
    }

    internal Cloneable FindEntry(EnumType key)
    {
        foreach (var entry in this.GetEntries())
        {
            if (entry.GetTag() == key)
                return entry;
        }

        return null;
    }

    /// <summary>
    /// Updates the first entry with the key, or else creates one through TiffTagFactory, throwing
    /// NotSupportedException when the factory returns null, and appends it; GetEntries has run by
    /// then, so entries is not null.
    /// </summary>
    internal void SetEntryValue(EnumType key, object value)
    {
        foreach (var entry in this.GetEntries())
        {
            if (entry.GetTag() == key)
            {
                entry.SetValue(value);
                return;
            }
        }

        var created = TiffTagFactory.Create(key) ?? throw new System.NotSupportedException();
        created.SetValue(value);
        this.entries.Add((Cloneable)created);
    }

    internal void ApplyMetadata(HuffmanTableSet tables)
    {
        // The two table parts are applied under the EnumType.First and EnumType.Second keys, in
        // that order.
        this.ApplyEntry(EnumType.First(), tables.GetFirst());
        this.ApplyEntry(EnumType.Second(), tables.GetSecond());
    }

    /// <summary>
    /// Runs once: with no data it starts an empty list, otherwise TiffReader parses the directories
    /// and supplies the keys and both values. A block given entries by the constructor never
    /// reaches the reader.
    /// </summary>
    private void EnsureLoaded()
    {
        if (this.entries is not null)
            return;

        if (this.data is null)
        {
            this.entries = new System.Collections.Generic.List<Cloneable>();
            return;
        }

        var reader = new TiffReader(this.data);
        this.entries = reader.ReadDirectories();
        this.SetKeys(reader.Objects.Count <= 0 ? System.Array.Empty<EnumType>() : new System.Collections.Generic.List<EnumType>(reader.Objects));
        this.secondaryValue = (int)reader.GetSecondaryValue();
        this.primaryValue = (int)reader.GetPrimaryValue();
    }
}
