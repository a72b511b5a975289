/*
 * Holds five fields (an English name, a culture name, a display name, an lcid and a code page)
 * with value equality and an explicit conversion to LocalizedText. The conversion uses one name,
 * chosen in this order: culture name, then English name, then display name, then an empty string.
 * A culture name is paired with a CultureInfo when the lcid packs four ASCII letters that
 * GetCultureFromLcid can turn into a culture name.
 */
using System.Diagnostics;
using System.Globalization;

internal sealed class TextDescriptor : DataBase, System.IEquatable<TextDescriptor>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string englishName;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string cultureName;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string displayName;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly uint lcid;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ushort codePage;

    /// <summary>
    /// Without an explicit rendering mode, ColorSpaceKind2.Unknown is passed to the base.
    /// </summary>
    public TextDescriptor(string englishName, string cultureName, string displayName, uint lcid, ushort codePage) : this(englishName, cultureName, displayName, lcid, codePage, ColorSpaceKind2.Unknown)
    {
    }

    public TextDescriptor(string englishName, string cultureName, string displayName, uint lcid, ushort codePage, ColorSpaceKind2 renderingMode) : base(DataKind.TextDescription, renderingMode)
    {
        this.englishName = englishName;
        this.cultureName = cultureName;
        this.displayName = displayName;
        this.lcid = lcid;
        this.codePage = codePage;
    }

    public string GetEnglishName()
    {
        return englishName;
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

    public ushort GetCodePage()
    {
        return codePage;
    }

    public static explicit operator LocalizedText(TextDescriptor src)
    {
        // A null descriptor converts to null instead of throwing.
        if (src == null)
        {
            return null;
        }

        TextRecord item;
        if (!string.IsNullOrEmpty(src.GetCultureName()))
        {
            var culture = GetCultureFromLcid(src.GetLcid());
            // When the lcid does not decode to a culture, the record carries only the culture
            // name.
            item = culture != null ? new TextRecord(culture, src.GetCultureName()) : new TextRecord(src.GetCultureName());
        }
        else if (!string.IsNullOrEmpty(src.GetEnglishName()))
        {
            item = new TextRecord(src.GetEnglishName());
        }
        else if (!string.IsNullOrEmpty(src.GetDisplayName()))
        {
            item = new TextRecord(src.GetDisplayName());
        }
        else
        {
            item = new TextRecord(string.Empty);
        }

        // The result always holds exactly one record and keeps the descriptor's color space kind.
        return new LocalizedText(new[] { item }, src.GetColorSpaceKind());
    }

    public override bool Equals(DataBase other)
    {
        return (other is TextDescriptor tlfOther) && Equals(tlfOther);
    }

    public bool Equals(TextDescriptor other)
    {
        if (other == null)
        {
            return false;
        }

        if (this == other)
        {
            return true;
        }

        // The string.Equals(string, string) calls compare ordinally and treat two nulls as equal.
        return base.Equals(other) &&
            string.Equals(GetEnglishName(), other.GetEnglishName()) &&
            string.Equals(GetCultureName(), other.GetCultureName()) &&
            string.Equals(GetDisplayName(), other.GetDisplayName()) &&
            GetLcid() == other.GetLcid() &&
            GetCodePage() == other.GetCodePage();
    }

    public override bool Equals(object obj)
    {
        return (obj is TextDescriptor other) && Equals(other);
    }

    public override int GetHashCode()
    {
        // The hash mixes the data kind with the same five fields that Equals compares.
        return System.HashCode.Combine(GetDataKind(), GetEnglishName(), GetCultureName(), GetDisplayName(), GetLcid(), GetCodePage());
    }

    internal static CultureInfo GetCultureFromLcid(uint language)
    {
        // Zero means no language and gives null without reading the bytes.
        if (language == 0)
        {
            return null;
        }

        // The bytes are taken from most to least significant.
        var cc1 = (byte)(language >> 24);
        var cc2 = (byte)(language >> 16);
        var cc3 = (byte)(language >> 8);
        var cc4 = (byte)language;

        // The first two bytes must be lowercase ASCII letters and the last two uppercase ones.
        // Example: the bytes 'd', 'e', 'D', 'E' build the name "de-DE". Any other layout, such as
        // an ordinary numeric lcid, returns null.
        if (cc1 >= 97 && cc1 <= 122 && cc2 >= 97 && cc2 <= 122 && cc3 >= 65 && cc3 <= 90 && cc4 >= 65 && cc4 <= 90)
        {
            // new CultureInfo throws CultureNotFoundException when the platform does not recognize
            // the built name.
            return new CultureInfo(new string(new[] { (char)cc1, (char)cc2, '-', (char)cc3, (char)cc4 }));
        }

        return null;
    }
}
