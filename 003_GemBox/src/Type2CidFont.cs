/*
 * A PDF font object of the CIDFontType2 kind, backed by a dictionary. It registers a factory so
 * that such dictionaries can be wrapped, and stamps its font type when it is created. It builds a
 * glyph resolver from its CID-to-GID map and font file, and opens its embedded TrueType or
 * OpenType program for reading.
 */
using System;

internal sealed class Type2CidFont : FontBase
{
	#region Static members

	/// <summary>
	/// Registers a factory that wraps an existing dictionary as a Type2CidFont. As a static
	/// constructor, it runs once, before the type is first used.
	/// </summary>
	static Type2CidFont()
	{
		ObjectCollectionBase.RegisterHelper(ControlFactories.CreateFactory<Type2CidFont>(dictionary => new Type2CidFont(dictionary)));
	}

	internal static Type2CidFont Create()
	{
		// A fresh dictionary has no font type yet, so InitializeFontType must follow to stamp
		// CIDFontType2.
		var font = new Type2CidFont(PdfDictionary2.Create());
		font.InitializeFontType();
		return font;
	}

	#endregion

	#region Constructors

	private Type2CidFont(PdfDictionary2 dictionary) : base(dictionary)
	{
	}

	internal Type2CidFont(CMap cmap, FontProgram fontProgram, ItemSource itemSource) : base(cmap, fontProgram, itemSource)
	{
	}

	#endregion

	#region Methods

	internal override NullHandler CreateCharacterMap(FontDescriptor descriptor, bool useSubset)
	{
		// With no CID-to-GID map, CIDs are used directly as glyph indices through the identity
		// table.
		return new GlyphResolver(this.CidToGidMap ?? CodeTable.Identity, TrueTypeFont.GlyphSet.Create(descriptor, this.GetFontFile(), useSubset));
	}

	internal override void InitializeFontType()
	{
		// Base initialization runs before the font type is set.
		base.InitializeFontType();
		this.SetFontType(CryptParams.CIDFontType2);
	}

	internal override CryptParams GetFontType()
	{
		return PdfObjectExtensions.ReadFlagPair(this, true, false, CryptParams.CIDFontType2);
	}

	internal override void SetFontType(CryptParams fontType)
	{
		PdfObjectExtensions.WriteFlagPair(this, fontType, true, false, CryptParams.CIDFontType2);
	}

	protected override StreamWrapper3 CreateFontDescriptor()
	{
		// FontFile2 is tried first. A FontFile3 is accepted only when its type is OpenType and its
		// data has a table directory; otherwise the result is null.
		FontFileStream fontFile = this.GetDescriptor().FontFile2;
		if (fontFile != null)
			return new TrueTypeFontStream(fontFile.GetDecodedData());

		fontFile = this.GetDescriptor().FontFile3;
		if (fontFile != null && fontFile.GetFontType() == CryptParams.OpenType)
		{
			var fontStream = new TrueTypeFontStream(fontFile.GetDecodedData());
			if (fontStream.GetTableDirectory() == null)
				return null;

			return fontStream;
		}

		return null;
	}

	#endregion

	#region Nested types

	internal sealed class GlyphResolver : NullHandler
	{
		private readonly CodeTable codeTable;
		private readonly TrueTypeFont.GlyphSet glyphSet;

		public GlyphResolver(CodeTable codeTable, TrueTypeFont.GlyphSet glyphSet)
		{
			this.codeTable = codeTable;
			this.glyphSet = glyphSet;
		}

		public override bool TryResolve(int code, out int glyphIndex)
		{
			// A code resolves only if the table maps it and the mapped glyph exists in the glyph
			// set. On failure, glyphIndex may still hold the table's output.
			return this.codeTable.TryResolve(code, out glyphIndex) && this.glyphSet.Contains(glyphIndex);
		}
	}

	#endregion
}
