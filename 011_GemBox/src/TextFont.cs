/// <summary>
/// Pairs a registry face, a size and a requested style, and loads the actual font on first use. The
/// font and its family name both sit behind Lazy values, so the face is searched once, and the name
/// comes from whichever font was found. Shaping and kerning go to the loaded font and are scaled by
/// the size. If no font loads, those calls throw FontFormatException, while the family name falls
/// back to an empty string.
/// </summary>
internal sealed class TextFont {
	private readonly global::System.Lazy<Element7> _font;
	private readonly global::System.Lazy<string> _familyName;
	private readonly RegistryEntry _face;
	private readonly float _size;
	private readonly RegistryKey2 _style;
	private readonly bool _isFallback;
	private readonly bool _isSynthetic;
	
	public TextFont(RegistryEntry face, float size) : this(face, size, RegistryKey2.Regular) {
	}
	
	public TextFont(RegistryEntry face, float size, RegistryKey2 style) : this(face, size, style, false, false) {
	}
	
	/// <summary>
	/// Only this constructor can set the fallback and synthetic flags; the public constructors pass
	/// false for both. A default face is rejected at once.
	/// </summary>
	internal TextFont(RegistryEntry face, float size, RegistryKey2 style, bool isFallback, bool isSynthetic) {
		if (face == default(RegistryEntry)) {
			throw new global::System.ArgumentException(StringTable.GetString(-1060724176), StringTable.GetString(-1060724109));
		}
		
		this._face = face;
		this._style = style;
		this._isFallback = isFallback;
		this._isSynthetic = isSynthetic;
		this._size = size;
		// With the default Lazy mode each loader runs at most once, even under concurrent first
		// access. The family-name loader reads _font, so it can trigger the font load itself.
		this._font = new global::System.Lazy<Element7>(this.LoadFont);
		this._familyName = new global::System.Lazy<string>(this.LoadFamilyName);
	}
	
	/// <summary>
	/// Keeps the face and style of the source font, but its fallback and synthetic flags reset to
	/// false.
	/// </summary>
	public TextFont(TextFont font, float size) : this(font.GetFace(), size, font.GetStyle()) {
	}
	
	public RegistryEntry GetFace() {
		return this._face;
	}
	
	public string GetFamilyName() {
		return this._familyName.Value;
	}
	
	public float GetSize() {
		return this._size;
	}
	
	/// <summary>
	/// LoadFont can return null. Lazy caches that null, so every call throws again.
	/// </summary>
	public Element7 GetFont() {
		return this._font.Value ?? throw new FontFormatException(StringTable.GetString(-1060723796));
	}
	
	/// <summary>
	/// Reads the style of the font actually loaded, which after fallback can differ from the
	/// requested style.
	/// </summary>
	public bool IsBold() {
		return (this.GetFont().GetDescription().GetStyle() & RegistryKey2.Bold) == RegistryKey2.Bold;
	}
	
	public bool IsItalic() {
		return (this.GetFont().GetDescription().GetStyle() & RegistryKey2.Italic) == RegistryKey2.Italic;
	}
	
	internal RegistryKey2 GetStyle() {
		return this._style;
	}
	
	internal bool IsFallback() {
		return this._isFallback;
	}
	
	internal bool IsSynthetic() {
		return this._isSynthetic;
	}
	
	public bool TryGetName([global::System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out string name) {
		StringSource source = this.GetFont() as StringSource;
		if (source != null) {
			name = source.GetText();
			return true;
		}
		
		name = null;
		return false;
	}
	
	public bool TryShape(GlyphId glyph, [global::System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out global::System.Collections.Generic.IReadOnlyList<ScaledShading> glyphs) {
		return this.TryShape(glyph, ShapingFeatures.None, ShapingFlags.None, out glyphs);
	}
	
	public bool TryShape(GlyphId glyph, ShapingFlags flags, [global::System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out global::System.Collections.Generic.IReadOnlyList<ScaledShading> glyphs) {
		return this.TryShape(glyph, ShapingFeatures.None, flags, out glyphs);
	}
	
	public bool TryShape(GlyphId glyph, ShapingFeatures features, ShapingFlags flags, [global::System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out global::System.Collections.Generic.IReadOnlyList<ScaledShading> glyphs) {
		return this.TryShape(glyph, features, TextDecoration.None, TextFlowDirection.HorizontalTopBottom, flags, out glyphs);
	}
	
	public bool TryShape(GlyphId glyph, ShapingFeatures features, TextFlowDirection direction, ShapingFlags flags, [global::System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out global::System.Collections.Generic.IReadOnlyList<ScaledShading> glyphs) {
		return this.TryShape(glyph, features, TextDecoration.None, direction, flags, out glyphs);
	}
	
	/// <summary>
	/// Builds a one-character parse context (start 0, length 1) for this font. Each shaped glyph is
	/// resolved against it and then scaled by the size.
	/// </summary>
	public bool TryShape(GlyphId glyph, ShapingFeatures features, TextDecoration decoration, TextFlowDirection direction, ShapingFlags flags, [global::System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out global::System.Collections.Generic.IReadOnlyList<ScaledShading> glyphs) {
		ParseSource context = new ParseSource();
		context.SetStart(0);
		context.SetLength(1);
		context.SetFont(this);
		context.SetFeatures(features);
		context.SetDecoration(decoration);
		global::System.Collections.Generic.IReadOnlyList<ShapedGlyph> shaped;
		if (this.GetFont().TryShape(glyph, features, decoration, direction, flags, out shaped)) {
			global::System.Collections.Generic.List<ScaledShading> result = new global::System.Collections.Generic.List<ScaledShading>();
			foreach (ShapedGlyph shapedGlyph in shaped) {
				result.Add(new ScaledShading(shapedGlyph.Resolve(context), this.GetSize()));
			}
			
			glyphs = result;
			return true;
		}
		
		glyphs = null;
		return false;
	}
	
	public bool TryGetKerning(ScaledShading first, ScaledShading second, float scale, out global::System.Numerics.Vector2 kerning) {
		if (this.GetFont().TryGetKerning(first.GetBrush().GetGlyphId(), second.GetBrush().GetGlyphId(), out kerning)) {
			// Converts kerning from font units using size times scale over the second glyph's
			// units per em. For example, -100 at size 12, scale 1 and 1000 units per em becomes
			// -1.2.
			global::System.Numerics.Vector2 factor = new global::System.Numerics.Vector2(this.GetSize() * scale) / second.GetBrush().GetUnitsPerEm();
			kerning = kerning * factor;
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// The null-conditional makes a missing font yield an empty name instead of the exception
	/// GetFont raises.
	/// </summary>
	private string LoadFamilyName() {
		return this._font.Value?.GetDescription().GetFamilyName(this.GetFace().GetLanguage()) ?? string.Empty;
	}
	
	/// <summary>
	/// Fallback order is the exact requested style, then Italic if italic was asked for, then Bold
	/// if bold was asked for, then Regular if the face has it, otherwise the first style the face
	/// lists. For a bold italic request with no bold italic font, Italic wins over Bold.
	/// </summary>
	private Element7 LoadFont() {
		Element7 font;
		if (this.GetFace().TryGetFont(this.GetStyle(), out font)) {
			return font;
		}
		
		if ((this.GetStyle() & RegistryKey2.Italic) == RegistryKey2.Italic) {
			if (this.GetFace().TryGetFont(RegistryKey2.Italic, out font)) {
				return font;
			}
		}
		
		if ((this.GetStyle() & RegistryKey2.Bold) == RegistryKey2.Bold) {
			if (this.GetFace().TryGetFont(RegistryKey2.Bold, out font)) {
				return font;
			}
		}
		
		global::System.Collections.Generic.IEnumerable<RegistryKey2> styles = this.GetFace().GetStyles();
		RegistryKey2 style = global::System.Linq.Enumerable.Contains(styles, RegistryKey2.Regular) ? RegistryKey2.Regular : global::System.Linq.Enumerable.First(styles);
		// The result of this last lookup is not checked, so font may come back null. First throws
		// InvalidOperationException if the face lists no styles.
		this.GetFace().TryGetFont(style, out font);
		return font;
	}
	
}
