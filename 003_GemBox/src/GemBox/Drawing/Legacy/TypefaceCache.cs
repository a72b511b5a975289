/*
 * Resolves a family name plus italic and bold flags to a glyph run font face, and turns faces and
 * sizes into fonts and glyph runs through the glyph run buffer's cache. TryGetOrAdd tries four
 * sources in order: the fontFaces cache, the family resolved relative to baseUri, the family
 * resolved by name alone, and finally the optional typefaceSelector. fontFaces also records failed
 * keys as null, so each key is resolved only once. Faces and fonts are produced by overwriting
 * shared scratch objects and handing them to the cache, so these objects are rewritten on every
 * call.
 */
using GemBox.Drawing.Text;
using GemBox.Drawing.Text.Characters;
using GemBox.Drawing.Text.Formatting;

namespace GemBox.Drawing.Legacy;

/// <summary>
/// Caches glyph run fonts for resizible text runs by typeface and caches glyph runs.
/// </summary>
internal sealed class TypefaceCache
{
	/// <summary>
	/// Keyed case-insensitively by the full requested name, style words included. It holds the
	/// families that produced a face, so later keys with the same name skip family resolution.
	/// </summary>
	private readonly IDictionary<string, CanonicalFontFamily> canonicalFontFamilies = new Dictionary<string, CanonicalFontFamily>(StringComparer.OrdinalIgnoreCase);

	/// <summary>
	/// A null value records a key that could not be resolved.
	/// </summary>
	private readonly IDictionary<TypefaceKey, GlyphRunFontFace> fontFaces = new Dictionary<TypefaceKey, GlyphRunFontFace>();

	private readonly Uri baseUri;

	private readonly GlyphRunBuffer glyphRunBuffer = new GlyphRunBuffer();

	/// <summary>
	/// Scratch font whose values last only until they are handed to the cache; GetFontFace reuses
	/// its Face and GetFont overwrites the font itself.
	/// </summary>
	private readonly GlyphRunFont mutableGlyphRunFont = new GlyphRunFont();

	private readonly MutableTypeface mutableTypeface = new MutableTypeface();

	private readonly Func<CanonicalTypeface, ITypeface> typefaceCreator;

	private readonly Func<string, bool, bool, int, ITypeface, ITypeface> typefaceSelector;

	public FontFallbackResolver FallbackResolver { get; private set; }

	public TypefaceCache(Uri baseUri, Func<string, IEnumerable<string>> alternativeFontNames = null, Func<CanonicalTypeface, ITypeface> typefaceCreator = null, Func<string, bool, bool, int, ITypeface, ITypeface> typefaceSelector = null)
	{
		this.baseUri = baseUri;
		FallbackResolver = new FontFallbackResolver(this, alternativeFontNames);
		// With no creator, the canonical typeface is used as the ITypeface unchanged.
		this.typefaceCreator = typefaceCreator ?? ((Func<CanonicalTypeface, ITypeface>)((CanonicalTypeface canonicalTypeface) => canonicalTypeface));
		this.typefaceSelector = typefaceSelector;
	}

	public GlyphRunFont GetFont(string familyName, bool italic, bool bold, double size)
	{
		// -1 passes no particular character to the selector.
		if (TryGetOrAdd(TypefaceKey.Create(familyName, italic, bold), -1, out var fontFace))
		{
			return GetFont(fontFace, size);
		}
		throw new InvalidOperationException($"Cannot get a matching glyph typeface for font '{familyName}'.");
	}

	private CanonicalFontFamily GetCanonicalFontFamily(Uri baseUri, string fontName)
	{
		// Style words are stripped before lookup, for example "Arial Bold" becomes "Arial" because
		// Bold is a weight name.
		fontName = TypefaceKey.GetFontFamilyName(fontName);
		// With a base URI, the family is looked up as "./#Name" relative to it; without one, it is
		// looked up by the bare name.
		return mutableTypeface.FontFamily.GetCanonical(FontFamilyIdentifier.Create(baseUri, (baseUri != null) ? ("./#" + fontName) : fontName));
	}

	public bool TryGetOrAdd(TypefaceKey key, int character, out GlyphRunFontFace fontFace)
	{
		if (fontFaces.TryGetValue(key, out fontFace))
		{
			// A cached null is an earlier failure, so false is returned without retrying.
			return fontFace != null;
		}
		bool containsFontFamily = canonicalFontFamilies.TryGetValue(key.FontName, out var value);
		if (!containsFontFamily)
		{
			value = GetCanonicalFontFamily(baseUri, key.FontName);
		}
		// With a base URI, a NullFontFamily result skips this attempt. Without a base URI,
		// whatever family came back is tried.
		if ((baseUri == null || value != CanonicalFonts.NullFontFamily) && TryGetAndAdd(key, character, value, containsFontFamily, out fontFace))
		{
			return true;
		}
		// The second attempt resolves the name without the base URI. containsFontFamily is false,
		// so this family is recorded if it succeeds.
		if (baseUri != null && TryGetAndAdd(key, character, GetCanonicalFontFamily(null, key.FontName), containsFontFamily: false, out fontFace))
		{
			return true;
		}
		// Last resort. Its result is stored even when it is null, so a failed key is not searched
		// again.
		TryGetFontFileSelectorFallbackFont(key, character, out fontFace);
		fontFaces.Add(key, fontFace);
		return fontFace != null;
	}

	public bool TryGetFontFileSelectorFallbackFont(TypefaceKey key, int character, out GlyphRunFontFace fontFace)
	{
		if (typefaceSelector != null)
		{
			// Passing a null typeface tells the selector that no candidate was found.
			ITypeface typeface = typefaceSelector(key.FontName, key.IsItalic, key.IsBold, character, null);
			if (typeface != null)
			{
				fontFace = GetFontFace(typeface.GetCanonical());
				return true;
			}
		}
		fontFace = null;
		return false;
	}

	private bool TryGetAndAdd(TypefaceKey key, int character, CanonicalFontFamily canonicalFontFamily, bool containsFontFamily, out GlyphRunFontFace fontFace)
	{
		if (mutableTypeface.TryGetCanonical(canonicalFontFamily, key.CreateTypefaceAxes(canonicalFontFamily), out var canonicalTypeface))
		{
			CanonicalGlyphTypeface canonicalGlyphTypeface = canonicalTypeface as CanonicalGlyphTypeface;
			if (canonicalGlyphTypeface != null)
			{
				// A bold request that would only be simulated counts as a miss for non-symbol
				// fonts, so the later steps in TryGetOrAdd still run. The italic check below works
				// the same way; symbol fonts accept simulation.
				if (key.IsBold && canonicalTypeface.IsBoldSimulated && !canonicalGlyphTypeface.Symbol)
				{
					fontFace = null;
					return false;
				}
				if (key.IsItalic && canonicalTypeface.IsObliqueSimulated && !canonicalGlyphTypeface.Symbol)
				{
					fontFace = null;
					return false;
				}
				// The family is recorded only on success, and ContainsKey guards it because
				// Dictionary.Add throws on a duplicate key.
				if (!containsFontFamily && !canonicalFontFamilies.ContainsKey(key.FontName))
				{
					canonicalFontFamilies.Add(key.FontName, canonicalFontFamily);
				}
				ITypeface typeface = typefaceCreator(canonicalGlyphTypeface);
				if (typefaceSelector != null)
				{
					// The selector receives the created candidate, and whatever it returns is
					// used.
					typeface = typefaceSelector(key.FontName, key.IsItalic, key.IsBold, character, typeface);
				}
				// Add is safe here because TryGetOrAdd reaches this only after a cache miss, and a
				// failed attempt adds nothing.
				fontFaces.Add(key, fontFace = GetFontFace(typeface.GetCanonical()));
				return true;
			}
		}
		fontFace = null;
		return false;
	}

	private GlyphRunFontFace GetFontFace(CanonicalTypeface canonicalTypeface)
	{
		// For a composite typeface, the typeface with the same axes from its first family is used.
		// The 'as' cast yields null for any non-glyph typeface.
		CanonicalGlyphTypeface canonicalGlyphTypeface = (canonicalTypeface.IsComposite ? ((CanonicalCompositeFontFamily)canonicalTypeface.FontFamily).FirstFontFamily.Typefaces[canonicalTypeface.Axes] : canonicalTypeface) as CanonicalGlyphTypeface;
		// A device font name means the typeface is treated as composite and carried along as the
		// device font.
		CanonicalCompositeTypeface canonicalDeviceFont = ((canonicalTypeface.DeviceFontName != null) ? ((CanonicalCompositeTypeface)canonicalTypeface) : null);
		GlyphRunFontFace temporaryFontFace = mutableGlyphRunFont.Face;
		temporaryFontFace.Set(canonicalGlyphTypeface, canonicalDeviceFont, canonicalDeviceFont?.DeviceFontName);
		// The scratch face is passed to the cache, and the cache's return value is what callers
		// keep, so the next call may overwrite the scratch face.
		return glyphRunBuffer.cache.Cache(temporaryFontFace);
	}

	/// <summary>
	/// Gets a cached immutable glyph run font by the specified typeface and size.
	/// </summary>
	internal GlyphRunFont GetFont(GlyphRunFontFace face, double size)
	{
		// Same scratch pattern as GetFontFace: the shared font is overwritten and then handed to
		// the cache.
		mutableGlyphRunFont.Set(face.Typeface, face.DeviceFont, face.DeviceFontName, size);
		return glyphRunBuffer.cache.Cache(mutableGlyphRunFont);
	}

	/// <summary>
	/// Gets a cached immutable glyph run by the specified text, font, color, flow direction and language.
	/// </summary>
	internal GlyphRun CreateTemporaryGlyphRun(string text, GlyphRunFont font, Color color, FlowDirection flowDirection, Language language)
	{
		return glyphRunBuffer.ToTemporaryGlyphRun(text, font, color, flowDirection, language);
	}
}
