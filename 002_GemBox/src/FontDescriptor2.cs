/*
 * Describes a font by a face, an optional source and a name. It loads its character map, advance
 * table, synthetic-bold widths, symbolic flag and family details on first use, each guarded by its
 * own loaded flag. The parameterless constructor marks all of these as loaded, so its getters
 * return default values without reading a face. GetEffectiveFont prefers the source and falls back
 * to the face. Equality and hashing combine the face's une() value with the name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed partial class FontDescriptor2 : IEquatable<FontDescriptor2>
{
    /// <summary>
    /// Each loaded flag guards one lazily filled field; once the flag is set, the field is returned
    /// as it is, even when null.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool cmapLoaded;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool advanceTableLoaded;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool scaledAdvanceTableLoaded;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CharacterMap2 cmap;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private WidthTable advanceTable;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private WidthTable scaledAdvanceTable;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string name;
    /// <summary>
    /// Stays 0 for the parameterless constructor; otherwise it is 1000 when a name is given, or the
    /// face's own value when it is not.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int unitsPerEm;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool symbolicResolved;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool isSymbolic;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool familyInfoLoaded;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool isItalic;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool isBold;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string familyName;

    internal FontDescriptor2()
    {
        // With every flag set, the getters return their defaults instead of loading from a face
        // that this constructor never sets.
        this.cmapLoaded = (this.advanceTableLoaded = (this.scaledAdvanceTableLoaded = true));
        this.symbolicResolved = true;
        this.familyInfoLoaded = true;
    }

    internal FontDescriptor2(CacheEntry font, CidFont tile, string s)
    {
        this.SetFace(font);
        this.SetSource(tile);
        this.SetName(s);
        // With no name, font.uns() is called, so font must be non-null in that case.
        this.unitsPerEm = ((s == null) ? font.uns() : 1000);
    }

    public CacheEntry GetFace()
    {
        return this.avix;
    }

    private void SetFace(CacheEntry value)
    {
        this.avix = value;
    }

    public CidFont GetSource()
    {
        return this.aviy;
    }

    private void SetSource(CidFont value)
    {
        this.aviy = value;
    }

    public string GetName()
    {
        return this.name;
    }

    private void SetName(string value)
    {
        this.name = value;
    }

    public int GetUnitsPerEm()
    {
        return this.unitsPerEm;
    }

    internal FaceSource GetEffectiveFont()
    {
        FaceSource result = this.GetSource();
        if (result == null)
        {
            result = this.GetFace();
        }
        return result;
    }

    internal bool IsSymbolic()
    {
        if (!this.symbolicResolved)
        {
            int num;
            // Looks up character code 32; if it maps to an index, the font counts as symbolic when
            // the face's uob() width at that index is nonzero. If 32 is not mapped, the font
            // counts as symbolic.
            if (this.GetCmap().__n581d927b07a1896560341670(32, out num))
            {
                WidthTable widths = this.GetFace().uob();

                this.isSymbolic = widths != null && widths[num] != 0;
            }
            else
            {
                this.isSymbolic = true;
            }
            // Cached after the first call, so later changes to face or cmap do not update the
            // result.
            this.symbolicResolved = true;
        }
        return this.isSymbolic;
    }

    private void LoadFamilyInfo()
    {
        // Tries the face's uni() name first, then the Win32 family name record; for either, italic
        // and bold come from the face's simulation flags. Only when both are missing is the
        // FamilyName record used, with italic and bold read from style and weight.
        this.familyName = this.GetFace().uni()?.aine();
        if (this.familyName == null)
        {
            this.familyName = this.GetFace()?.upe(FontNameId.Win32FamilyName)?.SelectCultureEntry(false, true).Value;
        }
        if (this.familyName != null)
        {
            this.isItalic = ((this.GetFace().unl() & FontSimulation.ItalicSimulation) != 0);
            this.isBold = ((this.GetFace().unl() & FontSimulation.BoldSimulation) != 0);
        }
        else
        {
            this.familyName = this.GetFace()?.upe(FontNameId.FamilyName)?.SelectCultureEntry(false, true).Value;
            this.isItalic = (this.GetFace().__nb5c60a544b8de739c899de4d().GetStyle() != GemBox.Drawing.FontStyles.Normal);
            // Here any weight above Normal counts as bold, while MatchesStyle needs exactly Bold.
            this.isBold = (this.GetFace().__nb5c60a544b8de739c899de4d().GetWeight() > GemBox.Drawing.FontWeights.Normal);
        }
        this.familyInfoLoaded = true;
    }

    internal string GetFamilyName()
    {
        if (!this.familyInfoLoaded)
        {
            this.LoadFamilyInfo();
        }
        return this.familyName;
    }

    internal bool IsItalic()
    {
        if (!this.familyInfoLoaded)
        {
            this.LoadFamilyInfo();
        }
        return this.isItalic;
    }

    internal bool IsBold()
    {
        if (!this.familyInfoLoaded)
        {
            this.LoadFamilyInfo();
        }
        return this.isBold;
    }

    internal bool HasTable(int a)
    {
        int num;
        return this.GetCmap().__n581d927b07a1896560341670(a, out num);
    }

    internal bool HasTable(int a, int b)
    {
        int num;
        // With a nonzero b the two-argument lookup is tried first; if it fails, or b is 0, the
        // lookup on a alone decides.
        return (b != 0 && this.GetCmap().__n581d927b07a1896560341670(a, b, out num)) || this.GetCmap().__n581d927b07a1896560341670(a, out num);
    }

    internal bool MatchesStyle(bool a, bool b)
    {
        // Needs a style of exactly Italic to match a = true and a weight of exactly Bold to match
        // b = true; any other style or weight matches only false.
        return a == (this.GetFace().__nb5c60a544b8de739c899de4d().GetStyle() == GemBox.Drawing.FontStyles.Italic) && b == (this.GetFace().__nb5c60a544b8de739c899de4d().GetWeight() == GemBox.Drawing.FontWeights.Bold);
    }

    public CharacterMap2 GetCmap()
    {
        if (!this.cmapLoaded)
        {
            this.cmap = this.GetFace()?.unw();
            this.cmapLoaded = true;
        }
        return this.cmap;
    }

    public WidthTable GetAdvanceTable()
    {
        if (!this.advanceTableLoaded)
        {
            this.advanceTable = this.GetFace()?.uoc();
            this.advanceTableLoaded = true;
        }
        return this.advanceTable;
    }

    public WidthTable GetScaledAdvanceTable()
    {
        if (!this.scaledAdvanceTableLoaded)
        {
            // Only faces that pass this check get a SyntheticBoldWidths table; for the rest the
            // result stays null once the flag is set.
            if (this.GetFace().__n9183cb5d553adf3ab4ce8f2f())
            {
                this.scaledAdvanceTable = new SyntheticBoldWidths(this.GetUnitsPerEm(), this.GetFace().uob());
            }
            this.scaledAdvanceTableLoaded = true;
        }
        return this.scaledAdvanceTable;
    }

    /// <summary>
    /// Changes face, source and name but leaves unitsPerEm and all cached values and flags as they
    /// were.
    /// </summary>
    internal void Initialize(CacheEntry font, CidFont tile, string s)
    {
        this.SetFace(font);
        this.SetSource(tile);
        this.SetName(s);
    }

    internal bool TryGetFamilyName(out string family, out FontKey2 typefaceInfo)
    {
        if (this.GetFace() != null)
        {
            // With a face: if the first check returns 0 and the aent array reached through
            // unf().inr() has more than one element, the name comes from unf().inv() and true is
            // returned. Otherwise the first non-empty name from three name lists is used, then
            // uoz(), and false is returned.
            if (this.GetFace().__n3d5c4505b2f82ff026719858() == 0 && this.GetFace().unf()?.inr().aent.Length > 1)
            {
                family = this.GetFace().unf().inv().aodf();
                typefaceInfo = this.GetFace().__nb5c60a544b8de739c899de4d();
                return true;
            }
            family = (FirstNonEmpty(this.GetFace().bqmg) ?? FirstNonEmpty(this.GetFace().uol()) ?? FirstNonEmpty(this.GetFace().uom()) ?? this.GetFace().uoz());
            typefaceInfo = this.GetFace().__nb5c60a544b8de739c899de4d();
            return false;
        }
        // Without a face the stored name wins, then the source's name; the source supplies the
        // style key when present, otherwise default(FontKey2).
        family = (this.GetName() ?? this.GetSource().__n8cd2a0c77baf6ced03630a4e());
        typefaceInfo = (this.GetSource()?.__nb5c60a544b8de739c899de4d() ?? default(FontKey2));
        return false;
    }

    /// <summary>
    /// Returns the first value that is neither null nor empty, in enumeration order and ignoring
    /// the culture key; null for a null list or one with only empty values.
    /// </summary>
    private static string FirstNonEmpty(IEnumerable<KeyValuePair<System.Globalization.CultureInfo, string>> names)
    {
        if (names != null)
        {
            foreach (KeyValuePair<System.Globalization.CultureInfo, string> keyValuePair in names)
            {
                if (!string.IsNullOrEmpty(keyValuePair.Value))
                {
                    return keyValuePair.Value;
                }
            }
        }
        return null;
    }

    public override bool Equals(object obj)
    {
        FontDescriptor2 other = obj as FontDescriptor2;
        return other != null && this.Equals(other);
    }

    public bool Equals(FontDescriptor2 other)
    {
        // Faces compare by une(), two faceless descriptors match on the face part, and names must
        // be equal in both cases under ordinal string equality.
        return ((this.GetFace() != null) ? (other.GetFace() != null && this.GetFace().une().Equals(other.GetFace().une())) : (other.GetFace() == null)) && this.GetName() == other.GetName();
    }

    public override int GetHashCode()
    {
        int num;
        // Mixes the face value with the name hash when both exist; without a face only the name is
        // hashed, which keeps equal descriptors hashing alike.
        if (this.GetFace() != null)
        {
            num = this.GetFace().une().GetHashCode();
            if (this.GetName() != null)
            {
                num = HashHelper2.arkl(num) + this.GetName().GetHashCode();
            }
        }
        else
        {
            num = this.GetName().GetHashCode();
        }
        return HashHelper2.arkm(num);
    }

    /// <summary>
    /// Width table that gives every glyph one fixed extra width, except glyphs whose base width is
    /// 0; those stay 0.
    /// </summary>
    private sealed class SyntheticBoldWidths : WidthTable
    {
        private readonly int boldWidth;
        private readonly WidthTable baseWidths;

        public SyntheticBoldWidths(int fontSize, WidthTable pixelsState)
        {
            // Rounds 2% of the size: 1000 gives (int)(20.0 + 0.5) = 20, and 2048 gives (int)(40.96
            // + 0.5) = 41.
            this.boldWidth = (int)(fontSize * 0.02 + 0.5);
            this.baseWidths = pixelsState;
        }

        public int this[int charIndex]
        {
            get
            {
                // With a null base table every index returns the fixed width.
                if (this.baseWidths != null && this.baseWidths[charIndex] == 0)
                {
                    return 0;
                }
                return this.boldWidth;
            }
        }
    }
}
