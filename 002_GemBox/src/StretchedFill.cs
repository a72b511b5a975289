/*
 * A stretched bounds descriptor built from an edge thickness and an explicit emptiness flag.
 * Transparency is reported whenever the thickness exceeds unit padding. Hashing, equality and
 * formatting all use the same two fields, so equal instances hash alike.
 */
using System;
using System.Diagnostics;

internal sealed class StretchedFill : Geometry2
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool isEmpty;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly EdgeThickness thickness;

	public StretchedFill(EdgeThickness thickness, bool isEmpty)
	{
		this.thickness = thickness;
		this.isEmpty = isEmpty;
	}

	public override BoundsMode GetDescriptor => BoundsMode.Stretched;

	public override bool IsEmpty => isEmpty;

	public override bool IsTransparent => GetBrush().ExceedsUnitPadding();

	public EdgeThickness GetBrush() => thickness;

	internal override void AddToHash(ref HashCode hash)
	{
		GetBrush().AddToHashCode(ref hash);
		hash.Add(isEmpty.GetHashCode());
	}

	public override bool Equals(Geometry2 other) => EqualsTyped(other as StretchedFill);

	public bool EqualsTyped(StretchedFill other) => other != null && isEmpty == other.isEmpty && GetBrush() == other.GetBrush();

	/// <summary>
	/// The thickness's own formatted text and the flag are inserted into a template taken from the
	/// resource strings.
	/// </summary>
	public override string Format(string format, IFormatProvider provider) =>
		string.Format(provider, ResourceStrings.ResolveString(1898191749), GetBrush().ToString(format, provider), isEmpty);
}
