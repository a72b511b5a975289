/*
 * Lazily fetches a font face's localized name tables and caches each one, so the font face is
 * asked for each table at most once per instance. Each list property passes its field by ref to
 * LoadNames with a table id, and the field's CachedValue records that loading happened even when
 * the result is null. GetCulture picks a culture from the Win32 family list and stores the
 * matching Win32 family name in the same step. The single-name getters then search their list for
 * an entry with that culture's LCID. ResolveNames chooses which pair of lists to report and flags
 * when that choice fell back or failed.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;

#pragma warning disable 282

internal sealed class LocalizedFontNames
{
	#region Fields

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly FontFaceBase fontFace;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private LocalizedFontNames.CachedValue<System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.Globalization.CultureInfo, string>>> win32FamilyNames;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private LocalizedFontNames.CachedValue<System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.Globalization.CultureInfo, string>>> win32FaceNames;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private LocalizedFontNames.CachedValue<System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.Globalization.CultureInfo, string>>> familyNames;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private LocalizedFontNames.CachedValue<System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.Globalization.CultureInfo, string>>> faceNames;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private LocalizedFontNames.CachedValue<System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.Globalization.CultureInfo, string>>> wwsFamilyNames;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private LocalizedFontNames.CachedValue<System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.Globalization.CultureInfo, string>>> wwsFaceNames;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private LocalizedFontNames.CachedValue<CultureInfo> culture;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private LocalizedFontNames.CachedValue<string> win32FamilyName;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private LocalizedFontNames.CachedValue<string> win32FaceName;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private LocalizedFontNames.CachedValue<string> familyName;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private LocalizedFontNames.CachedValue<string> faceName;

	#endregion

	internal LocalizedFontNames(FontFaceBase gg)
	{
		this.fontFace = gg;
	}

	#region All fonts

	public IEnumerable<KeyValuePair<CultureInfo, string>> Win32FamilyNames
	{
		get
		{
			// A cached null (missing table, or no non-empty names) is returned as is, without
			// another call to the font face; the five properties below follow the same pattern.
			if (!win32FamilyNames.hasValue)
				LoadNames(ref win32FamilyNames, FontNameId.Win32FamilyName);
			return win32FamilyNames.value;
		}
	}

	public IEnumerable<KeyValuePair<CultureInfo, string>> Win32FaceNames
	{
		get
		{
			if (!win32FaceNames.hasValue)
				LoadNames(ref win32FaceNames, FontNameId.Win32FaceName);
			return win32FaceNames.value;
		}
	}

	public IEnumerable<KeyValuePair<CultureInfo, string>> FamilyNames
	{
		get
		{
			if (!familyNames.hasValue)
				LoadNames(ref familyNames, FontNameId.FamilyName);
			return familyNames.value;
		}
	}

	public IEnumerable<KeyValuePair<CultureInfo, string>> FaceNames
	{
		get
		{
			if (!faceNames.hasValue)
				LoadNames(ref faceNames, FontNameId.FaceName);
			return faceNames.value;
		}
	}

	public IEnumerable<KeyValuePair<CultureInfo, string>> WwsFamilyNames
	{
		get
		{
			if (!wwsFamilyNames.hasValue)
				LoadNames(ref wwsFamilyNames, FontNameId.WWSFamilyName);
			return wwsFamilyNames.value;
		}
	}

	public IEnumerable<KeyValuePair<CultureInfo, string>> WwsFaceNames
	{
		get
		{
			if (!wwsFaceNames.hasValue)
				LoadNames(ref wwsFaceNames, FontNameId.WWSFaceName);
			return wwsFaceNames.value;
		}
	}

	#endregion

	public CultureInfo GetCulture()
	{
		if (!culture.hasValue)
		{
			// A null Key in the pair from CultureHelper.khm caches both culture and
			// win32FamilyName as null, so later calls do not retry.
			var culturedName = CultureHelper.khm(Win32FamilyNames);
			if (culturedName.Key != null)
			{
				culture = new LocalizedFontNames.CachedValue<CultureInfo>(culturedName.Key);
				win32FamilyName = new LocalizedFontNames.CachedValue<string>(culturedName.Value);
			}
			else
			{
				culture = new LocalizedFontNames.CachedValue<CultureInfo>(null);
				win32FamilyName = new LocalizedFontNames.CachedValue<string>(null);
			}
		}

		return culture.value;
	}

	public string GetWin32FamilyName()
	{
		// If GetCulture has already run, the name it cached is returned directly; otherwise
		// LoadName calls GetCulture, which writes this field, and then LoadName replaces it with
		// the first LCID match in Win32FamilyNames.
		if (!win32FamilyName.hasValue)
			LoadName(ref win32FamilyName, Win32FamilyNames);

		return win32FamilyName.value;
	}

	public string GetWin32FaceName()
	{
		if (!win32FaceName.hasValue)
			LoadName(ref win32FaceName, Win32FaceNames);

		return win32FaceName.value;
	}

	public string GetFamilyName()
	{
		if (!familyName.hasValue)
			LoadName(ref familyName, FamilyNames);

		return familyName.value;
	}

	public string GetFaceName()
	{
		if (!faceName.hasValue)
			LoadName(ref faceName, FaceNames);

		return faceName.value;
	}

	public void ResolveNames(bool useTypographicNames, out IEnumerable<KeyValuePair<CultureInfo, string>> familyNames, out IEnumerable<KeyValuePair<CultureInfo, string>> faceNames, out bool hasSystemFont, out bool hasPublicFont)
	{
		// Typographic mode falls back per list with ??, so family names can come from the
		// typographic table while face names come from the Win32 one; hasSystemFont is always true
		// here.
		if (useTypographicNames)
		{
			familyNames = this.FamilyNames ?? this.Win32FamilyNames;
			faceNames = this.FaceNames ?? this.Win32FaceNames;
			hasSystemFont = true;
		}
		else
		{
			familyNames = this.WwsFamilyNames;
			faceNames = this.WwsFaceNames;
			// WWS lists are used only as a pair; if either is missing, both are replaced by the
			// typographic-or-Win32 fallback, and hasSystemFont is true only when no culture could
			// be chosen.
			if (familyNames != null && faceNames != null)
				hasSystemFont = true;
			else
			{
				familyNames = this.FamilyNames ?? this.Win32FamilyNames;
				faceNames = this.FaceNames ?? this.Win32FaceNames;
				hasSystemFont = GetCulture() == null;
			}
		}

		// True when either final list is null, for example when a face has neither a typographic
		// nor a Win32 face-name table.
		hasPublicFont = familyNames == null || faceNames == null;
	}

	private void LoadNames(ref LocalizedFontNames.CachedValue<IEnumerable<KeyValuePair<CultureInfo, string>>> store, FontNameId fontType)
	{
		var properties = this.fontFace.GetLocalizedNames(fontType);
		if (properties == null)
		{
			// If one table is unavailable, only that table is cached as null.
			store = new LocalizedFontNames.CachedValue<IEnumerable<KeyValuePair<CultureInfo, string>>>(null);
			return;
		}

		// The scan stops as soon as both an empty and a non-empty value have been seen; for
		// example, {en: "A", fr: ""} sets both flags after two entries.
		bool hasLocalizedName = false, hasApiName = false;

		using (var enumerator = properties.GetEnumerator())
			while (enumerator.MoveNext() && !(hasLocalizedName && hasApiName))
			{
				if (string.IsNullOrEmpty(enumerator.Current.Value))
					hasApiName = true;
				else
					hasLocalizedName = true;
			}

		// There are three outcomes. If no value is non-empty, which includes an empty table, the
		// result is null. If every value is non-empty, the source sequence itself is stored. If
		// the values are mixed, a deferred LINQ filter is stored; it drops null or empty values
		// and re-enumerates the source each time it is read.
		store = new LocalizedFontNames.CachedValue<IEnumerable<KeyValuePair<CultureInfo, string>>>(
			!hasLocalizedName
				? null
				: !hasApiName
					? properties
					: from pair in properties where !string.IsNullOrEmpty(pair.Value) select pair
		);
	}

	private void LoadName(ref LocalizedFontNames.CachedValue<string> store, IEnumerable<KeyValuePair<CultureInfo, string>> cultureNames)
	{
		// The result is null when the list is null, when no culture was chosen, or when no entry
		// has a non-null culture with the same LCID, and that null is still cached. The first
		// match in enumeration order wins, so a later duplicate LCID is ignored.
		string resultName = null;
		if (cultureNames != null)
		{
			var culture = this.GetCulture();
			if (culture != null)
			{
				var lcid = culture.LCID;
				foreach (var cultureName in cultureNames)
				{
					if (cultureName.Key != null && cultureName.Key.LCID == lcid)
					{
						resultName = cultureName.Value;
						break;
					}
				}
			}
		}

		store = new LocalizedFontNames.CachedValue<string>(resultName);
	}

	private void Reset()
	{
		// Each field becomes a CachedValue with hasValue set and a null value, so after Reset
		// every getter returns null without asking the font face again.
		win32FamilyNames = new LocalizedFontNames.CachedValue<IEnumerable<KeyValuePair<CultureInfo, string>>>(null);
		win32FaceNames = new LocalizedFontNames.CachedValue<IEnumerable<KeyValuePair<CultureInfo, string>>>(null);
		familyNames = new LocalizedFontNames.CachedValue<IEnumerable<KeyValuePair<CultureInfo, string>>>(null);
		faceNames = new LocalizedFontNames.CachedValue<IEnumerable<KeyValuePair<CultureInfo, string>>>(null);
		wwsFamilyNames = new LocalizedFontNames.CachedValue<IEnumerable<KeyValuePair<CultureInfo, string>>>(null);
		wwsFaceNames = new LocalizedFontNames.CachedValue<IEnumerable<KeyValuePair<CultureInfo, string>>>(null);
		culture = new LocalizedFontNames.CachedValue<CultureInfo>(null);
		win32FamilyName = new LocalizedFontNames.CachedValue<string>(null);
		win32FaceName = new LocalizedFontNames.CachedValue<string>(null);
		familyName = new LocalizedFontNames.CachedValue<string>(null);
		faceName = new LocalizedFontNames.CachedValue<string>(null);
	}

	/// <summary>
	/// Pairs a value with a loaded flag. default(CachedValue&lt;T&gt;) has hasValue false and means
	/// not yet loaded, while the constructor always sets hasValue, so a stored null counts as a
	/// cached result.
	/// </summary>
	private readonly struct CachedValue<T>
	{
		#region Fields

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal readonly bool hasValue;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal readonly T value;

		#endregion

		internal CachedValue(T instance)
		{
			this.hasValue = true;
			this.value = instance;
		}
	}
}

#pragma warning restore 282
