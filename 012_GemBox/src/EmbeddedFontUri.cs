/*
 * Identifies one font entry inside a TemporaryFontPackage as a Uri, built from the package URI
 * plus the entry's fragment, and carries that font's typeface data. A GlyphTypeface must be given
 * through AssignGlyphTypeface before GetTypeface or GetFontProfile are called, because both
 * dereference it without a null check. GetTypeface builds its Typeface once through the nested
 * factory and caches it. Two instances are equal when they share the same package object and have
 * equal entries.
 */
using System;
using System.Buffers.Binary;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Windows.Media;

internal sealed class EmbeddedFontUri : Uri, IEquatable<EmbeddedFontUri>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly TemporaryFontPackage __zip;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly FontCacheEntry __entryRef;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool? __cachedFlag;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Typeface? __typeface;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private GlyphTypeface? __glyphTypeface;

	internal EmbeddedFontUri(TemporaryFontPackage zip, FontCacheEntry entryRef) :
		base(UriHelper.CombineUriString(zip.GetUri(), entryRef.GetFragment(), null))
	{
		this.__zip = zip;
		__entryRef = entryRef;
	}

	internal GlyphTypeface? GetGlyphTypeface() => __glyphTypeface;

	private void SetGlyphTypeface(GlyphTypeface? glyphTypeface) => __glyphTypeface = glyphTypeface;

	public static char LookupChar(int index) => FontTables.CharacterTable[index];

	/// <summary>
	/// Falls back to default metrics only for a package that is not writable and whose entry either
	/// has no embedded data or has embedded metrics lacking the Kern table flag. Every other case,
	/// including any writable package, returns the embedded metrics.
	/// </summary>
	internal FontCacheEntry.FontMetrics GetFontMetrics()
	{
		if (__zip.IsWritable() == false)
		{
			if (__entryRef.HasEmbeddedData() == false || (__entryRef.GetEmbeddedMetrics().GetTables() & FontTableKind.Kern) == 0)
			{
				return __entryRef.GetDefaultMetrics();
			}
		}

		return __entryRef.GetEmbeddedMetrics();
	}

	internal Typeface GetTypeface() =>
		__typeface ??= TypefaceFactory.CreateTypeface(GetGlyphTypeface()!);

	internal CachedTypeface GetFontProfile() =>
		GetFontMetrics().GetCachedTypeface(GetGlyphTypeface()!.StyleSimulations);

	internal void AssignGlyphTypeface(GlyphTypeface glyphTypeface) => SetGlyphTypeface(glyphTypeface);

	/// <summary>
	/// The hash comes from the base Uri, while Equals compares the package by reference and the
	/// entry by value.
	/// </summary>
	public override int GetHashCode() => base.GetHashCode();

	public override bool Equals(object? obj)
	{
		if (obj is not EmbeddedFontUri other)
		{
			// Objects that are not EmbeddedFontUri, including plain Uri objects, fall back to Uri
			// equality.
			return base.Equals(obj);
		}

		return ReferenceEquals(__zip, other.__zip) && __entryRef.Equals(other.__entryRef);
	}

	public bool Equals(EmbeddedFontUri? other) =>
		other != null && ReferenceEquals(__zip, other.__zip) && __entryRef.Equals(other.__entryRef);

	/// <summary>
	/// Builds a Typeface whose family state is filled in through reflection over non-public WPF
	/// members.
	/// </summary>
	private static class TypefaceFactory
	{
		private static readonly MethodInfo _FontFamilyCtorXpsGlobal;

		private static readonly PropertyInfo _FontFamilyXpsValue;

		private static readonly ConstructorInfo _XpsFontFamilyCtorEmpty;
		private static readonly ConstructorInfo _XpsFontFamilyCtorHeavy;
		private static readonly FieldInfo _TypefaceFamily;

		private static readonly FieldInfo _FontFamilyXps;

		/// <summary>
		/// Looks up the non-public members once. Each Single call throws unless exactly one member
		/// matches, which makes this type's initialization fail.
		/// </summary>
		static TypefaceFactory()
		{
			_FontFamilyCtorXpsGlobal = typeof(FontFamily).Assembly
				.GetType("System.Windows.Media.MS.Win32.XpsFontFamilyIndexReader")
				.GetMethod("CreateFamilyFromIndex", BindingFlags.NonPublic | BindingFlags.Static);

			_FontFamilyXpsValue = _FontFamilyCtorXpsGlobal.ReturnType.GetProperties(BindingFlags.NonPublic | BindingFlags.Instance)
				.Single(static a => a.Name == "FamilyName" && a.GetIndexParameters()[0].ParameterType == typeof(uint));

			_XpsFontFamilyCtorEmpty = typeof(FontFamily).Assembly.GetType("System.Windows.Media.OpenTypeFontFamily")
				.GetConstructors(BindingFlags.NonPublic | BindingFlags.Instance).Single();

			_XpsFontFamilyCtorHeavy = typeof(FontFamily).Assembly.GetType("System.Windows.Media.XpsOpenTypeFontFamily")
				.GetConstructors(BindingFlags.NonPublic | BindingFlags.Instance).Single();

			_TypefaceFamily = typeof(Typeface).GetField("_fontFamily", BindingFlags.NonPublic | BindingFlags.Instance);

			_FontFamilyXps = typeof(FontFamily).GetField("_xpsFontFamily", BindingFlags.NonPublic | BindingFlags.Instance);
		}

		public static Typeface CreateTypeface(GlyphTypeface typeface)
		{
			// The first entry of FamilyNames supplies the family name; when the dictionary is
			// empty, the default pair has a null Value, so "Unknown" is used.
			var familyName = new FontFamily(typeface.FontUri, (typeface.FamilyNames.FirstOrDefault().Value ?? "Unknown"));

			var typefaceNewBase = new Typeface(familyName, typeface.Style, typeface.Weight, typeface.Stretch);

			// Reads FamilyName at index 0 from the family object created for the font URI and
			// wraps it in an OpenTypeFontFamily. It then builds an XpsOpenTypeFontFamily from the
			// typeface's style, weight and stretch, that family and the glyph typeface.
			var familyParam = _FontFamilyCtorXpsGlobal.Invoke(null, [typeface.FontUri]);
			var xpsFamily = _XpsFontFamilyCtorEmpty.Invoke([_FontFamilyXpsValue.GetValue(familyParam, [(uint) 0u])]);

			var typefaceNew = _XpsFontFamilyCtorHeavy.Invoke([
				typefaceNewBase.Style, typefaceNewBase.Weight, typefaceNewBase.Stretch, xpsFamily, typeface, false
			]);

			// The XpsOpenTypeFontFamily goes into the Typeface's _fontFamily field and the
			// OpenTypeFontFamily into the FontFamily's _xpsFontFamily field, so both returned
			// public objects carry the reflected state.
			_TypefaceFamily.SetValue(typefaceNewBase, typefaceNew);
			_FontFamilyXps.SetValue(familyName, xpsFamily);

			return typefaceNewBase;
		}
	}
}
