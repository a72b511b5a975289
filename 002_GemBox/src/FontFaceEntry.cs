/*
 * Pairs a PdfFontFace with a flag that is fixed at construction, and with fallback faces that
 * TryGetFace searches for a glyph.
 */
using GemBox.Pdf.Content;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

internal sealed class FontFaceEntry
{
	private readonly PdfFontFace fontFace;

	private readonly bool isOpenType;

	internal Dictionary<int, FontFaceKey> faceKeys;

	internal PdfFontFace[] fallbackFaces;

	public FontFaceEntry(PdfFontFace fontFace)
	{
		this.fontFace = fontFace;
		// The as-cast yields null when ResolveFont returns anything other than a CacheEntry, and
		// the flag is then false.
		CacheEntry entry = FontExtensions.ResolveFont(fontFace) as CacheEntry;
		this.isOpenType = entry != null && entry.une().tul() is EmbeddedUri;
	}

	public PdfFontFace GetFontFace()
	{
		return this.fontFace;
	}

	public bool IsOpenType()
	{
		return this.isOpenType;
	}

	/// <summary>
	/// Checks fallbackFaces in order and returns the first face whose HasCharacter accepts glyph.
	/// fallbackFaces must be assigned before this call, and fontFace is null when no face matches.
	/// </summary>
	internal bool TryGetFace(int glyph, [NotNullWhen(true)] out PdfFontFace fontFace)
	{
		for (int i = 0; i < this.fallbackFaces.Length; i++)
		{
			fontFace = this.fallbackFaces[i];
			if (fontFace.HasCharacter(glyph))
			{
				return true;
			}
		}
		fontFace = null;
		return false;
	}
}
