/*
 * Holds an immutable tiled fill: the constructor stores the style, tile size, origin, spacing and
 * an empty flag, and the accessors, hashing, equality and formatting all read these five fields.
 * Hashing and equality cover the same fields, so equal instances hash alike.
 */
using System;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;

#pragma warning disable 1591
#pragma warning disable 1573

internal sealed class TiledFill : Geometry2
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool isEmpty;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly FontStyle4 style;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Vector2 tileSize;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Vector2 origin;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Vector2 spacing;

	/// <summary>
	/// The empty flag is stored as given rather than derived from the size, so a fill can be
	/// non-empty yet transparent.
	/// </summary>
	public TiledFill(FontStyle4 style, Vector2 tileSize, Vector2 origin, Vector2 spacing, bool isEmpty)
	{
		this.style = style;
		this.tileSize = tileSize;
		this.origin = origin;
		this.spacing = spacing;
		this.isEmpty = isEmpty;
	}

	[SpecialName]
	public override BoundsMode GetDescriptor()
	{
		return BoundsMode.Tiled;
	}

	[SpecialName]
	public override bool IsEmpty()
	{
		return isEmpty;
	}

	[SpecialName]
	public override bool IsTransparent()
	{
		// Transparent when either tile dimension is zero or negative: a size of (4, 0) gives true,
		// while (4, 1) gives false.
		Vector2 size = GetTileSize();
		return size.X <= 0f || GetTileSize().Y <= 0f;
	}

	public FontStyle4 GetStyle()
	{
		return style;
	}

	public Vector2 GetTileSize()
	{
		return tileSize;
	}

	public Vector2 GetOrigin()
	{
		return origin;
	}

	public Vector2 GetSpacing()
	{
		return spacing;
	}

	internal override void AddToHash(ref HashCode hash)
	{
		hash.Add((int)GetStyle());
		hash.Add(GetTileSize().GetHashCode());
		hash.Add(GetOrigin().GetHashCode());
		hash.Add(GetSpacing().GetHashCode());
		hash.Add(isEmpty.GetHashCode());
	}

	public override bool Equals(Geometry2 other)
	{
		// A non-TiledFill argument becomes null through the cast, so the typed overload returns
		// false.
		return Equals(other as TiledFill);
	}

	public bool Equals(TiledFill other)
	{
		// Vectors are compared with exact float equality, field by field.
		if (other != null && isEmpty == other.isEmpty && GetStyle() == other.GetStyle() && GetTileSize() == other.GetTileSize() && GetOrigin() == other.GetOrigin())
		{
			return GetSpacing() == other.GetSpacing();
		}

		return false;
	}

	public override string Format(string format, IFormatProvider provider)
	{
		// The vectors use the caller's format and provider, while the style and empty flag use
		// default formatting.
		return string.Format(provider, ResourceStrings.ResolveString(1898191834), GetStyle().ToString(), GetTileSize().ToString(format, provider), GetOrigin().ToString(format, provider), GetSpacing().ToString(format, provider), isEmpty);
	}
}

#pragma warning restore 1573
#pragma warning restore 1591
