/*
 * A value key built from family, style, encoding, flags and two cell arrays. Equality and hashing
 * compare the arrays element by element, so separate arrays with the same contents give equal
 * keys. The constructor rejects null arrays but keeps them by reference, so changing them
 * afterwards changes the key's equality and hash.
 */
using System;
using System.Diagnostics;

internal readonly struct FontKey : IEquatable<FontKey>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly uint familyId;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly uint styleId;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly EncodingKind encoding;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly CurveKind flags;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Cell[] glyphNames;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Cell[] altNames;

	public FontKey(uint familyId, uint styleId, EncodingKind encoding, CurveKind flags, Cell[] glyphNames, Cell[] altNames)
	{
		this.familyId = familyId;
		this.styleId = styleId;
		this.encoding = encoding;
		this.flags = flags;
		this.glyphNames = glyphNames ?? throw new ArgumentNullException(ResourceStrings.ResolveString(1898408975));
		this.altNames = altNames ?? throw new ArgumentNullException(ResourceStrings.ResolveString(1898408962));
	}

	public uint FamilyId() => familyId;

	public uint StyleId() => styleId;

	public EncodingKind Encoding() => encoding;

	public CurveKind Flags() => flags;

	public Cell[] GlyphNames() => glyphNames;

	public Cell[] AltNames() => altNames;

	public bool Equals(FontKey other) => FamilyId() == other.FamilyId() && StyleId() == other.StyleId() &&
		Encoding() == other.Encoding() && Flags() == other.Flags() &&
		GlyphNames().AsSpan().SequenceEqual(other.GlyphNames()) &&
		AltNames().AsSpan().SequenceEqual(other.AltNames());

	public override bool Equals(object obj) => obj is FontKey other && Equals(other);

	public override int GetHashCode()
	{
		var hash = new HashCode();
		hash.Add(HashCode.Combine(FamilyId(), StyleId(), Encoding(), Flags()));
		AddCells(ref hash, GlyphNames());
		AddCells(ref hash, AltNames());
		return hash.ToHashCode();
	}

	/// <summary>
	/// The length is hashed before the cells so that contents moved between the two arrays still
	/// hash differently. For example, glyph names [a, b] with no alternates differ from [a] with
	/// alternates [b].
	/// </summary>
	private static void AddCells(ref HashCode hash, Cell[] cells)
	{
		ReadOnlySpan<Cell> span = cells;
		hash.Add(span.Length);
		foreach (var cell in span)
		{
			hash.Add(cell);
		}
	}
}
