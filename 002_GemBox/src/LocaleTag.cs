/// <summary>
/// Describes a locale as a text-description element holding a language tag, a culture name, a
/// display name, a numeric locale id and a script code. Equality covers all five fields plus the
/// base element. The explicit conversion to CellArrayEntry reduces the tag to a single Cell built
/// from the first non-empty text, and when that text is the culture name it attaches a CultureInfo
/// decoded from the packed id if decoding succeeds.
/// </summary>
internal sealed class LocaleTag : ElementBase, System.IEquatable<LocaleTag>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly string languageTag;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly string cultureName;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly string displayName;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly uint lcid;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ushort scriptCode;

    /// <summary>
    /// Defaults the kind to CurveKind.Unknown.
    /// </summary>
    public LocaleTag(string language, string culture, string display, uint localeId, ushort script)
        : this(language, culture, display, localeId, script, CurveKind.Unknown)
    {
    }

    public LocaleTag(string language, string culture, string display, uint localeId, ushort script, CurveKind kind)
        : base(IccTagType.TextDescription, kind)
    {
        languageTag = language;
        cultureName = culture;
        displayName = display;
        lcid = localeId;
        scriptCode = script;
    }

    public string GetLanguageTag()
    {
        return languageTag;
    }

    public string GetCultureName()
    {
        return cultureName;
    }

    public string GetDisplayName()
    {
        return displayName;
    }

    public uint GetLcid()
    {
        return lcid;
    }

    public ushort GetScriptCode()
    {
        return scriptCode;
    }

    public static explicit operator CellArrayEntry(LocaleTag tag)
    {
        // A null tag converts to null instead of throwing.
        if (tag == null)
        {
            return null;
        }

        Cell cell;
        // The priority is culture name, then language tag, then display name, then an empty
        // string, so a tag with only a display name yields a cell holding that name.
        if (!string.IsNullOrEmpty(tag.GetCultureName()))
        {
            // The culture is decoded from the lcid field, not parsed from the culture name; when
            // the id does not decode, the cell keeps only the name.
            System.Globalization.CultureInfo culture = CultureFromLcid(tag.GetLcid());
            cell = culture != null ? new Cell(culture, tag.GetCultureName()) : new Cell(tag.GetCultureName());
        }
        else if (!string.IsNullOrEmpty(tag.GetLanguageTag()))
        {
            cell = new Cell(tag.GetLanguageTag());
        }
        else if (!string.IsNullOrEmpty(tag.GetDisplayName()))
        {
            cell = new Cell(tag.GetDisplayName());
        }
        else
        {
            cell = new Cell(string.Empty);
        }

        // The mode from the base element is carried into the entry.
        return new CellArrayEntry(new Cell[] { cell }, tag.GetMode());
    }

    public override bool Equals(ElementBase other)
    {
        LocaleTag tag = other as LocaleTag;
        return tag != null && Equals(tag);
    }

    public bool Equals(LocaleTag other)
    {
        if (other == null)
        {
            return false;
        }

        if (this == other)
        {
            return true;
        }

        // Compares base state first, then the three strings ordinally with null equal to null, and
        // finally the id and the script code.
        return base.Equals((ElementBase)other) && string.Equals(GetLanguageTag(), other.GetLanguageTag()) && string.Equals(GetCultureName(), other.GetCultureName()) && string.Equals(GetDisplayName(), other.GetDisplayName()) && GetLcid() == other.GetLcid() && GetScriptCode() == other.GetScriptCode();
    }

    public override bool Equals(object obj)
    {
        LocaleTag tag = obj as LocaleTag;
        return tag != null && Equals(tag);
    }

    public override int GetHashCode()
    {
        // Combines the key with the same five fields that Equals compares.
        return System.HashCode.Combine<IccTagType, string, string, string, uint, ushort>(GetKey(), GetLanguageTag(), GetCultureName(), GetDisplayName(), GetLcid(), GetScriptCode());
    }

    internal static System.Globalization.CultureInfo CultureFromLcid(uint value)
    {
        if (value == 0u)
        {
            return null;
        }

        // Reads the id as four packed ASCII bytes, most significant first, and accepts only two
        // lowercase letters followed by two uppercase letters. For example, 0x656E5553 splits into
        // 'e', 'n', 'U' and 'S' and yields the culture en-US, while zero or any other byte pattern
        // yields null.
        byte first = (byte)(value >> 24);
        byte second = (byte)(value >> 16);
        byte third = (byte)(value >> 8);
        byte fourth = (byte)value;
        if (first >= 97 && first <= 122 && second >= 97 && second <= 122 && third >= 65 && third <= 90 && fourth >= 65 && fourth <= 90)
        {
            return new System.Globalization.CultureInfo(new string(new char[] { (char)first, (char)second, '-', (char)third, (char)fourth }));
        }

        return null;
    }
}
