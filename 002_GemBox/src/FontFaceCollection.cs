/*
 * Builds a read-only, name-indexed catalogue of font families from a list of resource sequences
 * and answers lookups by family name, by full name, or by name plus style. The constructor does
 * all the work. It walks the resources from last to first and gathers family names per culture.
 * The first family to claim an uppercase name wins it, and style-linked faces are merged into name
 * sets. It then fills the sorted families and nameSets arrays. Registrations are counted with
 * negative FaceIndex and ReferenceCount values, which a later pass flips positive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;

internal sealed partial class FontFaceCollection : ICollection<FontSelectionBase>
{
  /// <summary>
  /// Holds one base URI per resource position; an entry stays null for a null resource and for an
  /// earlier duplicate of a base URI, since the reverse walk skips both.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal readonly Uri[] sourceUris;

  /// <summary>
  /// Holds the distinct families, sorted case-insensitively by source name, including families kept
  /// without a name key when there is no single base URI.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly FontSelectionBase[] families;

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly NamedResourceSet[] nameSets;

  /// <summary>
  /// Keys are trimmed uppercase names matched ordinally, plus 31-character prefixes of longer
  /// names; several keys may point to the same family.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly Dictionary<string, FontSelectionBase> familiesByName;

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly Dictionary<string, NamedResourceSet> nameSetsByName;

  /// <summary>
  /// Holds fallback families whose DefaultIndex is 0, with room for five; it is filled only when
  /// there is no single base URI.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal readonly CustomFontFamily[] defaultFamilies;

  internal FontFaceCollection(IList<ResourceSequence> resources)
  {
    this.familiesByName = new Dictionary<string, FontSelectionBase>(StringComparer.Ordinal);
    this.nameSetsByName = new Dictionary<string, NamedResourceSet>(StringComparer.Ordinal);

    // resources must hold at least one item. With exactly one item, its base URI becomes
    // fileSetBaseUri; with several, fileSetBaseUri is null, which turns on the extra family list
    // and the default-face tables.
    var fileSetBaseUri = (resources.Count > 1) ? null : resources[0].GetBaseUri();

    var systemFontFamilySeen = new HashSet<Uri>();
    // Exists only when fileSetBaseUri is null. It collects families from source index 0 that lost
    // their name to another family, so they still appear in families without a name key.
    var systemFontFamilyList = (fileSetBaseUri != null) ? null : new List<FontSelectionBase>();
    // Holds the first FaceSource seen per culture and name among document items; because resources
    // are walked backwards, that is the one with the highest source index.
    var systemFontFamilySeenButNotUsed = new Dictionary<CultureName, FaceSource>();
    // Groups symbolic faces per culture and name before style mapping; they are merged by
    // uppercase name further down.
    var systemFontFamilyUsedAfterStyleMapping = new Dictionary<CultureName, PendingFamily>();
    this.sourceUris = new Uri[resources.Count];

    // Later resources are processed first. When a base URI repeats, only its highest index is
    // kept, because HashSet.Add returns false for the others and those positions are skipped.
    for (var i = resources.Count - 1; i >= 0; i--)
    {
      var resource = resources[i];

      if (resource == null || !systemFontFamilySeen.Add(resource.GetBaseUri()))
        continue;

      this.sourceUris[i] = resource.GetBaseUri();

      foreach (FontResource fileSetItem in FontLoader.LoadFonts(resource))
      {
        if (fileSetItem.IsSymbolic())
        {
          var fileSetFontFamily = (FontFaceBase)fileSetItem;

          // A symbolic face is taken only if its cache is not empty, and a FontTableCollection is
          // taken only when every item reports ShouldEmit.
          if (!fileSetFontFamily.GetCache().IsEmpty()
            && (!(fileSetFontFamily is FontTableCollection) || System.Linq.Enumerable.All((FontTableCollection)fileSetFontFamily, item => item.ShouldEmit())))
          {
            // Wraps the face with no simulation and records its source index i, which later
            // decides which pending family wins a name.
            var fileSetResource = new CacheEntry(new EntryKey(fileSetFontFamily.GetUri(), FontSimulation.None), i, fileSetFontFamily);

            foreach (var familyName in fileSetResource.FamilyNames)
            {
              // Names whose culture cannot be resolved are skipped; ResolveCulture drops an
              // invariant name when the same face also names the current culture explicitly.
              var culture = ResolveCulture(familyName, fileSetResource.FamilyNames);
              if (culture != null)
              {
                var trimmedFamilyName = familyName.Value.Trim();
                var systemFontFamilyKey = new CultureName(culture, trimmedFamilyName);
                if (systemFontFamilyUsedAfterStyleMapping.TryGetValue(systemFontFamilyKey, out PendingFamily systemFontUsedAfterStyleMapping))
                {
                  systemFontUsedAfterStyleMapping.Add(fileSetResource);
                }
                else
                {
                  systemFontFamilyUsedAfterStyleMapping.Add(systemFontFamilyKey, new PendingFamily(trimmedFamilyName, fileSetResource));
                }
              }
            }
          }

          // Releases the underlying source once per collection, after its last member, or right
          // away for a face that is not in any collection.
          if (fileSetFontFamily.GetCollection() == null || fileSetFontFamily.GetIndexInCollection() == fileSetFontFamily.GetCollection().GetCount() - 1)
            fileSetFontFamily.Source().Release(false);
        }
        else // Font
        {
          var styleLinkedFontFamily = (FontDocument)fileSetItem;

          foreach (var familyName in styleLinkedFontFamily.GetFamilyNames())
          {
            // Document names use their language tag directly, without the current-culture
            // fallback, and tags that CultureTable cannot map are ignored.
            var culture = CultureTable.GetCultureByName(familyName.Key.GetTag());
            if (culture != null)
            {
              var trimmedFamilyName = familyName.Value.Trim();
              var systemFontFamilyKey = new CultureName(culture, trimmedFamilyName);

              // Keeps the first FaceSource for each key. When there is no single base URI, a
              // repeat from source index 0 becomes a standalone family instead of being dropped.
              if (!systemFontFamilySeenButNotUsed.ContainsKey(systemFontFamilyKey))
              {
                systemFontFamilySeenButNotUsed.Add(systemFontFamilyKey, new FaceSource(trimmedFamilyName, i, styleLinkedFontFamily));
              }
              else if (fileSetBaseUri == null && i == 0)
              {
                systemFontFamilyList.Add(new CustomFontFamily(CacheKey.Create(null, trimmedFamilyName), 0, styleLinkedFontFamily));
              }
            }
          }
        }
      }
    }

    // With order family name and file set index
    var orderedSystemFamiliesSeenButNotUsed = systemFontFamilySeenButNotUsed.OrderBy(systemFontFamilyItem => systemFontFamilyItem, SourceOrderComparer.Instance);

    var systemFontFamilyCount = 0;

    // SourceOrderComparer order means the first item for each uppercase name wins it. When there
    // is no single base URI, later items from index 0 go to the extra list instead of being lost.
    foreach (var familyItem in orderedSystemFamiliesSeenButNotUsed)
    {
      var fontFamilyName = familyItem.Key.normalizedName;

      if (!this.familiesByName.TryGetValue(familyItem.Key.normalizedName, out FontSelectionBase systemTrueTypeFontFamily))
      {
        AddFamily(fontFamilyName, familyItem.Value.CreateFace(fileSetBaseUri), ref systemFontFamilyCount);
      }
      else if (fileSetBaseUri == null && familyItem.Value.sourceIndex == 0)
      {
        systemFontFamilyList.Add(familyItem.Value.CreateFace(fileSetBaseUri));
      }
    }

    var systemFontFamilyForStyleMappingGroupedByFileSet = new Dictionary<string, PendingFamily>(StringComparer.Ordinal);
    // Merges pending families that share an uppercase name across cultures; the first one in
    // PendingFamilyComparer order absorbs the others.
    foreach (var systemFontFamilyForStyleMappingItem in systemFontFamilyUsedAfterStyleMapping.OrderBy(systemFontFamilyItem => systemFontFamilyItem, PendingFamilyComparer.Instance))
    {
      var systemFontFamilyName = systemFontFamilyForStyleMappingItem.Key.normalizedName;
      if (!systemFontFamilyForStyleMappingGroupedByFileSet.TryGetValue(systemFontFamilyForStyleMappingItem.Key.normalizedName, out PendingFamily systemFontFamilyGrouped))
      {
        systemFontFamilyForStyleMappingGroupedByFileSet.Add(systemFontFamilyName, systemFontFamilyForStyleMappingItem.Value);
      }
      else
      {
        systemFontFamilyGrouped.Add(systemFontFamilyForStyleMappingItem.Value);
      }
    }

    var fileSetFontFamilyList = new List<CacheEntry>();
    foreach (var familyItem in systemFontFamilyForStyleMappingGroupedByFileSet)
    {
      var fontFamilyName = familyItem.Key;
      var styleMappedFamily = familyItem.Value;

      // A name not yet taken by a document family gets the pending family's existing family if it
      // has one; otherwise it gets a newly created family built for the pending family's highest
      // source index.
      if (!this.familiesByName.TryGetValue(fontFamilyName, out FontSelectionBase systemTrueTypeFontFamily))
      {
        systemTrueTypeFontFamily = styleMappedFamily.GetExistingFamily();
        if (systemTrueTypeFontFamily == null)
          AddFamily(fontFamilyName, styleMappedFamily.CreateFamily(fileSetBaseUri, styleMappedFamily.GetHighestSourceIndex(), fileSetFontFamilyList), ref systemFontFamilyCount);
        else
          AddFamily(fontFamilyName, systemTrueTypeFontFamily, ref systemFontFamilyCount);
      }
      else
      {
        // A registered family is replaced only when the pending family's highest source index
        // exceeds its DefaultIndex: 2 against 1 replaces it, 1 against 1 keeps it. When there is
        // no single base URI, a replaced family with DefaultIndex 0 stays listed through the extra
        // list.
        var nextSystemFontFileSet = styleMappedFamily.GetHighestSourceIndex();
        if ((nextSystemFontFileSet - systemTrueTypeFontFamily.DefaultIndex) > 0)
        {
          if (fileSetBaseUri == null && systemTrueTypeFontFamily.DefaultIndex == 0)
            systemFontFamilyList.Add(systemTrueTypeFontFamily);

          ReplaceFamily(fontFamilyName, styleMappedFamily.CreateFamily(fileSetBaseUri, nextSystemFontFileSet, fileSetFontFamilyList), systemTrueTypeFontFamily, ref systemFontFamilyCount);
        }
      }
    }

    ////////////////
    // Get Values //
    ////////////////

    this.families = new FontSelectionBase[systemFontFamilyCount + ((fileSetBaseUri == null) ? systemFontFamilyList.Count : 0)];
    var systemFontFamilyIndex = 0;

    // A negative FaceIndex marks a family not yet copied. Flipping it positive makes later keys
    // for the same family skip it, and leaves FaceIndex as the number of names it was registered
    // under. For example, a family under two names has FaceIndex -2, is copied once, and then
    // reads 2.
    foreach (var systemFontFamily in this.familiesByName.Values)
    {
      if (systemFontFamily.FaceIndex < 0)
      {
        this.families[systemFontFamilyIndex++] = systemFontFamily;
        systemFontFamily.AttachNameTable(this);
        systemFontFamily.FaceIndex = -systemFontFamily.FaceIndex;
      }
    }

    if (fileSetBaseUri == null)
    {
      foreach (var systemFontFamily in systemFontFamilyList)
      {
        this.families[systemFontFamilyIndex++] = systemFontFamily;
        systemFontFamily.AttachNameTable(this);
      }
    }

    // Sorting case-insensitively by source name makes the array order independent of dictionary
    // order.
    Array.Sort(this.families, (a, b) => string.Compare(a.GetSource().GetName(), b.GetSource().GetName(), StringComparison.OrdinalIgnoreCase));

    /////////////////
    // Style links //
    /////////////////

    var systemFontFamilyItemList = new Dictionary<CultureName, PendingFace>();

    // Fallback families are skipped; the faces of every other family are grouped by their Win32
    // family names per culture to build name sets.
    foreach (var systemFontFamily in this.families)
    {
      if (systemFontFamily.IsFallback())
        continue;

      foreach (CacheEntry fileSetResource in systemFontFamily.GetFaces())
      {
        var win32FamilyNames = fileSetResource.GetNames(FontNameId.Win32FamilyName);
        if (win32FamilyNames == null)
          continue;

        foreach (var familyName in win32FamilyNames)
        {
          var culture = ResolveCulture(familyName, win32FamilyNames);
          if (culture != null)
          {
            var trimmedFamilyName = familyName.Value.Trim();
            var systemFontFamilyKey = new CultureName(culture, trimmedFamilyName);
            if (systemFontFamilyItemList.TryGetValue(systemFontFamilyKey, out PendingFace systemFontFamilyItem))
            {
              systemFontFamilyItem.Add(fileSetResource);
            }
            else
            {
              systemFontFamilyItemList.Add(systemFontFamilyKey, new PendingFace(trimmedFamilyName, fileSetResource));
            }
          }
        }
      }
    }

    var systemFontFamilyWithStyleLinkDictionary = new Dictionary<string, PendingFace>(StringComparer.Ordinal);
    // Uses the same merging as for families: the first pending face per uppercase name, in
    // PendingFaceComparer order, absorbs the rest.
    foreach (var systemFontFamilyItem in systemFontFamilyItemList.OrderBy(systemFontFamilyItemItem => systemFontFamilyItemItem, PendingFaceComparer.Instance))
    {
      var systemFontFamilyName = systemFontFamilyItem.Key.normalizedName;
      if (!systemFontFamilyWithStyleLinkDictionary.TryGetValue(systemFontFamilyItem.Key.normalizedName, out PendingFace systemFontFamilyWithStyleLink))
        systemFontFamilyWithStyleLinkDictionary.Add(systemFontFamilyName, systemFontFamilyItem.Value);
      else
        systemFontFamilyWithStyleLink.Add(systemFontFamilyItem.Value);
    }

    systemFontFamilyCount = 0;

    foreach (var familyItem in systemFontFamilyWithStyleLinkDictionary)
    {
      var fontFamilyName = familyItem.Key;
      var familyValue = familyItem.Value;

      // Reuses a name set the pending face already has, otherwise creates one; AddNameSet counts
      // each distinct set only once.
      var familyValueTypeface = familyValue.GetExistingNameSet();

      if (familyValueTypeface == null)
        AddNameSet(fontFamilyName, familyValue.CreateNameSet(), ref systemFontFamilyCount);
      else
        AddNameSet(fontFamilyName, familyValueTypeface, ref systemFontFamilyCount);
    }

    this.nameSets = new NamedResourceSet[systemFontFamilyCount];

    systemFontFamilyIndex = 0;

    // Uses the same sign-flip scheme as for families: each set with a negative ReferenceCount is
    // copied once and left holding its positive name count.
    foreach (var systemFontFamily in this.nameSetsByName.Values)
    {
      if (systemFontFamily.ReferenceCount < 0)
      {
        this.nameSets[systemFontFamilyIndex++] = systemFontFamily;
        systemFontFamily.ReferenceCount = -systemFontFamily.ReferenceCount;
      }
    }

    Array.Sort(this.nameSets, (a, b) => string.Compare(a.GetName(), b.GetName(), StringComparison.OrdinalIgnoreCase));

    // Must run after nameSetsByName is complete; it only assigns sets to faces that have none yet.
    LinkNameSets(this.families, this.nameSetsByName);

    System.Diagnostics.Debug.Assert(this.familiesByName.Comparer == StringComparer.Ordinal);
    // Truncated keys are added last so they never displace a full name that is already registered.
    AddTruncatedNames(this.familiesByName);
    System.Diagnostics.Debug.Assert(this.nameSetsByName.Comparer == StringComparer.Ordinal);
    AddTruncatedNames(this.nameSetsByName);

    if (fileSetBaseUri == null)
    {
      // Set default fonts when base uri is null

      systemFontFamilyIndex = 0;
      // The five default slots take fallback families with DefaultIndex 0, in sorted family order.
      this.defaultFamilies = new CustomFontFamily[5];
      this.cidFontsByName = new Dictionary<string, CidFont>(14, StringComparer.Ordinal);
      this.entriesByKey = new Dictionary<FaceKey, CacheEntry>();

      foreach (var systemFontFamily in this.families)
      {
        if (systemFontFamily.IsFallback())
        {
          if (systemFontFamily.DefaultIndex == 0)
          {
            var fileSetinitFontFamily = (CustomFontFamily)systemFontFamily;
            this.defaultFamilies[systemFontFamilyIndex++] = fileSetinitFontFamily;
            foreach (CidFont initStandardFont in fileSetinitFontFamily.GetFaces())
            {
              // Dictionary.Add throws if two default faces share a name.
              this.cidFontsByName.Add(initStandardFont.GetName(), initStandardFont);
            }
          }
        }
        else
        {
          foreach (CacheEntry fontFamily in systemFontFamily.GetFaces())
          {
            var fontFamilyName = fontFamily.GetFamilyName();
            var fontStyle = fontFamily.GetKey();
            var systemFont = new FaceKey(fontFamilyName, fontStyle.GetStyle());
            // Faces with a null or empty family name get no key, even though FaceKey accepts an
            // empty name.
            if (!string.IsNullOrEmpty(systemFont.GetFamilyName()))
            {
              if (!this.entriesByKey.TryGetValue(systemFont, out CacheEntry systemStyleFont))
              {
                this.entriesByKey.Add(systemFont, fontFamily);
              }
              else
              {
                // For a duplicate name and style, the heavier face wins; on equal weight, the face
                // that came first in family order stays.
                if (fontFamily.GetWeight() > systemStyleFont.GetWeight())
                  this.entriesByKey[systemFont] = fontFamily;
              }
            }
          }
        }
      }
    }
  }

  public Uri GetPrimaryUri()
  {
    // Returns the only URI when there is one; with several resources it returns the second slot,
    // which is null if that resource was skipped.
    if (this.sourceUris.Length <= 1)
    {
      return this.sourceUris[0];
    }
    else
    {
      return this.sourceUris[1];
    }
  }

  public int Count => this.families.Length;

  [System.Runtime.CompilerServices.IndexerName("Item")]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal FontSelectionBase this[string familyName]
  {
    get
    {
      // familyName must not be null. It is matched in the same trimmed uppercase form used for
      // keys, so " foo " looks up "FOO". A family hit wins over a name set, a name set yields the
      // family of its entry without simulation, and no hit returns null.
      var fontFamilyName = familyName.Trim().ToUpperInvariant();

      if (!this.familiesByName.TryGetValue(fontFamilyName, out var fontFamily))
        if (this.nameSetsByName.TryGetValue(fontFamilyName, out var fontFamilyItem))
          fontFamily = fontFamilyItem[FontSimulation.None].GetFamily();

      return fontFamily;
    }
  }

  /// <exception cref="ArgumentNullException"><paramref name="fontFamilyName" /> is <see langword="null" />.</exception>
  internal CidFont FindFaceByFullName(string fontFamilyName)
  {
    // Looks up a face name in the default tables with an exact, case-sensitive match, returning
    // null when absent.
    if (!this.cidFontsByName.TryGetValue(fontFamilyName, out CidFont standardFont))
      return null;

    return standardFont;
  }

  /// <exception cref="ArgumentNullException"><paramref name="fontFamilyName" /> is <see langword="null" />.</exception>
  internal CacheEntry FindFaceByNameAndStyle(string fontFamilyName, FontSimulation fontStyle)
  {
    // Matches the family name case-insensitively and the style exactly; FaceKey throws on a null
    // name.
    if (this.entriesByKey.TryGetValue(new FaceKey(fontFamilyName, fontStyle), out CacheEntry systemStyleFont))
      return systemStyleFont;

    return null;
  }

  public global::FaceSource MatchFont(string typefaceName, FontKey2 weightStyleStretch)
  {
    // Tries an exact family first, then an exact name set with the requested simulation, then
    // shorter family names made by dropping trailing words.
    if (string.IsNullOrEmpty(typefaceName))
      return null;

    var typeface = typefaceName.Trim().ToUpperInvariant();
    global::FaceSource resolvedTypeface = null;

    if (this.familiesByName.TryGetValue(typeface, out FontSelectionBase systemFontFamily))
    {
      resolvedTypeface = systemFontFamily.GetFaces().FindFace(weightStyleStretch);
    }
    else if (this.nameSetsByName.TryGetValue(typeface, out NamedResourceSet systemFontFamilyItem))
    {
      resolvedTypeface = systemFontFamilyItem[weightStyleStretch.GetSimulation()];
    }
    else
    {
      var stringBuilder = new System.Text.StringBuilder();
      while (true)
      {
        // Each pass moves the last space-separated word, with its space, to the front of the
        // suffix. For "FOO SANS BOLD", the passes try family "FOO SANS" with suffix " BOLD", then
        // "FOO" with " SANS BOLD". Only families are searched here, not name sets, and a name with
        // no match returns null.
        var lastSpaceIndex = typeface.LastIndexOf(' ');
        if (lastSpaceIndex < 0)
          break;

        stringBuilder.Insert(0, typeface.Substring(lastSpaceIndex));
        typeface = typeface.Substring(0, lastSpaceIndex);

        if (this.familiesByName.TryGetValue(typeface, out systemFontFamily))
        {
          // The leading space is cut off before the uppercase suffix is tried as a face name; if
          // no face matches, the weight, style and stretch decide.
          resolvedTypeface = systemFontFamily.GetFaces().FindFace(stringBuilder.ToString(1, stringBuilder.Length - 1));
          if (resolvedTypeface == null)
            resolvedTypeface = systemFontFamily.GetFaces().FindFace(weightStyleStretch);
          break;
        }
      }
    }

    return resolvedTypeface;
  }

  public FaceEnumerator GetFaceEnumerator() => new FaceEnumerator(this);

  /// <summary>
  /// Uses Array.IndexOf over the families array, so this is a linear search.
  /// </summary>
  public bool Contains(FontSelectionBase item) => Array.IndexOf(this.families, item) >= 0;

  /// <exception cref="ArgumentNullException"><paramref name="array" /> is <see langword="null" />.</exception>
  /// <exception cref="ArgumentOutOfRangeException"><paramref name="arrayIndex" /> is less than 0.</exception>
  public void CopyTo(FontSelectionBase[] array, int arrayIndex) => this.families.CopyTo(array, arrayIndex);

  /// <exception cref="ArgumentNullException"><paramref name="fontFileSetFontFamilyName" /> is <see langword="null" />.</exception>
  private void AddFamily(string fontFileSetFontFamilyName, FontSelectionBase systemFontFamily, ref int systemFontFamilyCount)
  {
    // FaceIndex counts registrations negatively during construction, so the first registration of
    // a family, at FaceIndex 0, adds one to the distinct count. Dictionary.Add throws if the name
    // is already taken.
    if (systemFontFamily.FaceIndex == 0)
      systemFontFamilyCount++;

    systemFontFamily.FaceIndex--;
    this.familiesByName.Add(fontFileSetFontFamilyName, systemFontFamily);
  }

  private void AddNameSet(string fontFamilyName, NamedResourceSet systemTypefaceForFamily, ref int systemFontFamilyCount)
  {
    if (systemTypefaceForFamily.ReferenceCount == 0)
      systemFontFamilyCount++;

    systemTypefaceForFamily.ReferenceCount--;
    this.nameSetsByName.Add(fontFamilyName, systemTypefaceForFamily);
  }

  /// <exception cref="ArgumentNullException"><paramref name="fontFileSetFontFamilyName" /> is <see langword="null" />.</exception>
  private void ReplaceFamily(string fontFileSetFontFamilyName, FontSelectionBase newSystemFontFamily, FontSelectionBase oldSystemFontFamily, ref int systemFontFamilyCount)
  {
    // Moves one registration from the old family to the new one and keeps the distinct count
    // right: the new family starts counting if it had no registrations, and the old one stops
    // counting when its last registration is gone.
    if (newSystemFontFamily.FaceIndex == 0)
      systemFontFamilyCount++;

    oldSystemFontFamily.FaceIndex++;
    newSystemFontFamily.FaceIndex--;

    this.familiesByName[fontFileSetFontFamilyName] = newSystemFontFamily;

    if (oldSystemFontFamily.FaceIndex == 0)
      systemFontFamilyCount--;
  }

  /// <summary>
  /// Gives each non-fallback face that has no name set the first set whose key matches one of its
  /// trimmed uppercase Win32 family names.
  /// </summary>
  private static void LinkNameSets(FontSelectionBase[] systemFontFamilyArray, Dictionary<string, NamedResourceSet> systemTypefaceDictionary)
  {
    foreach (var systemFontFamilyItem in systemFontFamilyArray.Where(systemFontFamily => !systemFontFamily.IsFallback()))
    {
      foreach (CacheEntry fileSetResource in systemFontFamilyItem.GetFaces())
      {
        if (fileSetResource.GetNameSet() != null)
          continue;

        var win32FamilyNameResource = fileSetResource.GetNames(FontNameId.Win32FamilyName);
        if (win32FamilyNameResource != null)
        {
          // Ordinal here because the resource use invariant uppercase mapping
          foreach (var win32FamilyName in win32FamilyNameResource)
          {
            var familyName = win32FamilyName.Value.Trim().ToUpperInvariant();
            if (systemTypefaceDictionary.TryGetValue(familyName, out NamedResourceSet systemTypeface))
            {
              fileSetResource.SetNameSet(systemTypeface);
              break; // From foreach (var win32FamilyName in win32FamilyNameResource)
            }
          }
        }
      }
    }
  }

  /// <summary>
  /// Returns a name's own culture; for an invariant name it returns the current culture, or null,
  /// which skips the name, when matchNames already holds an explicit entry for the current culture.
  /// For example, names in invariant and fr-FR under current culture fr-FR give null for the
  /// invariant one.
  /// </summary>
  private static CultureInfo ResolveCulture(KeyValuePair<CultureInfo, string> familyName, IEnumerable<KeyValuePair<CultureInfo, string>> matchNames)
  {
    // The name must already have no surrounding whitespace; debug builds assert this.
    Debug.Assert(familyName.Value.Length == familyName.Value.Trim().Length);

    var cultureInfo = familyName.Key; //key is mapped to null when invariant culture (empty BCP 47)
    if (cultureInfo != null)
      return familyName.Key;

    cultureInfo = CultureInfo.CurrentCulture;

    if (cultureInfo != null && matchNames != null)
    {
      foreach (var item in matchNames)
      {
        if (item.Key != null && item.Key.LCID == cultureInfo.LCID)
        {
          cultureInfo = null;
          break;
        }
      }
    }

    return cultureInfo;
  }

  /// <summary>
  /// Also registers the first 31 characters of every key longer than 31 characters, unless that
  /// prefix is already a key, so names cut to 31 characters still resolve. Long keys are collected
  /// first because the dictionary cannot change while it is being enumerated, and when two long
  /// names share a prefix, the first in enumeration order gets it.
  /// </summary>
  private static void AddTruncatedNames<TFontFamily>(Dictionary<string, TFontFamily> familyDictionary)
  {
    Debug.Assert(familyDictionary.Comparer == StringComparer.Ordinal);

    var dashedFamilyNames = new List<KeyValuePair<string, TFontFamily>>();

    foreach (var familyItem in familyDictionary)
    {
      if (familyItem.Key.Length > 31)
      {
        dashedFamilyNames.Add(familyItem);
      }
    }

    string unitededFamilyName;
    foreach (var familyItem in dashedFamilyNames)
    {
      unitededFamilyName = familyItem.Key.Substring(0, 31);
      if (!familyDictionary.ContainsKey(unitededFamilyName))
      {
        familyDictionary.Add(unitededFamilyName, familyItem.Value);
      }
    }
  }

  /// <summary>
  /// The collection is read-only: Add, Remove and Clear throw NotSupportedException.
  /// </summary>
  bool ICollection<FontSelectionBase>.IsReadOnly => true;

  IEnumerator<FontSelectionBase> IEnumerable<FontSelectionBase>.GetEnumerator() => this.GetFaceEnumerator();

  IEnumerator IEnumerable.GetEnumerator() => this.GetFaceEnumerator();

  void ICollection<FontSelectionBase>.Add(FontSelectionBase item) => throw new NotSupportedException();

  bool ICollection<FontSelectionBase>.Remove(FontSelectionBase item) => throw new NotSupportedException();

  void ICollection<FontSelectionBase>.Clear() => throw new NotSupportedException();
}
