/*
 * Pairs a font file (dxt) with a size and a requested style, and lazily resolves the
 * ShapingContext behind them. The face is found once, on first use, by trying the exact style,
 * then Italic alone, then Bold alone, then Regular or else the first style the file lists. The
 * family name is read from that face. Shaping, kerning and the bold and italic queries all go
 * through GetFace, which throws FontFormatException when no face was resolved.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System;
using System.Linq;
using System.Numerics;

internal sealed class FontVariant
{
	private readonly Lazy<ShapingContext> face;
	private readonly Lazy<string> familyName;
	private readonly dxt fontFile;
	private readonly float size;
	private readonly FontStyle3 style;
	private readonly bool isSynthetic;
	private readonly bool isFallback;

	public FontVariant(dxt fontFile, float size) : this(fontFile, size, FontStyle3.Regular) { }
	public FontVariant(dxt fontFile, float size, FontStyle3 style) : this(fontFile, size, style, false, false) { }

	internal FontVariant(dxt fontFile, float size, FontStyle3 style, bool isSynthetic, bool isFallback)
	{
		// A default dxt is rejected up front, because every lazy lookup below reads from it.
		if (fontFile == default(dxt))
			throw new ArgumentException(ResourceStrings.ResolveString(1898440643), ResourceStrings.ResolveString(1898439742));

		this.fontFile = fontFile;
		this.style = style;
		this.isSynthetic = isSynthetic;
		this.isFallback = isFallback;
		this.size = size;

		face = new Lazy<ShapingContext>(() =>
		{
			if (GetFontFile().anqw(GetStyle(), out ShapingContext result))
				return result;

			// For a Bold and Italic request with no exact match, the italic face is tried before
			// the bold one.
			if ((GetStyle() & FontStyle3.Italic) == FontStyle3.Italic)
			{
				if (GetFontFile().anqw(FontStyle3.Italic, out result))
					return result;
			}

			if ((GetStyle() & FontStyle3.Bold) == FontStyle3.Bold)
			{
				if (GetFontFile().anqw(FontStyle3.Bold, out result))
					return result;
			}
			
			IEnumerable<FontStyle3> styles = GetFontFile().anqu();
			// If the file lists no styles, First() throws. The result of this last anqw call is
			// returned even when it reports failure, and GetFace then turns a null face into an
			// exception.
			FontStyle3 firstStyle = styles.Contains(FontStyle3.Regular) ? FontStyle3.Regular : styles.First();
			GetFontFile().anqw(firstStyle, out result);
			return result;
		});

		familyName = new Lazy<string>(() =>
		{
			// Gives an empty string when the resolved face is null, instead of throwing as GetFace
			// does.
			return face.Value?.GetSource().apab(GetFontFile().anqs()) ?? string.Empty;
		});
	}

	/// <summary>
	/// Copies the file and style but not the synthetic or fallback flags, which become false.
	/// </summary>
	public FontVariant(FontVariant other, float size) : this(other.GetFontFile(), size, other.GetStyle()) { }
	public dxt GetFontFile() { return fontFile; }
	public string GetFamilyName() { return familyName.Value; }
	public float GetSize() { return size; }
	public ShapingContext GetFace() { return face.Value ?? throw new FontFormatException(ResourceStrings.ResolveString(1898439775)); }
	/// <summary>
	/// Reads the resolved face's own style through aozx, which can differ from GetStyle when the
	/// lookup fell back.
	/// </summary>
	public bool IsBold() { return (GetFace().GetSource().aozx() & FontStyle3.Bold) == FontStyle3.Bold; }
	public bool IsItalic() { return (GetFace().GetSource().aozx() & FontStyle3.Italic) == FontStyle3.Italic; }
	internal FontStyle3 GetStyle() { return style; }
	internal bool IsSynthetic() { return isSynthetic; }
	internal bool IsFallback() { return isFallback; }

	public bool TryGetFileName([NotNullWhen(true)] out string fileName)
	{
		if (this == null)
			ThrowHelpers.ThrowUnsupported();

		// Only a FontFace yields a path; any other ShapingContext gives false and a null name.
		if (GetFace() is FontFace fontFace)
		{
			fileName = fontFace.GetPath();
			return true;
		}
		
		fileName = null;
		return false;
	}

	/// <summary>
	/// The shorter overloads fill in None variant, None decoration, horizontal top-to-bottom flow
	/// and None format before calling the full overload.
	/// </summary>
	public bool TryShape(CodePoint text, [NotNullWhen(true)] out IReadOnlyList<ScaledNode> glyphs) => TryShape(text, FontVariant3.None, ColorFormat.None, out glyphs);
	public bool TryShape(CodePoint text, ColorFormat format, [NotNullWhen(true)] out IReadOnlyList<ScaledNode> glyphs) => TryShape(text, FontVariant3.None, format, out glyphs);
	public bool TryShape(CodePoint text, FontVariant3 variant, ColorFormat format, [NotNullWhen(true)] out IReadOnlyList<ScaledNode> glyphs) => TryShape(text, variant, DecorationKind3.None, TextFlowDirection.HorizontalTopBottom, format, out glyphs);
	public bool TryShape(CodePoint text, FontVariant3 variant, TextFlowDirection direction, ColorFormat format, [NotNullWhen(true)] out IReadOnlyList<ScaledNode> glyphs) => TryShape(text, variant, DecorationKind3.None, direction, format, out glyphs);

	public bool TryShape(CodePoint text, FontVariant3 variant, DecorationKind3 decoration, TextFlowDirection direction, ColorFormat format, [NotNullWhen(true)] out IReadOnlyList<ScaledNode> glyphs)
	{
		// One FontHandle, carrying this variant along with the requested variant and decoration,
		// is shared by every glyph made in this call.
		FontHandle fontHandle = new FontHandle();
		fontHandle.ajfi(0);
		fontHandle.ajfk(1);
		fontHandle.ajfm(this);
		fontHandle.ajfo(variant);
		fontHandle.ajfq(decoration);

		if (GetFace().TryGetSubstitutions(text, variant, decoration, direction, format, out IReadOnlyList<AnnotationEntry> entries))
		{
			List<ScaledNode> result = new List<ScaledNode>();
			foreach (AnnotationEntry entry in entries)
			{
				// Each substitution entry becomes a ScaledNode bound to that handle and to this
				// variant's size.
				result.Add(new ScaledNode(entry.__na4e9e463f468df3eb246f1fa(fontHandle), GetSize()));
			}
			glyphs = result;
			return true;
		}
		else
		{
			glyphs = null;
			return false;
		}
	}

	public bool TryGetKerning(ScaledNode first, ScaledNode second, float scale, out Vector2 offset)
	{
		if (GetFace().TryGetKerning(first.GetTarget().wot(), second.GetTarget().wot(), out offset))
		{
			// The raw kerning is multiplied by size times scale, divided by the second glyph's
			// wou(). For example, size 12, scale 1 and wou 1000 multiply it by 0.012.
			Vector2 pdfFontSizeMultiplier = new Vector2(GetSize() * scale) / second.GetTarget().wou();
			offset *= pdfFontSizeMultiplier;

			return true;
		}
		
		return false;
	}
}
