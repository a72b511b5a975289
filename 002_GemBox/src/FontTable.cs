/// <summary>
/// Base for font file tables, each identified by the 32-bit tag from GetTag. CreateTable maps a
/// known tag to its table type through the factories dictionary and falls back to FixedUIntSource
/// for any other tag; subclasses read data, produce output with BuildTable and take part in glyph
/// subsetting through CreateSubset and SubsetGlyphs. A table can carry extensions, and CompareTo
/// compares its tag with a raw tag value so that tables can be ordered or searched by tag.
/// </summary>
internal abstract class FontTable : System.IComparable<uint> {
    /// <summary>
    /// Each entry makes a new, empty table for one known tag; the tag cast to ddl is the key.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly System.Collections.Generic.Dictionary<ddl, System.Func<FontTable>> factories = new System.Collections.Generic.Dictionary<ddl, System.Func<FontTable>>() { { ddl.cmap, new System.Func<FontTable>(xc.odz) }, { ddl.head, new System.Func<FontTable>(FontHeadTable.Create) }, { ddl.hhea, new System.Func<FontTable>(adl.qca) }, { ddl.hmtx, new System.Func<FontTable>(KeyValueTable.Create) }, { ddl.maxp, new System.Func<FontTable>(MaxProfileTable2.Create) }, { ddl.name, new System.Func<FontTable>(CharTable.bdyu) }, { ddl.OS2, new System.Func<FontTable>(FontTableRecord2.Create) }, { ddl.post, new System.Func<FontTable>(ahx.rfv) }, { ddl.cvt, new System.Func<FontTable>(dvk.anab) }, { ddl.fpgm, new System.Func<FontTable>(byc.abnf) }, { ddl.glyf, new System.Func<FontTable>(GlyphTable.CreateEmpty) }, { ddl.loca, new System.Func<FontTable>(LocaTable2.CreateLocaTable) }, { ddl.prep, new System.Func<FontTable>(SobelFilter.Create) }, { ddl.CFF, new System.Func<FontTable>(CachedMetadataReader.Create) }, { ddl.bhed, new System.Func<FontTable>(eax.aoha) }, { ddl.vhea, new System.Func<FontTable>(MaxProfileTable.Create) }, { ddl.vmtx, new System.Func<FontTable>(LocaTable.Create) } };

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private IElementCollection extensions;

    public abstract uint GetTag();

    internal abstract void WriteData(FieldReader reader, uint length);

    internal abstract uint BuildTable(PackedWriter writer, out System.Nullable<uint> checksum);

    internal abstract void SubsetGlyphs(FontTable source, System.Collections.Generic.ICollection<ushort> glyphIds);

    protected FontTable()
    {}

    internal static FontTable CreateTable(uint tag)
    {
        System.Func<FontTable> factory;

        if (!factories.TryGetValue((ddl)tag, out factory))
        {
            return new FixedUIntSource(tag);
        }

        return factory.Invoke();
    }

    /// <summary>
    /// Null, not an empty sequence, means the table names no other tables, so callers must check
    /// for null.
    /// </summary>
    public virtual System.Collections.Generic.IEnumerable<uint> GetDependencyTags()
    {
        return null;
    }

    public virtual bool ShouldEmit()
    {
        return true;
    }

    protected virtual bool __ncce22eae29aa3320fb377785()
    {
        return false;
    }

    public FontTableCollection GetExtension()
    {
        // Null when no extension has been added.
        return extensions?.GetNode();
    }

    public System.Collections.Generic.IEnumerable<FontTableCollection> GetExtensions()
    {
        if (extensions != null)
        {
            return extensions.GetChildren();
        }

        return System.Array.Empty<FontTableCollection>();
    }

    internal virtual uint __nbad95373048590a0ee6b6143()
    {
        return uint.MaxValue;
    }

    internal virtual FontTable CreateSubset(System.Collections.Generic.ICollection<ushort> glyphIds)
    {
        // By default a subset is a fresh, empty table with the same tag and none of this table's
        // data.
        return CreateTable(GetTag());
    }

    internal void AddExtension(FontTableCollection extension)
    {
        // The first extension is stored as is; later ones go through AddNode, whose result
        // replaces the field.
        if (extensions != null)
        {
            extensions = extensions.AddNode(extension);
            return;
        }

        extensions = extension;
    }

    internal void RemoveExtension(FontTableCollection extension)
    {
        // Precondition: an extension was added earlier, because extensions is dereferenced without
        // a null check.
        extensions = extensions.__neaf571460321e61e74ce6fef(extension);
    }

    protected FontTable CloneWithoutExtensions()
    {
        // MemberwiseClone is shallow, so array and object fields stay shared with the original;
        // only the extensions link is cleared.
        FontTable clone = (FontTable)MemberwiseClone();
        clone.extensions = null;
        return clone;
    }

    public sealed override string ToString()
    {
        return string.Format((System.IFormatProvider)null, ResourceStrings.ResolveString(1898200831), (object)ErrorText.rfc(GetTag()));
    }

    public int CompareTo(uint other)
    {
        if (GetTag() < other)
        {
            return -1;
        }

        if (GetTag() > other)
        {
            return 1;
        }

        return 0;
    }
}
