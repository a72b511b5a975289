/// <summary>
/// Links a source node to a target through a qualifier, an alias and a relative flag, and derives a
/// key, an address and a looked-up ContentWriter from them. Non-relative entries resolve in the
/// owner's node tree under the source type name combined with the qualifier. Relative entries use
/// the qualifier alone and never resolve. Entries from Create leave source null, so the methods
/// that call into source need an entry made by the internal constructor.
/// </summary>
internal sealed class ArchiveEntry {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly SourceNode source;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ContentWriter resolvedBook;

    private string alias;

    private readonly string target;

    private string qualifier;

    private readonly bool relative;

    internal ArchiveEntry(SourceNode source, string alias, string target, string qualifier, bool relative)
        : this(target, qualifier, relative)
    {
        this.source = source;
        SetAlias(alias);
    }

    private ArchiveEntry(string target, string qualifier, bool relative)
    {
        this.target = target;
        SetQualifier(qualifier);
        this.relative = relative;
    }

    public string GetAlias()
    {
        return alias;
    }

    private void SetAlias(string value)
    {
        alias = value;
    }

    public string GetTarget()
    {
        return target;
    }

    public string GetQualifier()
    {
        return qualifier;
    }

    private void SetQualifier(string value)
    {
        qualifier = value;
    }

    public bool IsRelative()
    {
        return relative;
    }

    public string GetFullKey()
    {
        // Joins the source name and the alias with a fixed separator label; unlike IsSameAs, this
        // key changes with the alias.
        return source.GetName() + StringTable.GetLabel(-535622646) + GetAlias();
    }

    public ReportSourceBase GetOwner()
    {
        return source.GetOwner();
    }

    public ContentWriter AsBook()
    {
        return source as ContentWriter;
    }

    public ContentWriter ResolveResult()
    {
        // Relative entries return null before any lookup is tried.
        if (IsRelative())
        {
            return null;
        }

        // A found ContentWriter is kept and returned by later calls without another lookup; a miss
        // leaves the field null, so the next call searches again.
        if (resolvedBook == null)
        {
            GetOwner().GetNodeTree().TryGetValue(ResolvePath(source.TypeName(), GetQualifier(), IsRelative()), out resolvedBook);
        }

        return resolvedBook;
    }

    internal string BuildAddress()
    {
        string address = FormatAddress(source.TypeName(), GetTarget(), GetQualifier(), IsRelative());
        if (IsRelative())
        {
            // Only relative entries get the alias appended, after the same separator FormatAddress
            // uses, so relative entries differing only by alias get different addresses.
            address = address + StringTable.GetLabel(-535709265) + GetAlias();
        }

        return address;
    }

    internal static string FormatAddress(string typeName, string target, string qualifier, bool relative)
    {
        // Target, resolved path and one of two suffix labels chosen by the relative flag, joined
        // by one separator.
        return target + StringTable.GetLabel(-535709265) + ResolvePath(typeName, qualifier, relative) + StringTable.GetLabel(-535709265) + (relative ? StringTable.GetLabel(-535461450) : StringTable.GetLabel(-535461497));
    }

    private static string ResolvePath(string typeName, string qualifier, bool relative)
    {
        if (!relative)
        {
            // Non-relative paths are rooted at the source type name.
            return PathHelper.Combine(typeName, qualifier);
        }

        return qualifier;
    }

    public void UpdateQualifier(string value)
    {
        SetQualifier(value);
    }

    public ArchiveEntry Clone()
    {
        // The copy shares the source but not the cached result, so its first ResolveResult does a
        // fresh lookup.
        return new ArchiveEntry(source, GetAlias(), GetTarget(), GetQualifier(), IsRelative());
    }

    public bool IsSameAs(ArchiveEntry other)
    {
        // Alias and source are ignored: entries with equal qualifier, target and relative flag
        // match even when built from different sources.
        return object.ReferenceEquals(this, other) || (other != null && GetQualifier() == other.GetQualifier() && GetTarget() == other.GetTarget() && IsRelative() == other.IsRelative());
    }

    public override string ToString()
    {
        return string.Format(null, StringTable.GetLabel(-535460863), GetAlias(), GetTarget(), GetQualifier(), IsRelative());
    }

    public static ArchiveEntry Create(string target, string qualifier, bool relative, string alias)
    {
        ArchiveEntry entry = new ArchiveEntry(target, qualifier, relative);
        entry.SetAlias(alias);
        return entry;
    }
}
