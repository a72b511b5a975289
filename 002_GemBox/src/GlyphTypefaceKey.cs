/*
 * Serves as a URI-valued key for a font face that pairs a font file reference with an embedded
 * source and holds WPF typeface objects for it. Equality comes from the font file instance and the
 * source, while hashing uses the resolved URI. After SetGlyphTypeface stores a GlyphTypeface,
 * GetTypeface builds a matching Typeface once, using reflection into non-public WPF members to
 * write internal family and face objects built around that GlyphTypeface into it.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using SystemWindowsMediaTypeface = System.Windows.Media.Typeface;
using SystemWindowsMediaGlyphTypeface = System.Windows.Media.GlyphTypeface;
using SystemWindowsMediaFontFamily = System.Windows.Media.FontFamily;

internal sealed class GlyphTypefaceKey : Uri, IEquatable<GlyphTypefaceKey>
{
	/// <summary>
	/// The URI is resolved from the glyph's base URI and the source path; Uri hashing and the
	/// fallback equality rest on it.
	/// </summary>
	internal GlyphTypefaceKey(FontFileRef2 glyph, EmbeddedUri typeface) : base(PackUriHelpers.ResolveUriString(glyph.GetBaseUri(), typeface.GetSourcePath(), default))
	{
		fontFile = glyph;
		source = typeface;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly FontFileRef2 fontFile;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly EmbeddedUri source;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool? cachedState;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private SystemWindowsMediaTypeface typeface;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private SystemWindowsMediaGlyphTypeface glyphTypeface;

	internal SystemWindowsMediaGlyphTypeface GetGlyphTypeface()
	{
		return glyphTypeface;
	}

	private void StoreGlyphTypeface(SystemWindowsMediaGlyphTypeface typeface)
	{
		glyphTypeface = typeface;
	}

	public static char GetCharacter(int index)
	{
		return CharTable.Characters[index];
	}

	/// <summary>
	/// Uses the plain accessor unless the font file is transformed or the source is cached with a
	/// transformed accessor whose tables include Kern; e.g. untransformed, cached and no Kern gives
	/// the plain one.
	/// </summary>
	internal EmbeddedUri.ResourceAccessor SelectMetrics()
	{
		return (!fontFile.IsTransformed() && (!source.GetIsCached() || ((source.GetTransformedAccessor().GetTableKinds() & FontTableKind.Kern) == 0))) ? source.GetAccessor() : source.GetTransformedAccessor();
	}

	internal SystemWindowsMediaTypeface GetTypeface()
	{
		// Requires SetGlyphTypeface first, since CreateTypeface reads FontUri from the stored
		// value; once built, the Typeface is kept even if another GlyphTypeface is stored later.
		return typeface ??= TypefaceFactory.CreateTypeface(GetGlyphTypeface());
	}

	internal CacheEntry GetSimulatedStyle()
	{
		// Picks the entry for the stored GlyphTypeface's StyleSimulations from whichever accessor
		// SelectMetrics chooses.
		return SelectMetrics().GetEntry(GetGlyphTypeface().StyleSimulations);
	}

	internal void SetGlyphTypeface(SystemWindowsMediaGlyphTypeface glyphTypeface)
	{
		StoreGlyphTypeface(glyphTypeface);
	}

	public override int GetHashCode()
	{
		return base.GetHashCode();
	}

	/// <summary>
	/// Two keys match only when they share the same font file instance and equal sources; any other
	/// object falls back to plain Uri equality.
	/// </summary>
	public override bool Equals(object other)
		=> (other is not GlyphTypefaceKey glyphCacheKey) ? base.Equals(other) : ReferenceEquals(fontFile, glyphCacheKey.fontFile) && source.Equals(glyphCacheKey.source);

	public bool Equals(GlyphTypefaceKey glyphCacheKey)
		=> glyphCacheKey is not null && ReferenceEquals(fontFile, glyphCacheKey.fontFile) && source.Equals(glyphCacheKey.source);

	private static class TypefaceFactory
	{
		/// <summary>
		/// The reflection handles are resolved once, on first use of TypefaceFactory; Single throws
		/// unless exactly one member matches, which surfaces as a type initialization failure.
		/// </summary>
		private static readonly MethodInfo fontSourceMethod = typeof(SystemWindowsMediaFontFamily).Assembly.GetType(ResourceStrings.ResolveString(1898194340)).GetMethod(ResourceStrings.ResolveString(1898194430), BindingFlags.NonPublic | BindingFlags.Static);
		private static readonly PropertyInfo indexerProperty = fontSourceMethod.ReturnType.GetProperties(BindingFlags.NonPublic | BindingFlags.Instance).Single(a => (a.Name == ResourceStrings.ResolveString(1898194353)) && (a.GetIndexParameters()[0].ParameterType == typeof(uint)));
		private static readonly ConstructorInfo fontFamilyInternalConstructor = typeof(SystemWindowsMediaFontFamily).Assembly.GetType(ResourceStrings.ResolveString(1898175006)).GetConstructors(BindingFlags.NonPublic | BindingFlags.Instance).Single();
		private static readonly ConstructorInfo typefaceIdConstructor = typeof(SystemWindowsMediaFontFamily).Assembly.GetType(ResourceStrings.ResolveString(1898175020)).GetConstructors(BindingFlags.NonPublic | BindingFlags.Instance).Single();
		private static readonly FieldInfo typefaceField = typeof(SystemWindowsMediaTypeface).GetField(ResourceStrings.ResolveString(1898175047), BindingFlags.NonPublic | BindingFlags.Instance);
		private static readonly FieldInfo fontFamilyField = typeof(SystemWindowsMediaFontFamily).GetField(ResourceStrings.ResolveString(1898175085), BindingFlags.NonPublic | BindingFlags.Instance);

		public static SystemWindowsMediaTypeface CreateTypeface(SystemWindowsMediaGlyphTypeface glyphTypeface)
		{
			// FirstOrDefault on an empty FamilyNames map yields a default pair whose Value is
			// null, so the fixed fallback name is used.
			var fontFamily = new SystemWindowsMediaFontFamily(glyphTypeface.FontUri, glyphTypeface.FamilyNames.FirstOrDefault().Value ?? ResourceStrings.ResolveString(1898200786));
			var typeface = new SystemWindowsMediaTypeface(fontFamily, glyphTypeface.Style, glyphTypeface.Weight, glyphTypeface.Stretch);

			// The non-public static method gets the font URI, its uint indexer is read at 0 and
			// wrapped in an internal family object, and that object plus the GlyphTypeface feed
			// the internal face constructor with false as the last argument.
			var fontUri = fontSourceMethod.Invoke(default, [glyphTypeface.FontUri]);
			var fontFamilyInternal = fontFamilyInternalConstructor.Invoke([indexerProperty.GetValue(fontUri, [(uint)0])]);
			var faceTypefaceId = typefaceIdConstructor.Invoke([typeface.Style, typeface.Weight, typeface.Stretch, fontFamilyInternal, glyphTypeface, false]);
			// Both internal objects are written into private fields of the new Typeface and
			// FontFamily, so the returned Typeface carries them.
			typefaceField.SetValue(typeface, faceTypefaceId);
			fontFamilyField.SetValue(fontFamily, fontFamilyInternal);

			return typeface;
		}
	}
}
