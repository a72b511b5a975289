/*
 * Holds one versioned font table: metrics, PANOSE bytes, Unicode and code page ranges, selection
 * bits and optional later fields. WriteData fills every field from a FieldReader in a fixed order
 * and stops at the first block the version lacks. BuildTable writes the same fields back in the
 * same order, growing the output block by block. The version field decides which blocks exist on
 * both paths, and the flag setters can raise it to 1. The charset map and GetFirstSetKey reduce
 * the 64 code page bits to a single charset byte.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed class FontTableRecord2 : FontTable
{
	/// <summary>
	/// Set only when a version-0 table ends after its 68-byte base part; BuildTable then leaves out
	/// the 10-byte block that would follow.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool truncated;

	/// <summary>
	/// Picks the layout: above 0 adds the two code page words, above 1 adds five more fields, and
	/// above 4 adds the two optical sizes.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal ushort version;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal short ascent;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal ushort weight;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal ushort stretch;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal ushort style;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal short metricA;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal short metricB;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal short metricC;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal short metricD;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal short metricE;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal short metricF;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal short metricG;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal short metricH;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal short metricI;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal short metricJ;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal short metricK;

	/// <summary>
	/// panoseHigh, panoseMid and panoseLow together hold the ten PANOSE bytes, split 2 + 4 + 4;
	/// GetIdentifier unpacks them.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ushort panoseHigh;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private uint panoseMid;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private uint panoseLow;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private uint unicodeRange1;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private uint unicodeRange2;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private uint unicodeRange3;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private uint unicodeRange4;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private uint vendorId;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal ushort selection;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ushort firstCharIndex;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ushort lastCharIndex;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal short offsetA;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal short offsetB;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal short offsetC;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal ushort countA;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal ushort countB;

	/// <summary>
	/// codePageRange1 holds bits 0 to 31 and codePageRange2 holds bits 32 to 63 of one 64-bit code
	/// page set; on version 0 both stay 0 unless a flag setter writes codePageRange1.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private uint codePageRange1;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private uint codePageRange2;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal short extraA;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal short extraB;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ushort defaultChar;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ushort breakChar;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ushort maxContext;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ushort lowerOpticalSize;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ushort upperOpticalSize;

	/// <summary>
	/// Maps a charset byte to its bit number in the 64-bit code page set. Numbers of 32 and up
	/// address codePageRange2 at the number minus 32, so the entry mapped to 49 tests bit 17 there.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Dictionary<byte, int> charsetCodePageBits = new Dictionary<byte, int>
	{
		{ 77, 29 },
		{ 162, 4 },
		{ 222, 16 },
		{ 163, 8 },
		{ 0, 0 },
		{ 2, 31 },
		{ 204, 49 },
		{ 186, 7 },
		{ 177, 5 },
		{ 161, 3 },
		{ 178, 6 },
		{ byte.MaxValue, 30 },
		{ 238, 1 },
		{ 134, 18 },
		{ 136, 20 },
		{ 130, 21 },
		{ 129, 19 },
		{ 128, 17 }
	};

	internal static FontTable Create()
	{
		return new FontTableRecord2();
	}

	[SpecialName]
	public override uint GetTag()
	{
		return 1330851634u;
	}

	[SpecialName]
	protected override bool IsRequired()
	{
		return true;
	}

	/// <summary>
	/// Unpacks the ten bytes high byte first: a panoseHigh of 0x0205 gives 2 then 5, and each uint
	/// field gives four more, from bits 31–24 down to 7–0.
	/// </summary>
	public PanoseInfo GetIdentifier()
	{
		return new PanoseInfo((byte)(panoseHigh >> 8), (byte)panoseHigh, (byte)(panoseMid >> 24), (byte)(panoseMid >> 16), (byte)(panoseMid >> 8), (byte)panoseMid, (byte)(panoseLow >> 24), (byte)(panoseLow >> 16), (byte)(panoseLow >> 8), (byte)panoseLow);
	}

	/// <summary>
	/// Tests every map entry against the code page bits and overwrites result on each hit, so the
	/// key returned is the last match in the dictionary's enumeration order, or 0 when nothing
	/// matches. Example: with bits 0 and 1 of codePageRange1 set, entry {0,0} matches first and
	/// {238,1} matches later, so the result is 238.
	/// </summary>
	public byte GetFirstSetKey()
	{
		byte result = 0;
		foreach (KeyValuePair<byte, int> item in charsetCodePageBits)
		{
			if (item.Value < 32)
			{
				if ((codePageRange1 & (1 << item.Value)) != 0)
				{
					result = item.Key;
				}
			}
			else if ((codePageRange2 & (1 << item.Value - 32)) != 0)
			{
				result = item.Key;
			}
		}
		return result;
	}

	/// <summary>
	/// Reads bit 0x80 of selection; SetHidden sets that bit, or clears it with mask -129 (every bit
	/// but 0x80), leaving the other bits intact.
	/// </summary>
	public bool GetHidden()
	{
		return (selection & 0x80) != 0;
	}

	public void SetHidden(bool a)
	{
		if (a)
		{
			selection = (ushort)(selection | 0x80);
		}
		else
		{
			selection = (ushort)(selection & -129);
		}
	}

	/// <summary>
	/// Returns null for a version-0 table, which has no code page words; otherwise reports bit 31
	/// of codePageRange1.
	/// </summary>
	public bool? GetFlagHigh()
	{
		if (version <= 0)
		{
			return null;
		}
		return (codePageRange1 & 0x80000000u) != 0;
	}

	/// <summary>
	/// A null argument throws ArgumentNullException. On version 0 the table is raised to version 1
	/// and codePageRange1 is replaced outright with only bit 31 or nothing. After that, BuildTable
	/// also writes the 10-byte block and both code page words, with codePageRange2 unchanged.
	/// </summary>
	internal void SetFlagHigh(bool? a)
	{
		if (a.HasValue)
		{
			if (version > 0)
			{
				if (a.GetValueOrDefault())
				{
					codePageRange1 |= 2147483648u;
				}
				else
				{
					codePageRange1 &= 2147483647u;
				}
			}
			else
			{
				version = 1;
				codePageRange1 = (uint)(a.GetValueOrDefault() ? int.MinValue : 0);
			}
			return;
		}
		throw new ArgumentNullException();
	}

	/// <summary>
	/// True when any of bits 17 to 20 of codePageRange1 (mask 0x1E0000) is set; null on version 0.
	/// </summary>
	public bool? GetFlagMid()
	{
		if (version <= 0)
		{
			return null;
		}
		return (codePageRange1 & 0x1E0000u) != 0;
	}

	/// <summary>
	/// Sets or clears bits 17 to 20 together: 1966080 is 0x1E0000 and 4293001215 is its complement,
	/// 0xFFE1FFFF. A null argument throws, and version 0 is raised to 1 as in SetFlagHigh.
	/// </summary>
	internal void SetFlagMid(bool? a)
	{
		if (a.HasValue)
		{
			if (version > 0)
			{
				if (a.GetValueOrDefault())
				{
					codePageRange1 |= 1966080u;
				}
				else
				{
					codePageRange1 &= 4293001215u;
				}
			}
			else
			{
				version = 1;
				codePageRange1 = (uint)(a.GetValueOrDefault() ? 1966080 : 0);
			}
			return;
		}
		throw new ArgumentNullException();
	}

	internal override void WriteData(FieldReader reader, uint length)
	{
		version = reader.ReadUInt16();
		ascent = reader.ReadInt16();
		weight = reader.ReadUInt16();
		stretch = reader.ReadUInt16();
		style = reader.ReadUInt16();
		metricA = reader.ReadInt16();
		metricB = reader.ReadInt16();
		metricC = reader.ReadInt16();
		metricD = reader.ReadInt16();
		metricE = reader.ReadInt16();
		metricF = reader.ReadInt16();
		metricG = reader.ReadInt16();
		metricH = reader.ReadInt16();
		metricI = reader.ReadInt16();
		metricJ = reader.ReadInt16();
		metricK = reader.ReadInt16();
		panoseHigh = reader.ReadUInt16();
		panoseMid = reader.ReadUInt32Unsigned();
		panoseLow = reader.ReadUInt32Unsigned();
		unicodeRange1 = reader.ReadUInt32Unsigned();
		unicodeRange2 = reader.ReadUInt32Unsigned();
		unicodeRange3 = reader.ReadUInt32Unsigned();
		unicodeRange4 = reader.ReadUInt32Unsigned();
		vendorId = reader.ReadUInt32Unsigned();
		selection = reader.ReadUInt16();
		firstCharIndex = reader.ReadUInt16();
		lastCharIndex = reader.ReadUInt16();
		// This condition can hold only for version 0, because version is unsigned and the inner
		// version test is then always false. For version 0, reader.ReadUInt32() is compared with
		// length; a result not below length marks the table truncated and leaves every later field
		// at 0.
		if (version <= 0 && (version != 0 || reader.ReadUInt32() >= length))
		{
			truncated = true;
			return;
		}
		offsetA = reader.ReadInt16();
		offsetB = reader.ReadInt16();
		offsetC = reader.ReadInt16();
		countA = reader.ReadUInt16();
		countB = reader.ReadUInt16();
		// From version 1 the code page words follow; versions 2 to 4 stop after maxContext, and
		// version 5 and later add the optical sizes.
		if (version > 0)
		{
			codePageRange1 = reader.ReadUInt32Unsigned();
			codePageRange2 = reader.ReadUInt32Unsigned();
			if (version > 1)
			{
				extraA = reader.ReadInt16();
				extraB = reader.ReadInt16();
				defaultChar = reader.ReadUInt16();
				breakChar = reader.ReadUInt16();
				maxContext = reader.ReadUInt16();
				if (version > 4)
				{
					lowerOpticalSize = reader.ReadUInt16();
					upperOpticalSize = reader.ReadUInt16();
				}
			}
		}
	}

	/// <summary>
	/// Starts the output at 68 bytes and grows it by each block's size before writing that block,
	/// so the returned length equals the bytes written. That gives 68 for a truncated version 0, 78
	/// for a full version 0, 86 for version 1, 96 for versions 2 to 4 and 100 from version 5 on. No
	/// checksum is supplied.
	/// </summary>
	internal override uint BuildTable(PackedWriter writer, out uint? checksum)
	{
		writer.SetLength(68u);
		writer.WriteUInt16(version);
		writer.WriteInt16(ascent);
		writer.WriteUInt16(weight);
		writer.WriteUInt16(stretch);
		writer.WriteUInt16(style);
		writer.WriteInt16(metricA);
		writer.WriteInt16(metricB);
		writer.WriteInt16(metricC);
		writer.WriteInt16(metricD);
		writer.WriteInt16(metricE);
		writer.WriteInt16(metricF);
		writer.WriteInt16(metricG);
		writer.WriteInt16(metricH);
		writer.WriteInt16(metricI);
		writer.WriteInt16(metricJ);
		writer.WriteInt16(metricK);
		writer.WriteUInt16(panoseHigh);
		writer.WriteUInt32AsInt32(panoseMid);
		writer.WriteUInt32AsInt32(panoseLow);
		writer.WriteUInt32AsInt32(unicodeRange1);
		writer.WriteUInt32AsInt32(unicodeRange2);
		writer.WriteUInt32AsInt32(unicodeRange3);
		writer.WriteUInt32AsInt32(unicodeRange4);
		writer.WriteUInt32AsInt32(vendorId);
		writer.WriteUInt16(selection);
		writer.WriteUInt16(firstCharIndex);
		writer.WriteUInt16(lastCharIndex);
		// A version-0 table writes the 10-byte block only if WriteData found it; every later
		// version always writes it.
		if (version > 0 || !truncated)
		{
			writer.SetLength(writer.GetLength() + 10);
			writer.WriteInt16(offsetA);
			writer.WriteInt16(offsetB);
			writer.WriteInt16(offsetC);
			writer.WriteUInt16(countA);
			writer.WriteUInt16(countB);
			if (version > 0)
			{
				writer.SetLength(writer.GetLength() + 8);
				writer.WriteUInt32AsInt32(codePageRange1);
				writer.WriteUInt32AsInt32(codePageRange2);
				if (version > 1)
				{
					writer.SetLength(writer.GetLength() + 10);
					writer.WriteInt16(extraA);
					writer.WriteInt16(extraB);
					writer.WriteUInt16(defaultChar);
					writer.WriteUInt16(breakChar);
					writer.WriteUInt16(maxContext);
					if (version > 4)
					{
						writer.SetLength(writer.GetLength() + 4);
						writer.WriteUInt16(lowerOpticalSize);
						writer.WriteUInt16(upperOpticalSize);
					}
				}
			}
		}
		checksum = null;
		return writer.GetLength();
	}

	/// <summary>
	/// The glyph set is not consulted; the result comes from CloneWithoutExtensions alone.
	/// </summary>
	internal override FontTable CreateSubset(ICollection<ushort> glyphs)
	{
		return CloneWithoutExtensions();
	}

	internal override void SubsetGlyphs(FontTable source, ICollection<ushort> glyphs)
	{
	}
}
