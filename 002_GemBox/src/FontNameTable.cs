/// <summary>
/// Loads and caches a font face's localized name lists, each a sequence of culture and string pairs
/// that the face returns for a given name ID. Every list and every single name sits in a
/// CachedValue that records whether it has been computed, so a null result is cached as well and
/// the face is not asked again. The default culture comes from the Win32 family names, and the same
/// step also fills the Win32 family name. The other single names are looked up in their own lists
/// by matching that culture's LCID. GetNameSources picks which family and face lists a caller
/// should use: WWS names first unless told to ignore them, then the plain lists, then the Win32
/// lists.
/// </summary>
internal sealed class FontNameTable
{
    /// <summary>
    /// The face every list is requested from, through GetLocalizedNames with a FontNameId.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly FontFaceBase fontFace;

    /// <summary>
    /// Each list cache stays at its default, with HasValue false, until its property is first read.
    /// After that it holds the loaded list, which may be null.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private CachedValue<System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.Globalization.CultureInfo, string>>> win32FamilyNames;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private CachedValue<System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.Globalization.CultureInfo, string>>> win32FaceNames;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private CachedValue<System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.Globalization.CultureInfo, string>>> familyNames;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private CachedValue<System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.Globalization.CultureInfo, string>>> faceNames;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private CachedValue<System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.Globalization.CultureInfo, string>>> wwsFamilyNames;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private CachedValue<System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.Globalization.CultureInfo, string>>> wwsFaceNames;

    /// <summary>
    /// Written only together with win32FamilyName in GetDefaultCulture, so resolving the culture
    /// also fills that name.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private CachedValue<System.Globalization.CultureInfo> defaultCulture;

    /// <summary>
    /// Can be filled by either GetDefaultCulture or LoadName. Both write into this same field.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private CachedValue<string> win32FamilyName;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private CachedValue<string> win32FaceName;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private CachedValue<string> familyName;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private CachedValue<string> faceName;

    /// <summary>
    /// Nothing is read from the face here; every list and name is loaded on first use.
    /// </summary>
    internal FontNameTable(FontFaceBase face)
    {
        fontFace = face;
    }

    public System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.Globalization.CultureInfo, string>> Win32FamilyNames
    {
        get
        {
            // Testing HasValue rather than null is what keeps a face without these names from
            // being queried on every read.
            if (!win32FamilyNames.HasValue)
            {
                // LoadNames writes through the ref, so the field is filled in place before the
                // return below reads it.
                LoadNames(ref win32FamilyNames, FontNameId.Win32FamilyName);
            }
            return win32FamilyNames.Value;
        }
    }

    public System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.Globalization.CultureInfo, string>> Win32FaceNames
    {
        get
        {
            if (!win32FaceNames.HasValue)
            {
                LoadNames(ref win32FaceNames, FontNameId.Win32FaceName);
            }
            return win32FaceNames.Value;
        }
    }

    public System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.Globalization.CultureInfo, string>> FamilyNames
    {
        get
        {
            if (!familyNames.HasValue)
            {
                LoadNames(ref familyNames, FontNameId.FamilyName);
            }
            return familyNames.Value;
        }
    }

    public System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.Globalization.CultureInfo, string>> FaceNames
    {
        get
        {
            if (!faceNames.HasValue)
            {
                LoadNames(ref faceNames, FontNameId.FaceName);
            }
            return faceNames.Value;
        }
    }

    /// <summary>
    /// The WWS lists load the same way and are read only by GetNameSources when WWS names are not
    /// ignored.
    /// </summary>
    public System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.Globalization.CultureInfo, string>> WwsFamilyNames
    {
        get
        {
            if (!wwsFamilyNames.HasValue)
            {
                LoadNames(ref wwsFamilyNames, FontNameId.WWSFamilyName);
            }
            return wwsFamilyNames.Value;
        }
    }

    public System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.Globalization.CultureInfo, string>> WwsFaceNames
    {
        get
        {
            if (!wwsFaceNames.HasValue)
            {
                LoadNames(ref wwsFaceNames, FontNameId.WWSFaceName);
            }
            return wwsFaceNames.Value;
        }
    }

    /// <summary>
    /// Returns the key of the entry that SelectDefaultCultureEntry picks from Win32FamilyNames. The
    /// result, null included, is cached after the first call.
    /// </summary>
    public System.Globalization.CultureInfo GetDefaultCulture()
    {
        if (!defaultCulture.HasValue)
        {
            System.Collections.Generic.KeyValuePair<System.Globalization.CultureInfo, string> entry = CultureDictionaryExtensions.SelectDefaultCultureEntry(Win32FamilyNames);
            // A null key means no entry was chosen. Both caches are then set to a computed null,
            // so neither is retried.
            if (entry.Key != null)
            {
                defaultCulture = new CachedValue<System.Globalization.CultureInfo>(entry.Key);
                // Caching the chosen entry's value here lets GetWin32FamilyName return a name even
                // when it was never called itself.
                win32FamilyName = new CachedValue<string>(entry.Value);
            }
            else
            {
                defaultCulture = new CachedValue<System.Globalization.CultureInfo>(null);
                win32FamilyName = new CachedValue<string>(null);
            }
        }
        return defaultCulture.Value;
    }

    /// <summary>
    /// If called first, LoadName runs GetDefaultCulture, which fills this cache. LoadName then
    /// overwrites it with the first entry matching the culture's LCID.
    /// </summary>
    public string GetWin32FamilyName()
    {
        if (!win32FamilyName.HasValue)
        {
            LoadName(ref win32FamilyName, Win32FamilyNames);
        }
        return win32FamilyName.Value;
    }

    public string GetWin32FaceName()
    {
        if (!win32FaceName.HasValue)
        {
            LoadName(ref win32FaceName, Win32FaceNames);
        }
        return win32FaceName.Value;
    }

    public string GetFamilyName()
    {
        if (!familyName.HasValue)
        {
            LoadName(ref familyName, FamilyNames);
        }
        return familyName.Value;
    }

    public string GetFaceName()
    {
        if (!faceName.HasValue)
        {
            LoadName(ref faceName, FaceNames);
        }
        return faceName.Value;
    }

    /// <summary>
    /// Returns the family and face lists a caller should use. resolved and incomplete report how
    /// the choice went. incomplete is true whenever either chosen list is null.
    /// </summary>
    public void GetNameSources(bool ignoreWwsNames, out System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.Globalization.CultureInfo, string>> familySource, out System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.Globalization.CultureInfo, string>> faceSource, out bool resolved, out bool incomplete)
    {
        if (ignoreWwsNames)
        {
            // Each side falls back on its own. For example, a null FamilyNames with a present
            // FaceNames gives Win32FamilyNames paired with FaceNames.
            familySource = FamilyNames ?? Win32FamilyNames;
            faceSource = FaceNames ?? Win32FaceNames;
            resolved = true;
        }
        else
        {
            familySource = WwsFamilyNames;
            faceSource = WwsFaceNames;
            // Both WWS lists must be present to be used. If only one is there, neither is kept and
            // both sides fall back.
            if (familySource != null && faceSource != null)
            {
                resolved = true;
            }
            else
            {
                familySource = FamilyNames ?? Win32FamilyNames;
                faceSource = FaceNames ?? Win32FaceNames;
                // On this fallback path, resolved is true only when the Win32 family names yield
                // no default culture.
                resolved = GetDefaultCulture() == null;
            }
        }
        incomplete = familySource == null || faceSource == null;
    }

    /// <summary>
    /// If the face returns null for this name ID, only this list is cached as null. A list with no
    /// non-empty value is cached as null.
    /// </summary>
    private void LoadNames(ref CachedValue<System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.Globalization.CultureInfo, string>>> target, FontNameId nameId)
    {
        // A null from the face ends loading at once, and the list is cached as null.
        System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.Globalization.CultureInfo, string>> names = fontFace.GetLocalizedNames(nameId);
        if (names == null)
        {
            target = new CachedValue<System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.Globalization.CultureInfo, string>>>(null);
            return;
        }
        // One pass over the list sorts it into three cases: no usable names, all usable, or mixed.
        bool hasNonEmpty = false;
        bool hasEmpty = false;
        using (System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<System.Globalization.CultureInfo, string>> enumerator = names.GetEnumerator())
        {
            // Stops as soon as both flags are set, or at the end of the list. This means hasEmpty
            // and hasNonEmpty reflect every entry needed to decide them.
            while ((!hasNonEmpty || !hasEmpty) && enumerator.MoveNext())
            {
                // A null value and an empty string both count as empty.
                if (string.IsNullOrEmpty(enumerator.Current.Value))
                {
                    hasEmpty = true;
                }
                else
                {
                    hasNonEmpty = true;
                }
            }
        }
        // The result is written through this alias to the caller's field once the case is chosen.
        ref CachedValue<System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.Globalization.CultureInfo, string>>> slot = ref target;
        System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.Globalization.CultureInfo, string>> result;
        if (!hasNonEmpty)
        {
            result = null;
        }
        else if (!hasEmpty)
        {
            // With no empty entries, the face's own sequence is cached as is, without copying.
            result = names;
        }
        else
        {
            // Mixed case. For example, {en: "Arial", de: ""} becomes a lazy Where that yields only
            // the en entry, and the face's sequence is re-enumerated on each read. The predicate
            // delegate is created once and kept in CachedFilter for later calls.
            System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.Globalization.CultureInfo, string>> filtered = System.Linq.Enumerable.Where(names, NonEmptyFilter.CachedFilter ?? (NonEmptyFilter.CachedFilter = NonEmptyFilter.Instance.IsNonEmpty));
            result = filtered;
        }
        slot = new CachedValue<System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.Globalization.CultureInfo, string>>>(result);
    }

    /// <summary>
    /// Sets target to the value of the first entry whose culture has the same LCID as the default
    /// culture. For example, with en-US (LCID 1033) as the default, {de-DE: "X", en-US: "Y"} gives
    /// "Y". The result is null if the list is null, no default culture exists, or nothing matches.
    /// </summary>
    private void LoadName(ref CachedValue<string> target, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.Globalization.CultureInfo, string>> names)
    {
        string name = null;
        if (names != null)
        {
            System.Globalization.CultureInfo culture;
            if ((culture = GetDefaultCulture()) != null)
            {
                int lcid = culture.LCID;
                foreach (System.Collections.Generic.KeyValuePair<System.Globalization.CultureInfo, string> entry in names)
                {
                    // Entries with a null culture are skipped and never match.
                    if (entry.Key != null && entry.Key.LCID == lcid)
                    {
                        name = entry.Value;
                        break;
                    }
                }
            }
        }
        target = new CachedValue<string>(name);
    }

    /// <summary>
    /// Marks every cache as computed with a null value rather than returning it to its default.
    /// After this, each property and getter returns null without calling the face.
    /// </summary>
    private void ResetAll()
    {
        win32FamilyNames = new CachedValue<System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.Globalization.CultureInfo, string>>>(null);
        win32FaceNames = new CachedValue<System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.Globalization.CultureInfo, string>>>(null);
        familyNames = new CachedValue<System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.Globalization.CultureInfo, string>>>(null);
        faceNames = new CachedValue<System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.Globalization.CultureInfo, string>>>(null);
        wwsFamilyNames = new CachedValue<System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.Globalization.CultureInfo, string>>>(null);
        wwsFaceNames = new CachedValue<System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.Globalization.CultureInfo, string>>>(null);
        defaultCulture = new CachedValue<System.Globalization.CultureInfo>(null);
        win32FamilyName = new CachedValue<string>(null);
        win32FaceName = new CachedValue<string>(null);
        familyName = new CachedValue<string>(null);
        faceName = new CachedValue<string>(null);
    }

    /// <summary>
    /// Its default value has HasValue false, which marks a field as not yet loaded.
    /// </summary>
    private readonly struct CachedValue<T0>
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly bool HasValue;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly T0 Value;

        /// <summary>
        /// HasValue is set even when value is null, so a null result counts as a cached answer.
        /// </summary>
        internal CachedValue(T0 value)
        {
            HasValue = true;
            Value = value;
        }
    }

    /// <summary>
    /// Holds the predicate for the mixed case in LoadNames. Instance supplies the method bound into
    /// CachedFilter.
    /// </summary>
    [System.Serializable]
    private sealed class NonEmptyFilter
    {
        public static System.Func<System.Collections.Generic.KeyValuePair<System.Globalization.CultureInfo, string>, bool> CachedFilter;

        public static readonly NonEmptyFilter Instance = new NonEmptyFilter();

        public NonEmptyFilter()
        {
        }

        /// <summary>
        /// True only for entries whose value is neither null nor empty.
        /// </summary>
        internal bool IsNonEmpty(System.Collections.Generic.KeyValuePair<System.Globalization.CultureInfo, string> entry)
        {
            return !string.IsNullOrEmpty(entry.Value);
        }
    }
}
