/// <summary>
/// Maps character codes to glyph indices for a font described by a PDF dictionary. BuildMatcher
/// inspects the font's cmap table and picks one LookupBase2 strategy: a code map queried with a
/// prefix, a direct code map, a code map reached through the encoding's characters with a
/// glyph-name fallback, or glyph names alone. Results pass through ValidityMask, which rejects
/// glyphs past the glyph count or absent from both its byte tables. The other overrides supply the
/// encoding, target set, fallback character set and charset info for the base class.
/// </summary>
internal sealed class TextPatternMatcher : MatcherBase {
	/// <summary>
	/// Registers a factory with DataSource2 so instances can be built from a PdfDictionary.
	/// </summary>
	static TextPatternMatcher() {
		DataSource2.bnmd(TypeFactory.axri(new System.Func<PdfDictionary, TextPatternMatcher>((PdfDictionary dictionary) => new TextPatternMatcher(dictionary))));
	}

	private TextPatternMatcher(PdfDictionary dictionary)
		: base(dictionary) {
	}

	internal TextPatternMatcher(ModuleInfo moduleInfo, CmapSubtable cmapSubtable, CharsetInfo charsetInfo, FontDescriptor5 descriptor, SingleByteEncoding encoding, FontEncoding fontEncoding)
		: base(moduleInfo, cmapSubtable, charsetInfo, descriptor, encoding, fontEncoding) {
	}

	private protected override LookupBase2 BuildMatcher(CmapTable cmapTable) {
		// cysx may be null; the first branch handles that case together with the one where
		// gjl.bjhm is true for the descriptor's cceq().
		TargetSpace targetSpace = this.cysx;
		ValidityMask mask = ValidityMask.Create(cmapTable, this.arji(), false);
		if (targetSpace == null || gjl.bjhm(this.__neb994f5d9efbc05db2674279().cceq())) {
			CodeMap codeMap;
			// Pairs are tried in the order (3,0), (1,0), then (3,1); the (3,1) case needs
			// targetSpace because ChainedMatcher translates codes through it.
			if (cmapTable.mkd(3, 0, true, out codeMap)) {
				return new PrefixMatcher(codeMap, ebu.auic(codeMap), mask);
			}
			if (cmapTable.mkd(1, 0, true, out codeMap)) {
				return new NegativeMatcher(codeMap, mask);
			}
			if (targetSpace != null && cmapTable.mkd(3, 1, false, out codeMap)) {
				System.ArraySegment<byte>[] names;
				SegmentSetMatcher nameMatcher = (cmapTable.mke(out names) ? new SegmentSetMatcher(targetSpace, names, null, mask) : null);
				return new ChainedMatcher(targetSpace, codeMap, nameMatcher, mask);
			}
			return LookupBase2.caql;
		}
		System.ArraySegment<byte>[] segments;
		// A name-based matcher is built first when mke supplies names, so each later choice can
		// fall back to it.
		SegmentSetMatcher segmentMatcher = (cmapTable.mke(out segments) ? new SegmentSetMatcher(targetSpace, segments, null, mask) : null);
		CodeMap fallbackMap;
		if (cmapTable.mkd(3, 1, false, out fallbackMap)) {
			return new ChainedMatcher(targetSpace, fallbackMap, segmentMatcher, mask);
		}
		if (cmapTable.mkd(1, 0, false, out fallbackMap)) {
			return new SurrogateMatcher(targetSpace, fallbackMap, segmentMatcher, mask);
		}
		// When mkc() returns an empty map, the name matcher is used alone, or LookupBase2.caql if
		// there is none.
		if ((fallbackMap = cmapTable.mkc()).Count <= 0) {
			if (segmentMatcher == null) {
				return LookupBase2.caql;
			}
			return segmentMatcher;
		}
		return new ChainedMatcher(targetSpace, fallbackMap, segmentMatcher, mask);
	}

	private protected override CharSet2 BuildFallbackSet() {
		// A null cysx is replaced by CharSet2.cgiz; a subtable from arjo(), when present, wraps
		// that set in glh.
		CharSet2 charSet = ((this.cysx == null) ? CharSet2.cgiz : this.cysx);
		CmapSubtable subtable = this.arjo();
		if (subtable == null) {
			return charSet;
		}
		return new glh(subtable, charSet);
	}

	private protected override TargetSpace ResolveDefinition() {
		SingleByteEncoding encoding = this.cysy;
		FontEncoding fontEncoding;
		// FontEncoding is tested before ByteCharMap; a ByteCharMap builds its table over the
		// standard encoding, and any other encoding yields null.
		if ((fontEncoding = encoding as FontEncoding) != null) {
			return fontEncoding.bmls();
		}
		ByteCharMap charMap;
		if ((charMap = encoding as ByteCharMap) != null) {
			return charMap.BuildFallbackTable(EncodingTables.GetStandardEncoding());
		}
		return null;
	}

	/// <summary>
	/// Calls __n261a26a857acbe9fc60148c4 right after construction, which runs the base
	/// initialization and then sets the kind to AccessFlags.TrueType.
	/// </summary>
	internal static TextPatternMatcher Create()
	{
		TextPatternMatcher matcher = new TextPatternMatcher(PdfDictionary.Create());
		matcher.__n261a26a857acbe9fc60148c4();
		return matcher;
	}

	internal override void __n261a26a857acbe9fc60148c4()
	{
		base.__n261a26a857acbe9fc60148c4();
		SetKind(AccessFlags.TrueType);
	}

	internal override AccessFlags GetKind()
	{
		// GetKind and SetKind pass the same flags and AccessFlags.TrueType to
		// AnnotationExtensions, so a value written by one is read back by the other.
		return AnnotationExtensions.GetRadioValue(this, true, false, AccessFlags.TrueType);
	}

	internal override void SetKind(AccessFlags kind)
	{
		AnnotationExtensions.SetRadioValue(this, kind, true, false, AccessFlags.TrueType);
	}

	private protected override StreamSourceBase CreateTargetSet() {
		// FontFile2 is used whenever present; FontFile3 only when its type is AccessFlags.OpenType
		// and the resulting TargetSet's bdhs() is non-null; otherwise null.
		gak fontFile = __neb994f5d9efbc05db2674279().FontFile2;
		if (fontFile != null)
		{
			return new TargetSet(fontFile.bgjy());
		}
		fontFile = __neb994f5d9efbc05db2674279().FontFile3;
		if (fontFile != null && fontFile.__nc34d74b8b3b88ff1e6f9c691() == AccessFlags.OpenType)
		{
			TargetSet targetSet = new TargetSet(fontFile.bgjy());
			if (targetSet.bdhs() == null)
			{
				return null;
			}
			return targetSet;
		}
		return null;
	}

	protected override FontEncoding CreateDefaultPolicy()
	{
		FontDescriptor5 descriptor = __neb994f5d9efbc05db2674279();
		bool isSymbolic;
		// A missing descriptor leaves isSymbolic false, so the standard encoding is returned; null
		// comes back only when gjl.bjhm is true for cceq().
		if (descriptor == null)
		{
			isSymbolic = false;
		}
		else
		{
			isSymbolic = gjl.bjhm(descriptor.cceq());
		}
		if (!isSymbolic)
		{
			return EncodingTables.GetStandardEncoding();
		}
		return null;
	}

	private protected override CharsetInfo GetCharsetInfo() {
		// Only when bjqf() is false and arjj().aubc() gives a non-default Standard14Font is the
		// charset taken from gub.blsk; otherwise the base result stands.
		if (!this.bjqf())
		{
			Standard14Font standardFont = this.arjj().aubc();
			if (standardFont != default(Standard14Font))
			{
				CharsetEntry entry = gub.blsk(standardFont);
				return MatcherBase.bjqo(entry.bcoi(), entry.bcoj(), this.cysy);
			}
		}
		return base.GetCharsetInfo();
	}

	/// <summary>
	/// Turns each code into a character through targetSpace, re-encodes that character with the
	/// differences encoding and searches codeMap with the result, falling back to a glyph-name
	/// lookup.
	/// </summary>
	private sealed class SurrogateMatcher : LookupBase2 {
		private readonly TargetSpace targetSpace;

		private readonly CodeMap codeMap;

		private readonly TextPatternMatcher.SegmentSetMatcher segmentMatcher;

		private readonly TextPatternMatcher.ValidityMask mask;



		public SurrogateMatcher(TargetSpace targetSpace, CodeMap codeMap, TextPatternMatcher.SegmentSetMatcher segmentMatcher, TextPatternMatcher.ValidityMask mask)
		{
			this.targetSpace = targetSpace;
			this.codeMap = codeMap;
			this.segmentMatcher = segmentMatcher;
			this.mask = mask;
		}

		private static readonly SingleByteEncoding differencesEncoding = EncodingTables.GetDifferencesEncoding();

		public override bool IsEmpty() {
			return true;
		}

		public override bool __n60d9297cf51cf56c9abbef9f(int code, out int glyph)
		{
			char c;
			ByteSlice name;
			if (this.targetSpace.cbnt(code, out c, out name))
			{
				// A negative char code means the differences encoding has no entry, which skips
				// straight to the name fallback.
				int charCode = TextPatternMatcher.SurrogateMatcher.differencesEncoding.GetCharCode(c);
				code = charCode;
				if (charCode >= 0 && this.codeMap.__n60d9297cf51cf56c9abbef9f(code, out glyph) && this.mask.IsValid(glyph))
				{
					return true;
				}
			}
			if (this.segmentMatcher != null && name.data != null)
			{
				return this.segmentMatcher.TryLookup(in name, out glyph);
			}
			glyph = 0;
			return false;
		}

		public override bool TryGetCode(int code, out int glyph)
		{
			// Codes above 65535 cannot fit in a char and are rejected; this path does not apply
			// the validity mask.
			if (code <= 65535)
			{
				int charCode = TextPatternMatcher.SurrogateMatcher.differencesEncoding.GetCharCode((char)code);
				if (charCode >= 0)
				{
					return this.codeMap.__n60d9297cf51cf56c9abbef9f(charCode, out glyph);
				}
			}
			glyph = 0;
			return false;
		}
	}

	/// <summary>
	/// Maps glyph-name byte slices to their position in the supplied names array, which serves as
	/// the glyph index, and defers to an optional next matcher on a miss.
	/// </summary>
	internal sealed class SegmentSetMatcher : LookupBase2 {
		private readonly TargetSpace targetSpace;

		private readonly System.Collections.Generic.Dictionary<ByteSlice, int> indices;

		private readonly TextPatternMatcher.SegmentSetMatcher next;

		private readonly TextPatternMatcher.ValidityMask mask;



		public SegmentSetMatcher(TargetSpace targetSpace, System.ArraySegment<byte>[] segments, TextPatternMatcher.SegmentSetMatcher next, TextPatternMatcher.ValidityMask mask)
		{
			this.targetSpace = targetSpace;
			System.Collections.Generic.Dictionary<ByteSlice, int> dictionary = new System.Collections.Generic.Dictionary<ByteSlice, int>(segments.Length);
			for (int i = 0; i < segments.Length; i++)
			{
				System.ArraySegment<byte> segment = segments[i];
				// Null segments are skipped but still consume an index, and a repeated name keeps
				// its first position; e.g. names [a, null, a, b] map a to 0 and b to 3.
				if (!(segment.Array == null))
				{
					ByteSlice slice = new ByteSlice(segment.Offset, segment.Offset + segment.Count, segment.Array);
					if (!dictionary.ContainsKey(slice))
					{
						dictionary.Add(slice, i);
					}
				}
			}
			this.indices = dictionary;
			this.next = next;
			this.mask = mask;
		}

		public override bool IsEmpty() {
			return true;
		}

		public override bool __n60d9297cf51cf56c9abbef9f(int code, out int glyph)
		{
			ByteSlice name;
			if (this.targetSpace.cbns(code, out name))
			{
				return this.TryLookup(in name, out glyph);
			}
			glyph = 0;
			return false;
		}

		public bool TryLookup(in ByteSlice name, out int glyph)
		{
			// A found glyph that fails the mask still falls through to next.
			if (this.indices.TryGetValue(name, out glyph) && this.mask.IsValid(glyph))
			{
				return true;
			}
			if (this.next != null)
			{
				return this.next.TryLookup(in name, out glyph);
			}
			glyph = 0;
			return false;
		}

		public override bool TryGetCode(int code, out int glyph)
		{
			if (code <= 65535)
			{
				ByteSlice name = GlyphNameCodec.ToGlyphName((char)code);
				if (name.data != null)
				{
					return this.TryLookup(in name, out glyph);
				}
			}
			glyph = 0;
			return false;
		}
	}

	/// <summary>
	/// Returns 255 for any index, so a mask built from it accepts every glyph below the glyph
	/// count.
	/// </summary>
	private sealed class MaxByteTable : ByteTable {
		private MaxByteTable()
		{
		}

		public static readonly ByteTable Instance = new TextPatternMatcher.MaxByteTable();



		public int this[int index]
		{
			get
			{
				return 255;
			}
		}
	}

	internal sealed class ChainedMatcher : LookupBase2 {
		private readonly TargetSpace targetSpace;

		private readonly CodeMap codeMap;

		private readonly TextPatternMatcher.SegmentSetMatcher nameMatcher;

		private readonly TextPatternMatcher.ValidityMask mask;



		public ChainedMatcher(TargetSpace targetSpace, CodeMap codeMap, TextPatternMatcher.SegmentSetMatcher nameMatcher, TextPatternMatcher.ValidityMask mask)
		{
			this.targetSpace = targetSpace;
			this.codeMap = codeMap;
			this.nameMatcher = nameMatcher;
			this.mask = mask;
		}

		public override bool IsEmpty() {
			return true;
		}

		public override bool __n60d9297cf51cf56c9abbef9f(int code, out int glyph)
		{
			char c;
			ByteSlice name;
			// Unlike SurrogateMatcher, the character from cbnt is looked up in codeMap as is,
			// without re-encoding.
			if (this.targetSpace.cbnt(code, out c, out name) && this.codeMap.__n60d9297cf51cf56c9abbef9f((int)c, out glyph) && this.mask.IsValid(glyph))
			{
				return true;
			}
			if (this.nameMatcher != null && name.data != null)
			{
				return this.nameMatcher.TryLookup(in name, out glyph);
			}
			glyph = 0;
			return false;
		}

		public override bool TryGetCode(int code, out int glyph)
		{
			return this.codeMap.__n60d9297cf51cf56c9abbef9f(code, out glyph);
		}
	}

	internal readonly struct ValidityMask {
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly int glyphCount;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly ByteTable primary;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly ByteTable secondary;

		private ValidityMask(int glyphCount, ByteTable primary, ByteTable secondary)
		{
			this.glyphCount = glyphCount;
			this.primary = primary;
			this.secondary = secondary;
		}

		/// <summary>
		/// Real tables from mkh and mki are used only when checkTables is true, ignoreTables is
		/// false, mjk().ysm() is a PackageUri and mju() is TrueType; otherwise both tables are
		/// MaxByteTable.
		/// </summary>
		public static ValidityMask Create(CmapTable cmapTable, bool checkTables, bool ignoreTables) {
			if (!(!checkTables || ignoreTables) && cmapTable.mjk().ysm() is PackageUri && cmapTable.mju() == FontFormat.TrueType) {
				return new ValidityMask(cmapTable.mjz(), cmapTable.mkh(), cmapTable.mki());
			}
			return new ValidityMask(cmapTable.mjz(), MaxByteTable.Instance, MaxByteTable.Instance);
		}

		/// <summary>
		/// A glyph is valid when it is below glyphCount and either table holds a positive byte for
		/// it; e.g. with glyphCount 100, glyph 100 fails while glyph 5 with bytes 0 and 3 passes.
		/// </summary>
		public bool IsValid(int glyph) {
			if (glyph < this.glyphCount) {
				if (this.primary[glyph] <= 0)
					return this.secondary[glyph] > 0;
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Looks codes up unchanged in codeMap and applies the mask; it offers no reverse lookup, so
	/// TryGetCode always fails.
	/// </summary>
	private sealed class NegativeMatcher : LookupBase2 {
		private readonly CodeMap codeMap;

		private readonly TextPatternMatcher.ValidityMask mask;



		public NegativeMatcher(CodeMap codeMap, TextPatternMatcher.ValidityMask mask)
		{
			this.codeMap = codeMap;
			this.mask = mask;
		}

		public override bool IsEmpty() {
			return false;
		}

		public override bool __n60d9297cf51cf56c9abbef9f(int code, out int glyph) {
			if (this.codeMap.__n60d9297cf51cf56c9abbef9f(code, out glyph)) {
				return this.mask.IsValid(glyph);
			}
			return false;
		}

		public override bool TryGetCode(int code, out int glyph)
		{
			glyph = 0;
			return false;
		}
	}

	/// <summary>
	/// ORs a fixed prefix from ebu.auic into each code before the codeMap lookup, e.g. prefix
	/// 0xF000 and code 0x41 query 0xF041; reverse lookup always fails.
	/// </summary>
	private sealed class PrefixMatcher : LookupBase2 {
		private readonly CodeMap codeMap;

		private readonly int prefix;

		private readonly TextPatternMatcher.ValidityMask mask;



		public PrefixMatcher(CodeMap codeMap, int prefix, TextPatternMatcher.ValidityMask mask)
		{
			this.codeMap = codeMap;
			this.prefix = prefix;
			this.mask = mask;
		}

		public override bool IsEmpty() {
			return false;
		}

		public override bool __n60d9297cf51cf56c9abbef9f(int code, out int glyph) {
			if (this.codeMap.__n60d9297cf51cf56c9abbef9f(this.prefix | code, out glyph)) {
				return this.mask.IsValid(glyph);
			}
			return false;
		}

		public override bool TryGetCode(int code, out int glyph)
		{
			glyph = 0;
			return false;
		}
	}
}
