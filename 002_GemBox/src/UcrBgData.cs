/*
 * Holds an ICC UcrBg tag made of two ushort curves and a text, with value equality. Equals
 * compares the base, both curves element by element and the text with ordinal string equality, and
 * GetHashCode hashes the same contents.
 */
using System;

internal sealed class UcrBgData : ElementBase, IEquatable<UcrBgData?>
{
	private readonly ushort[] gainLut, rgmLut;
	private readonly string tagText;

	/// <summary>
	/// curveKind defaults to CurveKind.Unknown.
	/// </summary>
	public UcrBgData(ushort[] gainLut, ushort[] rgmLut, string tagText) : this(gainLut, rgmLut, tagText, CurveKind.Unknown)
	{
	}

	public UcrBgData(ushort[] gainLut, ushort[] rgmLut, string tagText, CurveKind curveKind) : base(
		IccTagType.UcrBg, curveKind)
	{
		// Stores the given arrays without copying them, and the getters return the same arrays.
		// Changing an array later therefore changes equality and hash codes.
		this.gainLut = gainLut ?? throw new ArgumentNullException(ResourceStrings.ResolveString(1898406489));
		this.rgmLut = rgmLut ?? throw new ArgumentNullException(ResourceStrings.ResolveString(1898406476));
		this.tagText = tagText ?? throw new ArgumentNullException(ResourceStrings.ResolveString(1898406471));
	}

	public ushort[] GetPrimaryCurve() => gainLut;
	public ushort[] GetSecondaryCurve() => rgmLut;
	public string GetName() => tagText;

	/// <summary>
	/// Any other ElementBase type compares unequal.
	/// </summary>
	public override bool Equals(ElementBase? other) => other is UcrBgData element && Equals(element);

	public bool Equals(UcrBgData? other)
	{
		if (other == null)
			return false;

		if (ReferenceEquals(this, other))
			return true;

		return base.Equals((ElementBase)other) && GetPrimaryCurve().AsSpan().SequenceEqual(other.GetPrimaryCurve()) &&
		       GetSecondaryCurve().AsSpan().SequenceEqual(other.GetSecondaryCurve()) && GetName() == other.GetName();
	}

	public override bool Equals(object? obj) => obj is UcrBgData other && Equals(other);

	/// <summary>
	/// The arrays are hashed by content, so equal instances with separate arrays hash the same.
	/// </summary>
	public override int GetHashCode()
	{
		HashCode hash = new HashCode();
		hash.Add(ihc());
		foreach (ushort value in GetPrimaryCurve())
			hash.Add(value);
		foreach (ushort value in GetSecondaryCurve())
			hash.Add(value);
		hash.Add(GetName());
		return hash.ToHashCode();
	}
}
