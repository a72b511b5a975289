/*
 * Base for font table records keyed by a raw uint tag such as cmap, glyf or head. Create maps a
 * tag to a concrete subclass through the factories table and falls back to UintConstant for any
 * tag not listed there. Subclasses supply tag, read, write and glyph collection logic. The base
 * keeps one private link chain that AddRecord starts and extends and that GetRecord and GetRecords
 * read. CompareTo lets records be ordered or searched against plain tag values.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics;

#endregion

internal abstract class BinaryRecord3 : IComparable<uint>
{
	/// <summary>
	/// Null until the first AddRecord call. It then holds that link, or the combined result of
	/// later AddRecord or ExtendRecord calls. CloneShallow clears it on the copy.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private jpq preferredDecoration;
	public abstract uint TagValue();
	internal abstract void WriteContents(RecordReader binaryWriter, uint indexLocation);
	internal abstract uint ReadContents(OffsetWriter2 offsetWriter, out uint? result);
	internal abstract void CollectGlyphs(BinaryRecord3 table, ICollection<ushort> glyphIndexes);


	/// <summary>
	/// Create casts the raw uint to TableTag before the lookup, so only tags with an entry here get
	/// a specialised record.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Dictionary<TableTag, Func<BinaryRecord3>> factories = new Dictionary<TableTag, Func<BinaryRecord3>>{{ TableTag.cmap, cvs.ammy }, { TableTag.head, ari.xvr }, { TableTag.hhea, ShapeStyleRecord.Create }, { TableTag.hmtx, dje_zQV9PE5UFXA6LUW7F2LK2FWMEQ2N5LJYUMAALNHPKKT2D99JVFGWMF_ejd.cusx }, { TableTag.maxp, ExtendedPropertiesRecord.Create }, { TableTag.name, dje_zS9WCZEQV969A7RNRYR2M99V4TBR7HT963ANYSUTUYAWABR2_ejd.cuwz }, { TableTag.OS2, hwt.btij }, { TableTag.post, CompressionTable.Create }, { TableTag.cvt, FontTableFactory.Create }, { TableTag.fpgm, ecc.auif }, { TableTag.glyf, dje_zTPCBQK2CADQZ63WSYASQXVZ5CNV3X75KYE2A3EA5G7S2BSRT2MPMF_ejd.cvwy }, { TableTag.loca, dje_zMXELVG9446PFF2TWXSYSNGEWFR2KN8RL97KE2JMPCVF3GGTKUS8Q5_ejd.culu }, { TableTag.prep, jy.oag }, { TableTag.CFF, jgs.ccll }, { TableTag.bhed, arq.xye }, { TableTag.vhea, dyy.atsm }, { TableTag.vmtx, dje_zYJVEHZY2VVS2YKEHMLXEKY8GRACUC73SQHPTXZ3T5E33WS4PHL62V_ejd.Create }};

	internal static BinaryRecord3 Create(uint tag)
	{
		Func<BinaryRecord3> factory;

		// For example, the value of TableTag.head yields whatever ari.xvr builds, while an
		// unlisted value yields a UintConstant holding that same tag.
		return factories.TryGetValue((TableTag)tag, out factory)
			? factory()
			: new UintConstant(tag);
	}

	/// <summary>
	/// The default is null rather than an empty sequence, so callers must handle null unless a
	/// subclass overrides this.
	/// </summary>
	public virtual IEnumerable<uint> GetGlyphIds() { return null; }

	public virtual bool ShouldWrite() { return true; }

	protected virtual bool RequiresPadding() { return false; }

	public ElementLink GetRecord() { return preferredDecoration?.__n1bcfdda908cd5f372ce19378(); }

	/// <summary>
	/// Returns an empty array rather than null when no link has been added.
	/// </summary>
	public IEnumerable<ElementLink> GetRecords() { return preferredDecoration != null ? preferredDecoration.__nddd5d1308f0a8661fab1c2ef() : System.Array.Empty<ElementLink>(); }

	internal virtual uint GetUnknownOffset() { return uint.MaxValue; }

	/// <summary>
	/// The default returns a fresh record for the same tag from Create, and it carries over none of
	/// this record's content.
	/// </summary>
	internal virtual BinaryRecord3 Subset(ICollection<ushort> glyphIndexes)
	{
		return Create(TagValue());
	}

	/// <summary>
	/// The first call stores the link directly, and each later call merges it into the existing
	/// value.
	/// </summary>
	internal void AddRecord(ElementLink dataInfo)
	{
		preferredDecoration = preferredDecoration != null
			? preferredDecoration.__n63f151f6a2e5bd43e2182db5(dataInfo)
			: dataInfo;
	}

	/// <summary>
	/// Expects AddRecord to have set the field already, because it calls straight through
	/// preferredDecoration.
	/// </summary>
	internal void ExtendRecord(ElementLink dataInfo)
	{
		preferredDecoration = preferredDecoration.__n3e7d1cc30db2d0f630e020aa(dataInfo);
	}

	protected BinaryRecord3 CloneShallow()
	{
		var clone = (BinaryRecord3)MemberwiseClone();
		// Cleared so that the copy does not share this record's attached links.
		clone.preferredDecoration = null;
		return clone;
	}

	public sealed override string ToString()
	{
		return string.Format(null, ResourceStrings.GetString(-1865152370), FontFormatTables.ToTagString(TagValue()));
	}

	/// <summary>
	/// Compares by tag only, so two records with equal tags rank as equal.
	/// </summary>
	public int CompareTo(uint otherSfntTag)
	{
		if (TagValue() < otherSfntTag) return -1;
		if (TagValue() > otherSfntTag) return 1;
		return 0;
	}
}
