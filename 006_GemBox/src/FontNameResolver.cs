/*
 * Lazily loads and caches the localized name lists that a FontNameSource supplies for each
 * FontNameId. It also picks single names in the culture found by
 * LocalizationExtensions.FindEnglishEntry among the Win32 family names. List properties load
 * through LoadNames on first read, and the Get…Name methods load through LoadName, which matches
 * entries by the LCID from GetCulture. CachedValue keeps a loaded null distinct from a value not
 * yet loaded, so a missing list is requested only once. If the source returns null for any name
 * id, ResetAll caches null everywhere, and every later lookup yields null.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;

/// <summary>
/// Resolves localized font family and face names.
/// </summary>
internal sealed class FontNameResolver
{
    /// <summary>
    /// hasValue is false only in the default instance. A cache field therefore starts as not
    /// loaded, and any constructed instance counts as loaded, even one holding null.
    /// </summary>
    private readonly struct CachedValue<T>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly bool hasValue;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly T value;

        internal CachedValue(T value)
        {
            hasValue = true;
            this.value = value;
        }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly FontNameSource fontSource;

    /// <summary>
    /// Each list cache is filled by its property on first read, or by ResetAll.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CachedValue<IEnumerable<KeyValuePair<CultureInfo, string>>> win32FamilyNames;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CachedValue<IEnumerable<KeyValuePair<CultureInfo, string>>> win32FaceNames;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CachedValue<IEnumerable<KeyValuePair<CultureInfo, string>>> familyNames;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CachedValue<IEnumerable<KeyValuePair<CultureInfo, string>>> faceNames;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CachedValue<IEnumerable<KeyValuePair<CultureInfo, string>>> wwsFamilyNames;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CachedValue<IEnumerable<KeyValuePair<CultureInfo, string>>> wwsFaceNames;

    /// <summary>
    /// Filled by GetCulture or ResetAll. It holds null when no matching entry exists.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CachedValue<CultureInfo> culture;

    /// <summary>
    /// GetCulture sets this together with culture, and LoadName can assign it again afterwards.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CachedValue<string> win32FamilyName;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CachedValue<string> win32FaceName;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CachedValue<string> familyName;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CachedValue<string> faceName;

    public IEnumerable<KeyValuePair<CultureInfo, string>> Win32FamilyNames
    {
        get
        {
            if (!win32FamilyNames.hasValue)
            {
                LoadNames(ref win32FamilyNames, FontNameId.Win32FamilyName);
            }

            return win32FamilyNames.value;
        }
    }

    public IEnumerable<KeyValuePair<CultureInfo, string>> Win32FaceNames
    {
        get
        {
            if (!win32FaceNames.hasValue)
            {
                LoadNames(ref win32FaceNames, FontNameId.Win32FaceName);
            }

            return win32FaceNames.value;
        }
    }

    public IEnumerable<KeyValuePair<CultureInfo, string>> FamilyNames
    {
        get
        {
            if (!familyNames.hasValue)
            {
                LoadNames(ref familyNames, FontNameId.FamilyName);
            }

            return familyNames.value;
        }
    }

    public IEnumerable<KeyValuePair<CultureInfo, string>> FaceNames
    {
        get
        {
            if (!faceNames.hasValue)
            {
                LoadNames(ref faceNames, FontNameId.FaceName);
            }

            return faceNames.value;
        }
    }

    public IEnumerable<KeyValuePair<CultureInfo, string>> WwsFamilyNames
    {
        get
        {
            if (!wwsFamilyNames.hasValue)
            {
                LoadNames(ref wwsFamilyNames, FontNameId.WWSFamilyName);
            }

            return wwsFamilyNames.value;
        }
    }

    public IEnumerable<KeyValuePair<CultureInfo, string>> WwsFaceNames
    {
        get
        {
            if (!wwsFaceNames.hasValue)
            {
                LoadNames(ref wwsFaceNames, FontNameId.WWSFaceName);
            }

            return wwsFaceNames.value;
        }
    }

    internal FontNameResolver(FontNameSource fontManager)
    {
        fontSource = fontManager;
    }

    public CultureInfo GetCulture()
    {
        if (!culture.hasValue)
        {
            // The culture and the Win32 family name come from the same entry, so both are cached
            // together. A null key is taken as no match and caches null for both.
            KeyValuePair<CultureInfo, string> keyValuePair = LocalizationExtensions.FindEnglishEntry(Win32FamilyNames);
            if (keyValuePair.Key != null)
            {
                culture = new CachedValue<CultureInfo>(keyValuePair.Key);
                win32FamilyName = new CachedValue<string>(keyValuePair.Value);
            }
            else
            {
                culture = new CachedValue<CultureInfo>(null);
                win32FamilyName = new CachedValue<string>((string)null);
            }
        }

        return culture.value;
    }

    /// <summary>
    /// When this cache is empty, culture is empty too, so LoadName's call to GetCulture first sets
    /// this field. LoadName's own LCID-matched result is assigned after that and is the value kept.
    /// </summary>
    public string GetWin32FamilyName()
    {
        if (!win32FamilyName.hasValue)
        {
            LoadName(ref win32FamilyName, Win32FamilyNames);
        }

        return win32FamilyName.value;
    }

    public string GetWin32FaceName()
    {
        if (!win32FaceName.hasValue)
        {
            LoadName(ref win32FaceName, Win32FaceNames);
        }

        return win32FaceName.value;
    }

    public string GetFamilyName()
    {
        if (!familyName.hasValue)
        {
            LoadName(ref familyName, FamilyNames);
        }

        return familyName.value;
    }

    public string GetFaceName()
    {
        if (!faceName.hasValue)
        {
            LoadName(ref faceName, FaceNames);
        }

        return faceName.value;
    }

    /// <summary>
    /// Complex scripts use the typographic family and face lists, each falling back to its Win32
    /// list. Other text uses the WWS pair only when both WWS lists exist. For example, if
    /// WwsFamilyNames is present but WwsFaceNames is null, both outputs fall back as above, and
    /// wwsCapture is true only when GetCulture finds no culture. missingFaceNames is true whenever
    /// either chosen list is still null.
    /// </summary>
    public void ResolveNames(bool isComplexScript, out IEnumerable<KeyValuePair<CultureInfo, string>> faceNames, out IEnumerable<KeyValuePair<CultureInfo, string>> winFaceNames, out bool wwsCapture, out bool missingFaceNames)
    {
        if (isComplexScript)
        {
            faceNames = FamilyNames ?? Win32FamilyNames;
            winFaceNames = FaceNames ?? Win32FaceNames;
            wwsCapture = true;
        }
        else
        {
            faceNames = WwsFamilyNames;
            winFaceNames = WwsFaceNames;
            if (faceNames != null && winFaceNames != null)
            {
                wwsCapture = true;
            }
            else
            {
                faceNames = FamilyNames ?? Win32FamilyNames;
                winFaceNames = FaceNames ?? Win32FaceNames;
                wwsCapture = GetCulture() == null;
            }
        }

        missingFaceNames = faceNames == null || winFaceNames == null;
    }

    /// <summary>
    /// Enumerates the source list once to classify it, stopping early once both a non-empty and an
    /// empty name have been seen.
    /// </summary>
    private void LoadNames(ref CachedValue<IEnumerable<KeyValuePair<CultureInfo, string>>> names, FontNameId faceSource)
    {
        IEnumerable<KeyValuePair<CultureInfo, string>> values = fontSource.__nff48d4109237065c8c740851(faceSource);
        if (values == null)
        {
            // ResetAll also writes the field that names refers to, so the requested list is cached
            // as null like every other.
            ResetAll();
            return;
        }

        bool hasName = false;
        bool hasEmptyName = false;
        using (IEnumerator<KeyValuePair<CultureInfo, string>> enumerator = values.GetEnumerator())
        {
            while (enumerator.MoveNext() && !(hasName && hasEmptyName))
            {
                if (string.IsNullOrEmpty(enumerator.Current.Value))
                {
                    hasEmptyName = true;
                }
                else
                {
                    hasName = true;
                }
            }
        }

        // No non-empty name caches null. A mix caches a deferred filter that re-reads the source
        // and drops empty names; for example, entries "Sans" and "" expose only "Sans". Only
        // non-empty names caches the source list as is.
        names = new CachedValue<IEnumerable<KeyValuePair<CultureInfo, string>>>((!hasName) ? null : (hasEmptyName ? values.Where((KeyValuePair<CultureInfo, string> j) => !string.IsNullOrEmpty(j.Value)) : values));
    }

    /// <summary>
    /// Takes the first entry whose culture has the same LCID as GetCulture's result, skipping
    /// entries with a null culture. A null list, a null culture or no match caches null.
    /// </summary>
    private void LoadName(ref CachedValue<string> name, IEnumerable<KeyValuePair<CultureInfo, string>> values)
    {
        string result = null;
        if (values != null)
        {
            CultureInfo cultureInfo = GetCulture();
            if (cultureInfo != null)
            {
                int lcid = cultureInfo.LCID;
                foreach (KeyValuePair<CultureInfo, string> value in values)
                {
                    if (value.Key != null && value.Key.LCID == lcid)
                    {
                        result = value.Value;
                        break;
                    }
                }
            }
        }

        name = new CachedValue<string>(result);
    }

    /// <summary>
    /// Caches null for every list, the culture and every single name, so no later call reaches
    /// fontSource.
    /// </summary>
    private void ResetAll()
    {
        win32FamilyNames = new CachedValue<IEnumerable<KeyValuePair<CultureInfo, string>>>(null);
        win32FaceNames = new CachedValue<IEnumerable<KeyValuePair<CultureInfo, string>>>(null);
        familyNames = new CachedValue<IEnumerable<KeyValuePair<CultureInfo, string>>>(null);
        faceNames = new CachedValue<IEnumerable<KeyValuePair<CultureInfo, string>>>(null);
        wwsFamilyNames = new CachedValue<IEnumerable<KeyValuePair<CultureInfo, string>>>(null);
        wwsFaceNames = new CachedValue<IEnumerable<KeyValuePair<CultureInfo, string>>>(null);
        culture = new CachedValue<CultureInfo>(null);
        win32FamilyName = new CachedValue<string>(null);
        win32FaceName = new CachedValue<string>(null);
        familyName = new CachedValue<string>(null);
        faceName = new CachedValue<string>(null);
    }
}
