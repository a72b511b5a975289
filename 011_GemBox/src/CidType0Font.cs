/*
 * Models a PDF CIDFontType0 composite font. A static constructor registers a factory that wraps
 * loaded dictionaries, and CreateDefault builds a new font from an empty dictionary and sets its
 * subtype. CreateGlyphMapping chooses the sequence that maps codes to glyphs. CreateFontProgram
 * loads the embedded font stream according to that stream's subtype.
 */
using System;
using System.Collections.Generic;

internal sealed class CidType0Font : PdfCompositeFontBase {
	static CidType0Font() {
		ObjectSource.tnn(PdfObjectFactory.ForDictionary<CidType0Font>(Factory.Instance.Create));
	}

	private CidType0Font(PdfDictionary a) : base(a) { }

	internal CidType0Font(FontDataSource a, DocumentContext b, WeightTable c) : base(a, b, c) { }

	override internal EmptyLookup2 CreateGlyphMapping(TextStyle a, bool b) {
		int num;
		WordSequence sequence;
		List<ushort> list;
		int num2;
		GlyphMapFactory.GlyphMapBuilder builder = GlyphMapFactory.GlyphMapBuilder.sqh(a, HasEmbeddedProgram(), b);
		sequence = CMap;
		// Without a CMap, the style's int array is inverted. An entry num holding value v sets
		// list[v] = num, gaps stay 0, and a later duplicate overwrites an earlier one. For
		// example, {2, 0} gives {1, 0, 0}.
		if (sequence == null) {
			int[] bspt;
			if (a.bspt(out bspt)) {
				list = new List<ushort>();
				for (num = 0; num < bspt.Length; num++) {
					// Indices above 65535 are skipped, so the cast to ushort cannot wrap.
					if (num <= 65535) {
						num2 = bspt[num];
						// Negative values have no slot and are ignored.
						if (num2 >= 0) {
							while (list.Count <= num2) {
								list.Add(0);
							}
							list[num2] = (ushort)num;
						}
					}
				}
				sequence = new WordSequence(list.ToArray());
			} else {
				// With neither a CMap nor an array, codes map to themselves.
				sequence = WordSequence.Identity;
			}
		}
		return new GlyphMapResult.GlyphMapData(sequence, builder);
	}

	internal static CidType0Font CreateDefault() {
		CidType0Font font = new CidType0Font(PdfDictionary.bika());
		font.InitializeDefaults();
		return font;
	}

	override internal void InitializeDefaults() {
		base.InitializeDefaults();
		Subtype = PdfObjectType2.CIDFontType0;
	}

	internal override PdfObjectType2 Subtype {
		get {
			return PdfObjectHelper.aoly(this, true, false, PdfObjectType2.CIDFontType0);
		}
		set {
			PdfObjectHelper.aoma(this, value, true, false, PdfObjectType2.CIDFontType0);
		}
	}

	override protected BinaryTableBase CreateFontProgram() {
		FontDictionary dictionary = bgng().cfji;
		System.IO.Stream bounds;
		OpenTypeFontProgram program;
		PdfObjectType2? subtype;
		{
			if (dictionary != null) {
				subtype = dictionary.Subtype;
			} else {
				subtype = default;
			}
		}
		// A missing font dictionary, or any subtype other than these two, returns null.
		if (subtype != null) {
			switch (subtype.Value) {
				case PdfObjectType2.CIDFontType0C: {
					return new CachedStreamReader(dictionary.aupm());
				}
				case PdfObjectType2.OpenType: {
					bounds = dictionary.aupm();
					program = new OpenTypeFontProgram(bounds);
					// If bors() gives null, the same stream is returned unparsed, wrapped in
					// CachedStreamReader.
					if (program.bors() == null) {
						return new CachedStreamReader(bounds);
					}
					return program;
				}
			}
		}
		return null;
	}

	[Serializable]
	private sealed class Factory {
		public static readonly Factory Instance = new Factory();

		public Factory() { }

		internal CidType0Font Create(PdfDictionary a) {
			return new CidType0Font(a);
		}
	}
}
