/*
 * Represents one font face as a set of tables ordered by 4-byte tag. The tables are either loaded
 * lazily from a shared source directory or added one by one in memory. The metric, permission and
 * glyph-data overrides look up tables such as OS/2, hhea, post, cmap and CFF through the tag
 * indexer and fall back to defaults when a table is absent. The first lookup of each table reads
 * and parses it under a lock on a cache keyed by offset and tag, so faces backed by the same
 * source share parsed tables. Writing reserves room for the directory, writes table data, then
 * fills in the header, directory and checksum adjustment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security;


/// <summary>
/// Every lookup binary-searches by tag, so both the source blocks and the in-memory list must stay
/// sorted by tag.
/// </summary>
internal sealed class TableCollection : FontFaceBase, ICollection<FontTable>, IFontContainerNode {
	/// <summary>
	/// Holds one slot per table, in tag order. In source mode it is a fixed array of nulls filled
	/// on first access; otherwise it is a growable list of added tables.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IList<FontTable> list;
	/// <summary>
	/// Null for collections built in memory; the indexer and HasTable use that null to choose
	/// between searching the source blocks and searching the list.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PaletteMap tableCache;
	/// <summary>
	/// Set through AssignOwner and returned as the font collection through the FontFaceBase
	/// override.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private EntryCollection owner;

	/// <summary>
	/// Sizes the slot array to the number of directory blocks so a block index from the source is
	/// also a slot index. A fixed array rejects Insert and RemoveAt, which is why the ICollection
	/// view reports read-only when a source is set.
	/// </summary>
	internal TableCollection(PaletteMap tableCache) {
		this.tableCache = tableCache;
		list = new FontTable[tableCache.blocks.Length];
	}
	/// <summary>
	/// Builds an empty, writable face; CreateSubset uses this to receive copied tables.
	/// </summary>
	public TableCollection() {
		list = new List<FontTable>();
	}


	public PaletteMap GetFontSource() => tableCache;
	public EntryCollection GetOwner() => owner;
	private void SetOwner(EntryCollection value) => owner = value;
	internal void AssignOwner(EntryCollection value) => SetOwner(value);


	#region FontFaceBase overrides

	[SpecialName]
	protected override FontBase GetFontSourceInternal() => GetFontSource();
	[SpecialName]
	protected override FontCollection GetFontCollection() => GetOwner();

	[SpecialName]
	public override FontFormat GetFontFormat() {
		// The checks run in order and the first match wins, so a face with both glyf and CFF
		// tables reports TrueType.
		if (HasTable(TableTag.glyf))
			return FontFormat.TrueType;
		if (HasTable(TableTag.CFF))
			return FontFormat.OpenType;
		if (HasTable(TableTag.EBDT) || HasTable(TableTag.CBDT) || HasTable(TableTag.sbix))
			return FontFormat.Bitmap;
		if (HasTable(TableTag.bhed))
			return FontFormat.BitmapApple;
		return FontFormat.Unknown;
	}

	/// <summary>
	/// Missing OS/2 counts as true; otherwise the result comes from the table's UsesWinMetrics
	/// flag.
	/// </summary>
	[SpecialName]
	protected override bool IsCollectionFace() {
		HeadTable os2 = this[1330851634u /*OS/2*/] as HeadTable;
		if (os2 == null)
			return true;
		return os2.UsesWinMetrics();
	}

	/// <summary>
	/// These three Win getters fall back to the hhea-based Typo getters when OS/2 is absent, and
	/// those return 0 when hhea is also absent.
	/// </summary>
	[SpecialName]
	internal override int GetWinAscent() {
		HeadTable os2 = this[1330851634u /*OS/2*/] as HeadTable;
		if (os2 == null)
			return GetTypoAscent();
		return os2.WinAscent;
	}
	[SpecialName]
	internal override int GetBottomExtent() {
		HeadTable os2 = this[1330851634u /*OS/2*/] as HeadTable;
		if (os2 == null)
			return GetTypoDescent();
		return os2.WinDescent;
	}
	[SpecialName]
	protected override int GetSpacingAbove() {
		HeadTable os2 = this[1330851634u /*OS/2*/] as HeadTable;
		if (os2 == null)
			return GetTypoLineGap();
		return os2.WinLineGap;
	}

	/// <summary>
	/// The Typo getters read the table fetched under the hhea tag and return 0 when it is missing.
	/// </summary>
	[SpecialName]
	protected override int GetTypoAscent() {
		OS2Table hhea = this[1751672161u /*hhea*/] as OS2Table;
		if (hhea == null)
			return 0;
		return hhea.Ascent;
	}
	[SpecialName]
	protected override int GetTypoDescent() {
		OS2Table hhea = this[1751672161u /*hhea*/] as OS2Table;
		if (hhea == null)
			return 0;
		return hhea.Descent;
	}
	[SpecialName]
	protected override int GetTypoLineGap() {
		OS2Table hhea = this[1751672161u /*hhea*/] as OS2Table;
		if (hhea == null)
			return 0;
		return hhea.LineGap;
	}

	/// <summary>
	/// Reads the Typo ascender and descender stored in the table fetched under the OS/2 tag,
	/// returning 0 without it.
	/// </summary>
	[SpecialName]
	protected override int GetAscent() {
		HeadTable os2 = this[1330851634u /*OS/2*/] as HeadTable;
		if (os2 == null)
			return 0;
		return os2.TypoAscender;
	}
	[SpecialName]
	protected override int GetDescent() {
		HeadTable os2 = this[1330851634u /*OS/2*/] as HeadTable;
		if (os2 == null)
			return 0;
		return os2.TypoDescender;
	}
	/// <summary>
	/// Returns the part of the hhea line height that the Typo ascender and descender do not cover,
	/// clamped at zero. With Ascent 900, Descent -300, LineGap 100, TypoAscender 800 and
	/// TypoDescender 200, it is 900 + 300 + 100 - 1000 = 300.
	/// </summary>
	[SpecialName]
	protected override int GetLineGap() {
		HeadTable os2 = this[1330851634u /*OS/2*/] as HeadTable;
		if (os2 == null)
			return 0;

		OS2Table hhea = this[1751672161u /*hhea*/] as OS2Table;
		if (hhea == null)
			return 0;

		return Math.Max(hhea.Ascent - hhea.Descent + hhea.LineGap - (os2.TypoAscender + os2.TypoDescender), 0);
	}


	/// <summary>
	/// The Typo branch adds the descender while the Win and hhea branches subtract it, so the two
	/// sources use opposite sign conventions here.
	/// </summary>
	[SpecialName]
	public override int GetCellHeight() {
		HeadTable os2 = this[1330851634u /*OS/2*/] as HeadTable;
		if (os2 != null) {
			if (!os2.UsesWinMetrics())
				return os2.TypoAscender + os2.TypoDescender;
			return os2.WinAscent - os2.WinDescent;
		}
		OS2Table hhea = this[1751672161u /*hhea*/] as OS2Table;
		if (hhea != null)
			return hhea.Ascent - hhea.Descent;
		return 0;
	}

	[SpecialName]
	public override int GetBaselineOffset() {
		HeadTable os2 = this[1330851634u /*OS/2*/] as HeadTable;
		if (os2 != null) {
			if (!os2.UsesWinMetrics())
				return os2.TypoAscender;
			return os2.WinAscent;
		}
		OS2Table hhea = this[1751672161u /*hhea*/] as OS2Table;
		if (hhea != null)
			return hhea.Ascent;
		return 0;
	}

	/// <summary>
	/// In the Win branch, WinAscent 900 and WinLineGap 100 give 900 + 50 = 950. The Typo branch
	/// adds half of the clamped gap that GetLineGap also computes.
	/// </summary>
	[SpecialName]
	public override double GetMidline() {
		HeadTable os2 = this[1330851634u /*OS/2*/] as HeadTable;
		if (os2 != null) {
			if (os2.UsesWinMetrics())
				return os2.WinAscent + os2.WinLineGap * 0.5;
			var hhea = this[1751672161u /*hhea*/] as OS2Table;
			if (hhea != null)
				return os2.TypoAscender + Math.Max(hhea.Ascent - hhea.Descent + hhea.LineGap - (os2.TypoAscender + os2.TypoDescender), 0) * 0.5;
			return os2.TypoAscender;
		}
		OS2Table hhea2 = this[1751672161u /*hhea*/] as OS2Table;
		if (hhea2 != null)
			return hhea2.Ascent + hhea2.LineGap * 0.5;
		return 0;
	}

	/// <summary>
	/// In the Typo branch, h grows to the full hhea height only when that height is larger. For
	/// example, h = 1000 and an hhea total of 1300 give 1300.
	/// </summary>
	[SpecialName]
	public override int GetInnerHeight() {
		HeadTable os2 = this[1330851634u /*OS/2*/] as HeadTable;
		if (os2 != null) {
			if (os2.UsesWinMetrics())
				return os2.WinAscent - os2.WinDescent + os2.WinLineGap;
			int h = os2.TypoAscender + os2.TypoDescender;
			var hhea = this[1751672161u /*hhea*/] as OS2Table;
			if (hhea != null)
				h += Math.Max(hhea.Ascent - hhea.Descent + hhea.LineGap - h, 0);
			return h;
		}
		OS2Table hhea2 = this[1751672161u /*hhea*/] as OS2Table;
		if (hhea2 != null)
			return hhea2.Ascent - hhea2.Descent + hhea2.LineGap;
		return 0;
	}

	/// <summary>
	/// Returns the line height and outputs the ascent. The glyf-specific path runs only when the
	/// OS/2 Typo-metrics flag is not true. When the flag is true, the base embolden offsets adjust
	/// both values.
	/// </summary>
	public override int GetFontLeading(out int ascent) {
		HeadTable os2 = this[1330851634u /*OS/2*/] as HeadTable;
		if (os2 != null) {
			if (os2.GetTypoMetricsFlag() != true) {
				if (HasTable(TableTag.glyf)) {
					if (os2.UsesWinMetrics()) {
						ascent = os2.WinAscent + os2.WinLineGap;
						return ascent - os2.WinDescent;
					}
					var hhea = this[1751672161u /*hhea*/] as OS2Table;
					if (hhea != null) {
						// Brings both descenders to a negative form before they are combined. For
						// example, an hhea Descent of 250 becomes -250.
						var hheaDescent = hhea.Descent; if (hheaDescent > 0) hheaDescent = unchecked((short)-hheaDescent);
						var halfLeadingTypo = os2.TypoDescender; if (halfLeadingTypo > 32767) halfLeadingTypo = unchecked((ushort)-halfLeadingTypo);
						// The ascent is at least the Typo ascender and is raised when the hhea
						// ascent, gap and descender imply more room.
						ascent = Math.Max(os2.TypoAscender, hhea.Ascent + hhea.LineGap - hheaDescent - halfLeadingTypo);
						return ascent + halfLeadingTypo;
					}
				}
				ascent = os2.TypoAscender;
				return ascent + os2.TypoDescender;
			}
			int y;
			if (os2.UsesWinMetrics() && HasTable(TableTag.glyf)) {
				ascent = os2.WinAscent + os2.WinLineGap;
				y = ascent - os2.WinDescent;
			}
			else {
				ascent = os2.TypoAscender;
				y = ascent + os2.TypoDescender;
			}
			FontFaceBase.ApplyEmboldenOffsets(ref ascent, ref y);
			return y;
		}
		OS2Table hhea2 = this[1751672161u /*hhea*/] as OS2Table;
		if (hhea2 != null) {
			ascent = hhea2.Ascent + hhea2.LineGap;
			return ascent - hhea2.Descent;
		}
		// Used when neither OS/2 nor hhea is present. A weight class of 1000 gives an ascent of
		// 800 and a height of 1000.
		int em = GetWeightClass();
		ascent = (4 * em) / 5;
		return em;
	}
	/// <summary>
	/// Follows the same table order as GetFontLeading but leaves out the line gaps and the
	/// Typo-metrics flag. Both descenders are negated together only when the hhea descender is
	/// positive.
	/// </summary>
	public override int GetHangingBase(out int ascent) {
		HeadTable os2 = this[1330851634u /*OS/2*/] as HeadTable;
		if (os2 != null) {
			if (HasTable(TableTag.glyf)) {
				if (os2.UsesWinMetrics()) {
					ascent = os2.WinAscent;
					return ascent - os2.WinDescent;
				}
				var hhea = this[1751672161u /*hhea*/] as OS2Table;
				if (hhea != null) {
					var hheaDescent = hhea.Descent; var halfLeadingTypo = os2.TypoDescender;
					if (hheaDescent > 0) { hheaDescent = unchecked((short)-hheaDescent); halfLeadingTypo = unchecked((ushort)-halfLeadingTypo); }
					ascent = Math.Max(os2.TypoAscender, hhea.Ascent - hheaDescent - halfLeadingTypo);
					return ascent + halfLeadingTypo;
				}
			}
			ascent = os2.TypoAscender;
			return ascent + os2.TypoDescender;
		}
		OS2Table hhea2 = this[1751672161u /*hhea*/] as OS2Table;
		if (hhea2 != null) {
			ascent = hhea2.Ascent;
			return ascent - hhea2.Descent;
		}
		int em = GetWeightClass();
		ascent = (4 * em) / 5;
		return em;
	}
	/// <summary>
	/// Uses only the OS/2 Win or Typo values, or hhea, without checking for glyf.
	/// </summary>
	public override int GetOverhang(out int ascent) {
		HeadTable os2 = this[1330851634u /*OS/2*/] as HeadTable;
		if (os2 != null) {
			if (os2.UsesWinMetrics()) {
				ascent = os2.WinAscent + os2.WinLineGap;
				return ascent - os2.WinDescent;
			}
			ascent = os2.TypoAscender;
			return ascent + os2.TypoDescender;
		}
		else {
			OS2Table hhea = this[1751672161u /*hhea*/] as OS2Table;
			if (hhea != null) {
				ascent = hhea.Ascent + hhea.LineGap;
				return ascent - hhea.Descent;
			}
			int em = GetWeightClass();
			// Rounds five sixths of the weight class to the nearest integer; 1000 gives 833.33 +
			// 0.5, truncated to 833.
			ascent = (int)(5.0 * em / 6 + 0.5);
			return em;
		}
	}

	[SpecialName]
	public override int GetStrikeoutPosition() {
		HeadTable os2 = this[1330851634u /*OS/2*/] as HeadTable;
		if (os2 == null)
			return 0;
		return os2.StrikeoutPosition;
	}
	[SpecialName]
	public override int GetStrikeoutThickness() {
		HeadTable os2 = this[1330851634u /*OS/2*/] as HeadTable;
		if (os2 == null)
			return 0;
		return os2.StrikeoutSize;
	}


	/// <summary>
	/// The underline values come from the table fetched under the post tag, and are 0 when it is
	/// missing.
	/// </summary>
	[SpecialName]
	public override int GetUnderlineThickness() {
		PostScriptTable post = this[1886352244u /*post*/] as PostScriptTable;
		if (post == null)
			return 0;
		return post.UnderlineThickness;
	}
	[SpecialName]
	public override int GetUnderlinePosition() {
		PostScriptTable post = this[1886352244u /*post*/] as PostScriptTable;
		if (post == null)
			return 0;
		return post.UnderlinePosition;
	}
	[SpecialName]
	public override int GetXHeight() {
		HeadTable os2 = this[1330851634u /*OS/2*/] as HeadTable;
		if (os2 == null)
			return 0;
		return os2.XHeight;
	}
	[SpecialName]
	public override int GetCapHeight() {
		HeadTable os2 = this[1330851634u /*OS/2*/] as HeadTable;
		if (os2 == null)
			return 0;
		return os2.CapHeight;
	}
	/// <summary>
	/// True whenever an fvar table is present, regardless of its contents.
	/// </summary>
	[SpecialName]
	public override bool IsBoldSynthetic() => HasTable(TableTag.fvar);
	/// <summary>
	/// False without a cmap table; otherwise true when the cmap reports a Unicode map.
	/// </summary>
	[SpecialName]
	public override bool IsFixedPitch() {
		CmapTable cmap = this[1668112752u /*cmap*/] as CmapTable;
		if (cmap == null)
			return false;
		return cmap.HasUnicodeMap();
	}


	/// <summary>
	/// True only when OS/2 exists and its Typo-metrics flag is exactly true.
	/// </summary>
	[SpecialName]
	public override bool HasVerticalMetrics() {
		HeadTable os2 = this[1330851634u /*OS/2*/] as HeadTable;
		if (os2 == null)
			return false;
		return os2.GetTypoMetricsFlag() == true;
	}

	/// <summary>
	/// Returns the OS/2 fsType after normalising it by version, or the base value when OS/2 is
	/// absent.
	/// </summary>
	[SpecialName]
	public override ushort GetDefaultGlyph() {
		HeadTable os2 = this[1330851634u /*OS/2*/] as HeadTable;
		if (os2 != null) {
			ushort fsType = os2.FsType;
			// Versions 0 and 1 keep only the low four bits. For example, 0x0304 becomes 0x0004.
			if (os2.Version == 0 || os2.Version == 1)
				fsType &= 0x000F;
			// For versions 0 to 2, the low nibble is reduced to a single permission bit, and bit 8
			// wins over bit 4. For example, 0x000C becomes 0x0008.
			if (os2.Version >= 0 && os2.Version <= 2) {
				if ((fsType & 8) != 0)
					fsType = unchecked((ushort)((fsType & 0xFFF0) | 0x0008));
				else if ((fsType & 4) != 0)
					fsType = unchecked((ushort)((fsType & 0xFFF0) | 0x0004));
			}
			return fsType;
		}
		return base.GetDefaultGlyph();
	}

	/// <summary>
	/// The low nibble of fsType selects the permission family, and bits 0x100 and 0x200 refine it.
	/// For example, 0x0104 gives PreviewAndPrintButNoSubsetting.
	/// </summary>
	[SpecialName]
	public override FontEmbeddingPermission GetLicenseKind() {
		HeadTable os2 = this[1330851634u /*OS/2*/] as HeadTable;
		if (os2 != null) {
			ushort fsType = os2.FsType;
			bool noSub = (fsType & 0x100) != 0;
			bool bitOnly = (fsType & 0x200) != 0;
			switch (fsType & 0x000F) {
				// These values, and any nibble without a case, leave the switch and fall through
				// to the base result.
				case 3:
				case 5:
				case 7:
					break;

				case 0:
				case 1:
					if (noSub && bitOnly)
						return FontEmbeddingPermission.InstallableButNoSubsettingAndWithBitmapsOnly;
					if (noSub)
						return FontEmbeddingPermission.InstallableButNoSubsetting;
					if (bitOnly)
						return FontEmbeddingPermission.InstallableButWithBitmapsOnly;
					return FontEmbeddingPermission.Installable;

				case 2:
					return FontEmbeddingPermission.RestrictedLicense;

				case 4:
				case 6:
					if (noSub && bitOnly)
						return FontEmbeddingPermission.PreviewAndPrintButNoSubsettingAndWithBitmapsOnly;
					if (noSub)
						return FontEmbeddingPermission.PreviewAndPrintButNoSubsetting;
					if (bitOnly)
						return FontEmbeddingPermission.PreviewAndPrintButWithBitmapsOnly;
					return FontEmbeddingPermission.PreviewAndPrint;

				case 8:
				case 14:
					if (noSub && bitOnly)
						return FontEmbeddingPermission.EditableButNoSubsettingAndWithBitmapsOnly;
					if (noSub)
						return FontEmbeddingPermission.EditableButNoSubsetting;
					if (bitOnly)
						return FontEmbeddingPermission.EditableButWithBitmapsOnly;
					return FontEmbeddingPermission.Editable;
			}
		}
		return base.GetLicenseKind();
	}


	/// <summary>
	/// Without a cmap table, an empty map is returned instead of null.
	/// </summary>
	[SpecialName]
	public override CharacterMapEntry GetGlyphMap() {
		CmapTable cmap = this[1668112752u /*cmap*/] as CmapTable;
		if (cmap == null)
			return CmapTable.GetEmptyMap();
		return cmap.GetPreferredMap();
	}

	/// <summary>
	/// On failure the out value is an empty map rather than null, so callers can use it without a
	/// null check.
	/// </summary>
	internal override bool TryGetGlyphs(ushort glyphIndex, ushort ppem, bool pixelMultipliedWidths, out CharacterMapEntry data) {
		CmapTable cmap = this[1668112752u /*cmap*/] as CmapTable;
		if (cmap != null)
			return cmap.TryGetMapping(glyphIndex, ppem, pixelMultipliedWidths, out data);
		data = CmapTable.GetEmptyMap();
		return false;
	}


	/// <summary>
	/// The segments come from the post table and are an empty array when it is missing.
	/// </summary>
	internal override bool TryGetFontData(out ArraySegment<byte>[] segments) {
		PostScriptTable post = this[1886352244u /*post*/] as PostScriptTable;
		if (post != null)
			return post.TryGetSegments(out segments);
		segments = Array.Empty<ArraySegment<byte>>();
		return false;
	}

	/// <summary>
	/// Both this method and TryGetGlyphIndices read the table fetched under the CFF tag and return
	/// empty arrays without it.
	/// </summary>
	internal override bool TryGetTableData(out ArraySegment<byte>[] segments) {
		BitmapTable cff = this[1128678944u /*CFF */] as BitmapTable;
		if (cff != null)
			return cff.TryGetSegments(out segments);
		segments = Array.Empty<ArraySegment<byte>>();
		return false;
	}

	internal override bool TryGetGlyphIndices(out int[] strikeSize) {
		BitmapTable cff = this[1128678944u /*CFF */] as BitmapTable;
		if (cff != null)
			return cff.TryGetStrikeSizes(out strikeSize);
		strikeSize = Array.Empty<int>();
		return false;
	}

	#endregion


	#region Table access

	/// <summary>
	/// In source mode this is the directory's block count, including tables not loaded yet.
	/// </summary>
	public int GetTableCount() => list.Count;

	/// <summary>
	/// Returns null for an unknown tag. In source mode, the first access to a known tag triggers
	/// loading through the index indexer.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public FontTable this[uint tag] {
		get {
			int index;
			// The index found in the source blocks is reused as the slot index, which relies on
			// the slot array matching the blocks one to one.
			if (!(GetFontSource() != null
				? BinarySearcher.TryFind<TableData, uint>(GetFontSource().blocks, tag, out index)
				: ListExtensions.BinarySearch<FontTable, uint>(this.list, tag, out index)))
				return null;
			return this[index];
		}
	}

	/// <summary>
	/// Returns the cached slot, or loads it on first use. The slot is checked again inside the
	/// lock, so concurrent callers load each table once.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private FontTable this[int index] {
		get {
			var item = this.list[index];
			if (item == null) {
				PaletteMap tableCache = this.GetFontSource();
				IDictionary<ulong, FontTable> cache = tableCache.cache;
				// The lock is on the shared cache, so it also serialises loading across every
				// collection that uses the same source.
				lock (cache) {
					item = this.list[index];
					if (item == null) {
						TableData record = tableCache.blocks[index];
						// The key combines the table's file offset with its tag. Faces whose
						// directories point at the same bytes therefore reuse one parsed table.
						ulong key = ((ulong)record.Offset << 32) | record.Tag;
						if (!cache.TryGetValue(key, out item)) {
							// A null placeholder is registered before parsing starts, and the
							// final table replaces it after the try block.
							cache.Add(key, null);
							item = FontTable.Create(record.Tag);
							item.Attach(this);
							try {
								// Each dependency is loaded through the tag indexer before this
								// table is read. A missing or unloaded dependency raises
								// FormatException, which the catch below turns into an
								// UnknownTable.
								var dependencyList = item.GetDependencies();
								if (dependencyList != null) {
									foreach (var dependency in dependencyList) {
										FontTable dependee = this[dependency];
										if (dependee == null || !dependee.IsLoaded())
											throw new FormatException();
									}
								}
								// Tables longer than the table's load limit are not read from the
								// stream. Read receives a default cursor and only the declared
								// length.
								if (record.Length <= item.GetMaxLoadLength()) {
									using (BufferWriter buffer = BufferWriter.Rent()) {
										buffer.Reset();
										int length = ByteOrder.ToInt32(record.Length);
										// Rounds the length up to a multiple of 4, so a 37-byte
										// table uses a 40-byte buffer.
										buffer.EnsureCapacity((length + 3) & ~3);
										var cursor = new BinaryCursor(buffer);
										Stream stream = tableCache.OpenStream();
										try {
											buffer.SetLength((length + 3) & ~3);
											stream.Position = record.Offset;
											int actual = buffer.ReadFrom(stream, buffer.GetLength());
											// A short read is accepted only if it still covers the
											// declared length. Any missing padding bytes are
											// zero-filled; fewer bytes than the length raise
											// FormatException.
											if (actual < buffer.GetLength()) {
												if (actual < length)
													throw new FormatException();
												while (buffer.GetPosition() < buffer.GetLength())
													buffer.WriteByte(0);
											}
										} finally { stream?.Dispose(); }
										buffer.SetPosition(0);
										item.Read(cursor, record.Length);
									}
								}
								else {
									item.Read(default(BinaryCursor), record.Length);
								}
							}
							catch (Exception e) when (!ExceptionExtensions.IsFatal(e)) {
								// Any failure that ExceptionExtensions.IsFatal does not flag
								// replaces the table with an UnknownTable of the same tag. One bad
								// table therefore does not make the face unusable.
								item.Detach(this);
								item = new UnknownTable(record.Tag);
								item.Attach(this);
							}
							cache[key] = item;
						}
						else {
							// The table was already parsed for another face sharing this cache and
							// is only attached here.
							item.Attach(this);
						}
						this.list[index] = item;
					}
				}
			}
			return item;
		}
	}

	/// <summary>
	/// Returns null when the tag is missing or the table is of another type.
	/// </summary>
	public TTable GetTable<TTable>(TableTag tag) where TTable : FontTable => this[(uint)tag] as TTable;

	/// <summary>
	/// Checks only the directory or list by tag and never triggers loading.
	/// </summary>
	public bool HasTable(uint tag) {
		return this.GetFontSource() != null
			? BinarySearcher.TryFind<TableData, uint>(this.GetFontSource().blocks, tag, out _)
			: ListExtensions.BinarySearch<FontTable, uint>(this.list, tag, out _);
	}
	public bool HasTable(TableTag tag) => HasTable((uint)tag);

	public FontTable CreateTable(TableTag tag) => CreateTable((uint)tag);
	public FontTable CreateTable(uint tag) {
		var table = FontTable.Create(tag);
		AddTable(table);
		return table;
	}

	/// <summary>
	/// The insertion point from the failed search keeps the list sorted. A table whose tag is
	/// already present is ignored and is not attached.
	/// </summary>
	public void AddTable(FontTable table) {
		if (!ListExtensions.BinarySearch<FontTable, uint>(this.list, table.TableTag(), out int index)) {
			table.Attach(this);
			this.list.Insert(index, table);
		}
	}

	/// <summary>
	/// The table is detached only after it has left the list.
	/// </summary>
	public bool RemoveTable(uint tag) {
		if (ListExtensions.BinarySearch<FontTable, uint>(this.list, tag, out int index)) {
			var table = this.list[index];
			this.list.RemoveAt(index);
			table.Detach(this);
			return true;
		}
		return false;
	}
	public bool RemoveTable(TableTag tag) => RemoveTable((uint)tag);

	#endregion


	#region Name records

	/// <summary>
	/// These three name-record getters always throw VerificationException with a resource message.
	/// </summary>
	[SpecialName]
	public override FontNameRecord GetTrademark() => throw new VerificationException(StringResources.GetString(1104250931));
	[SpecialName]
	public override FontNameRecord GetDesigner() => throw new VerificationException(StringResources.GetString(1104250953));
	[SpecialName]
	public override FontNameRecord GetDescription() => throw new VerificationException(StringResources.GetString(1104251299));

	#endregion


	#region Subsetting

	/// <summary>
	/// Passing null tags makes the subset copy every table.
	/// </summary>
	public override FontFaceBase CreateSubset(ICollection<ushort> ids) => CreateSubset((IEnumerable<KeyValuePair<uint, bool>>)null, ids);

	/// <summary>
	/// With tags, only the listed tags that exist are copied, in the order given; each pair's bool
	/// value is not read here. Without tags, every table is enumerated and loaded.
	/// </summary>
	public TableCollection CreateSubset(IEnumerable<KeyValuePair<uint, bool>> tags, ICollection<ushort> ids) {
		var result = new TableCollection();
		if (tags != null) {
			foreach (var entry in tags) {
				var item = this[entry.Key];
				if (item != null)
					result.CopyTable(item, ids);
			}
		} else {
			foreach (var item in this)
				result.CopyTable(item, ids);
		}
		return result;
	}

	/// <summary>
	/// Copies a table into this new collection unless its tag is already present. This also stops a
	/// table shared as a dependency from being copied twice.
	/// </summary>
	private void CopyTable(FontTable item, ICollection<ushort> ids) {
		var copy = this[item.TableTag()];
		if (copy == null) {
			// Dependencies are looked up in the source table's owner and copied first, so they
			// exist in the new collection before this table is subset.
			var itemsToCopyFirst = item.GetDependencies();
			if (itemsToCopyFirst != null) {
				foreach (var dependency in itemsToCopyFirst) {
					var dependee = item.GetOwner()[dependency];
					this.CopyTable(dependee, ids);
				}
			}
			copy = item.Subset(ids);
			this.AddTable(copy);
			// Runs after the copy is added, so it can see the tables already present in the new
			// collection.
			copy.CollectClosure(item, ids);
		}
	}

	#endregion


	#region Writing

	/// <summary>
	/// For example, 10 tables reserve 12 + 160 = 172 bytes at the start, and the table data is
	/// written after them. The destination must be seekable.
	/// </summary>
	public override void Write(Stream destination) {
		// '12' - SFNT head, '16' - one dir entry
		_ = destination.Seek(12 + GetTableCount() * 16, SeekOrigin.Begin);
		// A null dictionary means each table is serialised anew.
		var records = ReadTableRecords(destination, null);

		_ = destination.Seek(0, SeekOrigin.Begin);

		using (BufferWriter buffer = BufferWriter.Rent()) {
			buffer.Reset();
			// The header and directory are built in memory only after the table offsets and
			// checksums are known.
			buffer.SetLength(12 + records.Length * 16);
			WriteTableRecords(records, new ValueAccessor(buffer));

			buffer.SetPosition(0);
			buffer.CopyTo(destination, buffer.GetLength());
			// Runs last because it needs the header and directory bytes still held in the buffer
			// and the directory entries' checksums.
			WriteChecksumAdjustment(destination, records, buffer);
		}
	}

	/// <summary>
	/// The directory is written in record order, and ReadTableRecords stores records by tag index,
	/// so it comes out sorted by tag.
	/// </summary>
	internal void WriteTableRecords(TableData[] records, ValueAccessor writer) {
		new ArrayHeaderWriter(ByteOrder.GetSfntVersion(GetFontFormat()), ByteOrder.ToUInt16(records.Length)).WriteTo(writer);
		for (int i = 0; i < records.Length; i++)
			records[i].WriteTo(writer);
	}

	private void WriteChecksumAdjustment(Stream destination, TableData[] records, BufferWriter buffer) {
		// Only a head table, or a bhed table if there is none, receives the adjustment. Without
		// either, nothing is patched.
		if (ListExtensions.BinarySearch<FontTable, uint>(this.list, 1751474532u /*head*/, out int index)
			|| ListExtensions.BinarySearch<FontTable, uint>(this.list, 1651008868u /*bhed*/, out index)) {
			buffer.SetPosition(0);
			// Adds the checksum of the header and directory bytes to every table's checksum,
			// wrapping on overflow, and derives the adjustment from a fixed constant minus that
			// sum.
			int sum = buffer.ComputeChecksum(false);
			for (int i = 0; i < records.Length; i++)
				sum += (int)records[i].Checksum;
			uint newChecksum = unchecked((uint)(-1313820742 - sum));

			((HeadTableWriter)this[index]).CheckSumAdjustment = newChecksum;
			// The buffer is reused as a 4-byte scratch area holding the new value.
			buffer.SetPosition(0);
			buffer.SetLength(4);
			new ValueAccessor(buffer).Write(newChecksum);
			buffer.SetPosition(0);
			// The value is patched 8 bytes into the head or bhed table data. The list index is
			// also valid for the records array, because records are stored by index.
			_ = destination.Seek(records[index].Offset + 8, SeekOrigin.Begin);
			buffer.CopyTo(destination, 4);
		}
	}

	/// <summary>
	/// Writes the table data to the stream and returns directory entries stored by each table's tag
	/// index, not in write order.
	/// </summary>
	internal TableData[] ReadTableRecords(Stream outputStream, IDictionary<FontTable, TableData> dict) {
		var output_directory = new TableData[GetTableCount()];

		// Try to preserve the original tag order.
		int outDirLength = 0;
		// Tables named in the format's preferred order are written first, so the layout of the
		// data follows that order.
		var tagOrder = ByteOrder.GetTableOrder(GetFontFormat());
		if (tagOrder != null) {
			foreach (var tag in tagOrder) {
				// Stops early once every table has been written.
				if (outDirLength >= output_directory.Length)
					break;
				int i;
				if (GetFontSource() != null ? BinarySearcher.TryFind<TableData, uint>(GetFontSource().blocks, tag, out i)
					: ListExtensions.BinarySearch<FontTable, uint>(this.list, tag, out i)) {
					output_directory[i] = WriteTable(this[i], outputStream, dict);
					outDirLength++;
				}
			}
		}

		// The rest...
		if (outDirLength < output_directory.Length) {
			for (int i = 0; i < output_directory.Length; i++) {
				// A default entry has tag 0, which marks a table not written yet; the remaining
				// tables are written in tag order.
				if (output_directory[i].Tag == 0) {
					output_directory[i] = WriteTable(this[i], outputStream, dict);
				}
			}
		}

		return output_directory;
	}

	/// <summary>
	/// A table already present in the dictionary keeps its earlier entry and is not written again.
	/// This lets several faces share one copy of a table's bytes.
	/// </summary>
	private static TableData WriteTable(FontTable table, Stream outputStream, IDictionary<FontTable, TableData> dict) {
		TableData result;
		if (dict == null || !dict.TryGetValue(table, out result)) {
			uint csum, offset, length;
			using (BufferWriter buffer = BufferWriter.Rent()) {
				buffer.Reset();
				var writer = new ValueAccessor(buffer);
				length = table.WriteTo(writer, out uint? checksum);
				// When the table provides no checksum, the buffer is padded and summed. The flag
				// passed to the sum is true only for head and bhed.
				if (checksum == null) {
					buffer.Pad();
					buffer.SetPosition(0);
					csum = unchecked((uint)buffer.ComputeChecksum(
						table.TableTag() == 1751474532u /*head*/
						|| table.TableTag() == 1651008868u /*bhed*/));
				}
				else {
					csum = checksum.Value;
				}
				// The offset is the stream position just before the copy, so each table starts
				// where the previous one ended, including its padding.
				offset = ByteOrder.ToUInt32(outputStream.Position);
				buffer.SetPosition(0);
				buffer.CopyTo(outputStream, buffer.GetLength());
			}
			result = new TableData(table.TableTag(), csum, offset, length);
			if (dict != null)
				dict.Add(table, result);
		}
		return result;
	}

	#endregion


	#region IFontContainerNode

	TableCollection IFontContainerNode.GetTableCollection() => this;

	IEnumerable<TableCollection> IFontContainerNode.GetTableCollections() {
		yield return this;
	}

	/// <summary>
	/// Combining two faces yields a builder that contains both.
	/// </summary>
	IFontContainerNode IFontContainerNode.Combine(TableCollection other) => new FontCollectionBuilder { this, other };

	/// <summary>
	/// Subtracting this same instance gives null, meaning nothing remains; any other face leaves
	/// this one unchanged.
	/// </summary>
	IFontContainerNode IFontContainerNode.Subtract(TableCollection other) => ReferenceEquals(this, other) ? null : this;

	#endregion


	#region ICollection<FontTable>

	/// <summary>
	/// Reports read-only in source mode because the fixed slot array cannot grow or shrink.
	/// </summary>
	bool ICollection<FontTable>.IsReadOnly => GetFontSource() != null;

	int ICollection<FontTable>.Count => GetTableCount();

	void ICollection<FontTable>.Add(FontTable item) => AddTable(item);

	bool ICollection<FontTable>.Remove(FontTable item) {
		// Succeeds only when the stored table under that tag is this exact instance. The lookup
		// can load the table from the source.
		if (item == null || !ReferenceEquals(this[item.TableTag()], item))
			return false;
		return RemoveTable(item.TableTag());
	}

	/// <summary>
	/// Removes from the end so each removal leaves earlier indices unchanged.
	/// </summary>
	void ICollection<FontTable>.Clear() {
		while (GetTableCount() > 0)
			RemoveTable(list[list.Count - 1].TableTag());
	}

	bool ICollection<FontTable>.Contains(FontTable item) => item != null && ReferenceEquals(this[item.TableTag()], item);

	/// <summary>
	/// Loads every table in order. No bounds check is done, so the array must have room from
	/// arrayIndex onward.
	/// </summary>
	void ICollection<FontTable>.CopyTo(FontTable[] array, int arrayIndex) {
		foreach (FontTable item in this)
			array[arrayIndex++] = item;
	}

	/// <summary>
	/// Both enumerators walk slots in tag order and load each table on first visit. The count is
	/// read once at the start.
	/// </summary>
	IEnumerator<FontTable> IEnumerable<FontTable>.GetEnumerator() {
		for (int i = 0, count = GetTableCount(); i < count; i++)
			yield return this[i];
	}

	IEnumerator IEnumerable.GetEnumerator() {
		for (int i = 0, count = GetTableCount(); i < count; i++)
			yield return this[i];
	}

	#endregion
}
