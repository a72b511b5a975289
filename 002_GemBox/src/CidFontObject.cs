/*
 * Wraps a font dictionary whose subtype is CIDFontType0, and the static constructor registers a
 * factory so that parsed dictionaries become this type. CreateCidToGidMap pairs a character
 * mapping with a list of glyph indices. That list comes from the stored map, from the cache's
 * glyph indices, or falls back to identity. CreateFontProgram opens the FontFile3 stream according
 * to its subtype flag.
 */
using System.Collections.Generic;
using System.IO;
using GemBox.Pdf.Objects;

internal sealed class CidFontObject : CidFontBase
{
	static CidFontObject()
	{
		PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<CidFontObject>(dictionary => new CidFontObject(dictionary)));
	}

	private CidFontObject(PdfDictionary dictionary) : base(dictionary)
	{
	}

	internal CidFontObject(CidSystemInfo systemInfo, FontDescriptor3 descriptor, GlyphWidthTable widths) : base(systemInfo, descriptor, widths)
	{
	}

	/// <summary>
	/// Glyph indices from the cache are indexed by CID and hold glyphs, so they are inverted here
	/// into a list indexed by glyph that holds CIDs. Gaps are padded with 0, and when CIDs share a
	/// glyph, the last one wins. For example, indices [3, -1, 0] become [2, 0, 0, 0]. CIDs above
	/// 65535 are skipped so that the cast to ushort cannot wrap.
	/// </summary>
	internal override FontEncodingMap CreateCidToGidMap(CacheEntry cache, bool flag)
	{
		PdfTrueTypeFont.CharacterMapping mapping = PdfTrueTypeFont.CharacterMapping.Create(cache, IsEmbedded(), flag);

		GlyphIndexList glyphs = cidToGidMap;
		if (glyphs == null)
		{
			if (cache.TryGetGlyphIndices(out int[] indices))
			{
				var cids = new List<ushort>();
				for (int cid = 0; cid < indices.Length; cid++)
				{
					if (cid <= 65535)
					{
						int glyph = indices[cid];
						if (glyph >= 0)
						{
							while (cids.Count <= glyph)
								cids.Add(0);

							cids[glyph] = (ushort)cid;
						}
					}
				}

				glyphs = new GlyphIndexList(cids.ToArray());
			}
			else
			{
				glyphs = GlyphIndexList.Identity;
			}
		}

		return new CidFontType2Dictionary.CidMapping(glyphs, mapping);
	}

	internal static CidFontObject Create()
	{
		var font = new CidFontObject(PdfDictionary.Create());
		font.Initialize();
		return font;
	}

	internal override void Initialize()
	{
		base.Initialize();
		FontType = PdfObjectType.CIDFontType0;
	}

	internal override PdfObjectType FontType
	{
		get => PdfObjectExtensions.GetOptionalFlagValue(this, true, false, PdfObjectType.CIDFontType0);
		set => PdfObjectExtensions.SetOptionalFlagValue(this, value, true, false, PdfObjectType.CIDFontType0);
	}

	/// <summary>
	/// Returns null when there is no FontFile3 or its flag is neither CIDFontType0C nor OpenType.
	/// </summary>
	protected override StreamHolderBase CreateFontProgram()
	{
		FontFileHolder fontFile = Descriptor().FontFile3;

		switch (fontFile?.GetFlags())
		{
			case PdfObjectType.CIDFontType0C:
				return new CachedPayloadReader(fontFile.OpenStream());

			case PdfObjectType.OpenType:
				{
					Stream stream = fontFile.OpenStream();
					var loader = new ResourceLoader(stream);
					// If the loader finds no document, the opened stream is returned as a raw
					// payload instead.
					if (loader.GetDocument() == null)
						return new CachedPayloadReader(stream);

					return loader;
				}
		}

		return null;
	}
}
